/*
 * Handles level-editor input while enabled, listening to InputController touch events. A left
 * touch paints the touched board tile with the currentBlock brush, or for ivy and ice brushes adds
 * to the tile's existing colour. A right touch erases a tile to NONE. The brush tile itself is
 * never a target. Init resets the brush and returns existing tiles to the pool before board.Init,
 * and load, clear and map export go through Board.
 */
using UnityEngine;

public class EditCtrl : MonoBehaviour
{
    public Board board;
    public BoardTile currentBlock;

    public Data.Level currentLevel;

    private void OnEnable()
    {
        InputController.OnTouchEnd += HandleOnTouchEnd;
        InputController.OnRightTouchEnd += HandleOnRightTouchEnd;
    }

    private void OnDisable()
    {
        InputController.OnTouchEnd -= HandleOnTouchEnd;
        InputController.OnRightTouchEnd -= HandleOnRightTouchEnd;
    }

    private void Update()
    {
    }

    private void HandleOnTouchEnd(Collider col)
    {
        BoardTile boardBlock = col.GetComponent<BoardTile>();

        if (boardBlock == null || boardBlock == currentBlock)
            return;

        if (currentBlock.isIvy)
        {
            // Ivy and ice add 10 or 20 to the tile's colour value instead of replacing it, so a
            // tile at value 3 becomes 13 or 23.
            boardBlock.ChangeTo(boardBlock.color + 10);
        }
        else if (currentBlock.isIce)
        {
            boardBlock.ChangeTo(boardBlock.color + 20);
        }
        else
        {
            boardBlock.ChangeTo(currentBlock.color);
        }
    }

    private void HandleOnRightTouchEnd(Collider col)
    {
        BoardTile boardBlock = col.GetComponent<BoardTile>();

        // Empty tiles are skipped, so erasing only changes painted tiles.
        if (boardBlock == null || boardBlock.color == BLOCKCOLOR.NONE || boardBlock == currentBlock)
            return;

        {
            boardBlock.ChangeTo(BLOCKCOLOR.NONE);
        }
    }

    public void LevelLoad(Data.Level _currentLevel)
    {
        currentLevel = _currentLevel;
        board.LoadLevel(currentLevel);
    }

    public void Init()
    {
        // The brush is reset to NONE, so painting starts from empty after each Init.
        currentBlock.ChangeTo(BLOCKCOLOR.NONE);

        if (board.tiles != null)
            Destroy();

        board.Init();
    }

    public void Delete()
    {
    }

    private void OnMouseRightDrag(Vector3 mousePosition)
    {
    }

    private void DefaultBoardMake()
    {
    }

    public void Clear()
    {
        board.Clear();
    }

    public void Destroy()
    {
        // Visits every CommonData.X by CommonData.Y cell, returning each tile to the pool and
        // nulling its slot so the board no longer refers to it.
        for (int i = 0; i < CommonData.X; i++)
        {
            for (int j = 0; j < CommonData.Y; j++)
            {
                BlockDestroy(new Point(i, j));
            }
        }
    }

    public void BlockDestroy(Point point)
    {
        if (board[point.x, point.y] == null)
            return;

        BMPool.Abandon(board[point.x, point.y].gameObject);
        board[point.x, point.y] = null;
    }

    public byte[][] GetMap()
    {
        return board.GetMap();
    }
}
