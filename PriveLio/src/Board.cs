/*
 * Holds a fixed grid of pooled tiles indexed tiles[x,y], with y=0 as the top row; it loads level
 * maps into the grid, animates swaps and gravity drops with DOTween, and finds runs of three or
 * more same-colored blocks. Init must run first, because LoadLevel and SetLevel do nothing while
 * tiles is null. Every move marks its tiles MOVE and sets them back to IDLE in a tween's
 * OnComplete, and IsStable and the Co_WaitFor coroutines poll those states. The array is swapped
 * as soon as a move starts, so it shows logical positions while the tweens are still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class Board : MonoBehaviour {
	public Transform boardContainer;
	public BoardTile[,] tiles;
	public List<HintInfo> hintList;

	private Data.Level lev;

	public Action OnChangeState;

	public void Init()
	{
		tiles = new BoardTile[CommonData.X,CommonData.Y];	// board position, board[0,0] = 좌측 상단

		// 지울 보드타일 개수만큼 생성해서 list에 저장하고 위치 지정
		int height = CommonData.Y;	// 높이(row)
		int width = CommonData.X;	// 넓이(col)

		for(int y=0; y<height; y++)
		{
			for(int x=0; x<width; x++)
			{
				// Each tile comes from the pool, parented under boardContainer, and starts
				// colorless; its own Init places it from its Point.
				BoardTile tile = BMPool.GetItem<BoardTile>("boardTile",boardContainer);
				tile.Init(new Point(x,y),BLOCKCOLOR.NONE);
				tiles[x,y] = tile;
			}
		}	

		// hintList is created only here, so SetHint before Init fails on a null list.
		hintList = new List<HintInfo>();
	}

	public void LoadLevel(Data.Level level)
	{
		if(tiles!= null)
		{
			int height =  CommonData.Y;	// 높이(y)
			int width =  CommonData.X;	// 넓이(x)
			
			for(int y=0; y<height; y++)
			{
				for(int x=0; x<width; x++)
				{					
					// level.map is row-major (map[y][x]), the opposite order to tiles[x,y]; raw
					// values, including ivy/ice-encoded ones, go straight to ChangeTo, which
					// decodes them. Colors change instantly, with no animation.
					tiles[x,y].ChangeTo((BLOCKCOLOR)level.map[y][x]);
				}
			}
		}
	}

	public void SetLevel(Data.Level level)
	{
		if(tiles!=null)
		{
			lev = level;
			// The level is kept in a field because the coroutine is started by name and takes no
			// argument.
			StartCoroutine("Co_SetLevel");
		}
	}

	IEnumerator Co_SetLevel()
	{
		int height =  CommonData.Y;	// 높이(row)
		int width =  CommonData.X;	// 넓이(col)

		// Fills from the bottom row upward, left to right, so lower blocks start falling first;
		// each non-empty cell is raised 13 local units, marked PREPARE and tweened down, 0.03 s
		// after the previous one. Empty cells are not touched.
		for(int y=height-1; y>=0; y--)
		{
			for(int x=0; x<width; x++)
			{					
				BLOCKCOLOR col = (BLOCKCOLOR)lev.map[y][x];

				if(col != BLOCKCOLOR.NONE)
				{
					tiles[x,y].ChangeTo(col);
					tiles[x,y].blockState = BlockState.PREPARE;
					tiles[x,y].transform.AddLocalY(13);
					PrepareBlock(tiles[x,y]);
					yield return new WaitForSeconds(0.03f);
				}
			}
		}

		// Each PrepareBlock tween sets its tile to IDLE on landing, so this waits for the last
		// landing before raising OnChangeState.
		yield return Co_WaitForStable();

		if(OnChangeState != null)
		{
			OnChangeState();
		}		
	}

	/// <summary>
	/// The getter returns null for out-of-range coordinates instead of throwing; the setter has no
	/// bounds check.
	/// </summary>
	public BoardTile this[int x, int y]
	{ 
		get
		{ 
			if(x>=CommonData.X || x<0 || y>=CommonData.Y || y<0)
			{
				return null;	
			}
			else
			{
				return tiles[x,y];
			} 
		}
		
 		set { tiles[x,y] = value; }	
	}	

	/// <summary>
	/// Returns the neighbor in the swipe direction, or null at the board edge; only Up also returns
	/// null for an empty neighbor. Example: tile (2,3) with Up gives tiles[2,2] unless its color is
	/// NONE. Swipes.None falls through to null.
	/// </summary>
	public BoardTile GetDirectionTile(BoardTile b, Swipes s)
	{
		if(b.Point.X <= 0 && s == Swipes.Left)
			return null;
		if(b.Point.X >= (CommonData.X-1) && s == Swipes.Right)
			return null;
		if(b.Point.Y <= 0 && s == Swipes.Up)
			return null;
		if(b.Point.Y >= (CommonData.Y-1) && s == Swipes.Down)
			return null;
				

		if(s == Swipes.Up){
			if(tiles[b.Point.X, b.Point.Y-1].color == BLOCKCOLOR.NONE)
			{
				return null;
			}
			return tiles[b.Point.X, b.Point.Y-1];
		}			
		else if(s == Swipes.Right)
			return tiles[b.Point.X+1, b.Point.Y];
		else if(s == Swipes.Down)
			return tiles[b.Point.X, b.Point.Y+1];
		else if(s == Swipes.Left)
			return tiles[b.Point.X-1, b.Point.Y];
		return null;
	}

	/// <summary>
	/// Same lookup as the swipe overload, keyed by a hint direction.
	/// </summary>
	public BoardTile GetDirectionTile(BoardTile b, HintType s)
	{
		if(b.Point.X <= 0 && s == HintType.LEFT)
			return null;
		if(b.Point.X >= (CommonData.X-1) && s == HintType.RIGHT)
			return null;
		if(b.Point.Y <= 0 && s == HintType.UP)
			return null;
		if(b.Point.Y >= (CommonData.Y-1) && s == HintType.DOWN)
			return null;
				

		if(s == HintType.UP){
			if(tiles[b.Point.X, b.Point.Y-1].color == BLOCKCOLOR.NONE)
			{
				return null;
			}
			return tiles[b.Point.X, b.Point.Y-1];
		}			
		else if(s == HintType.RIGHT)
			return tiles[b.Point.X+1, b.Point.Y];
		else if(s == HintType.DOWN)
			return tiles[b.Point.X, b.Point.Y+1];
		else if(s == HintType.LEFT)
			return tiles[b.Point.X-1, b.Point.Y];
		return null;
	}

	/// <summary>
	/// The two tiles exchange Points first, so GetPosition already gives each one's destination.
	/// Duration is (log base 5 of distance in block widths + 1) * 0.2, e.g. 1 block gives 0.2 s and
	/// 5 blocks give 0.4 s. Both tweens use the duration from curr's distance, and only the second
	/// tween's OnComplete sets both tiles back to IDLE.
	/// </summary>
	public void SwapBlock(BoardTile curr, BoardTile next)
	{
		curr.blockState = BlockState.MOVE;
		next.blockState = BlockState.MOVE;			

		Point tmpCurr = new Point(curr.Point);		
		Point tmpNext = new Point(next.Point);		

		tiles[tmpCurr.x, tmpCurr.y].Point = tmpNext;			
		int diff = tmpCurr.y - CommonData.Y;
		tiles[tmpCurr.x, tmpCurr.y].transform.SetLocalZ(diff);
		var dist = Vector3.Distance(tiles[tmpCurr.x, tmpCurr.y].transform.localPosition, tiles[tmpCurr.x, tmpCurr.y].GetPosition())/CommonData.BLOCKBOUNDX;	
		var newDuration = (Mathf.Log(dist, 5)+1)*0.2f;
		Debug.Log(dist + "    " +newDuration + "    " + newDuration * 0.2f);		
		tiles[tmpCurr.x, tmpCurr.y].transform.DOLocalMove(tiles[tmpCurr.x, tmpCurr.y].GetPosition(),newDuration,false);// 0.2~0.5		
		
		tiles[tmpNext.x, tmpNext.y].Point = tmpCurr;			
		int diff2 = tmpNext.y - CommonData.Y;
		tiles[tmpNext.x, tmpNext.y].transform.SetLocalZ(diff2);
		tiles[tmpNext.x, tmpNext.y].transform.DOLocalMove(tiles[tmpNext.x, tmpNext.y].GetPosition(),newDuration,false).OnComplete(()=>{// 0.2~0.5		
			curr.blockState = BlockState.IDLE;
			next.blockState = BlockState.IDLE;
		});

		// The array swap comes after both tweens are set up and keeps tiles[x,y].Point equal to
		// (x,y) for both cells.
		BoardTile tmpBoardTile = tiles[tmpCurr.x, tmpCurr.y];
		tiles[tmpCurr.x, tmpCurr.y] = null;
		tiles[tmpCurr.x, tmpCurr.y] = tiles[tmpNext.x, tmpNext.y];
		tiles[tmpNext.x, tmpNext.y] = tmpBoardTile;
	}

	/// <summary>
	/// Same exchange as SwapBlock but with InCubic easing; Co_AlignTile passes the empty
	/// destination cell as curr and the falling block as next.
	/// </summary>
	public void DropBlock(BoardTile curr, BoardTile next)
	{
		curr.blockState = BlockState.MOVE;
		next.blockState = BlockState.MOVE;			

		Point tmpCurr = new Point(curr.Point);		
		Point tmpNext = new Point(next.Point);		

		tiles[tmpCurr.x, tmpCurr.y].Point = tmpNext;			
		int diff = tmpCurr.y - CommonData.Y;
		tiles[tmpCurr.x, tmpCurr.y].transform.SetLocalZ(diff);
		var dist = Vector3.Distance(tiles[tmpCurr.x, tmpCurr.y].transform.localPosition, tiles[tmpCurr.x, tmpCurr.y].GetPosition())/CommonData.BLOCKBOUNDX;	
		var newDuration = (Mathf.Log(dist, 5)+1)*0.2f;
		Debug.Log(dist + "    " +newDuration + "    " + newDuration * 0.2f);		
		tiles[tmpCurr.x, tmpCurr.y].transform.DOLocalMove(tiles[tmpCurr.x, tmpCurr.y].GetPosition(),newDuration,false).SetEase(Ease.InCubic);//0.2~0.5		
		
		tiles[tmpNext.x, tmpNext.y].Point = tmpCurr;			
		int diff2 = tmpNext.y - CommonData.Y;
		tiles[tmpNext.x, tmpNext.y].transform.SetLocalZ(diff2);
		tiles[tmpNext.x, tmpNext.y].transform.DOLocalMove(tiles[tmpNext.x, tmpNext.y].GetPosition(),newDuration,false).OnComplete(()=>{// 0.2~0.5		
			curr.blockState = BlockState.IDLE;
			next.blockState = BlockState.IDLE;
		}).SetEase(Ease.InCubic);

		BoardTile tmpBoardTile = tiles[tmpCurr.x, tmpCurr.y];
		tiles[tmpCurr.x, tmpCurr.y] = null;
		tiles[tmpCurr.x, tmpCurr.y] = tiles[tmpNext.x, tmpNext.y];
		tiles[tmpNext.x, tmpNext.y] = tmpBoardTile;
	}

	public void PrepareBlock(BoardTile block)
	{
		// Same duration curve scaled by 0.3, e.g. a drop of 5 block widths takes (1+1)*0.3 = 0.6
		// s; on landing it plays the drop sound and sets IDLE.
		var dist = Vector3.Distance(block.transform.localPosition, block.GetPosition())/CommonData.BLOCKBOUNDX;	
		var newDuration = (Mathf.Log(dist, 5)+1)*0.3f;
		block.transform.DOLocalMove(block.GetPosition(),newDuration,false).OnComplete(()=>{// 0.2~0.5
			BMSoundHelper.Play("19_drop block");
			block.blockState = BlockState.IDLE;
		}).SetEase(Ease.InCubic);
	}

	/// <summary>
	/// Checks only color, so a tile turned by ChangeToIvy or ChangeToIce, whose color is NONE,
	/// counts as clear.
	/// </summary>
	public bool IsClear()
	{
		for(int y=CommonData.Y-1; y>=0; y--)
		{
			for(int x=0; x<CommonData.X; x++)
			{
				if(tiles[x,y].color != BLOCKCOLOR.NONE)
					return false;
			}
		}
		return true;
	}
	
	// 블럭이 하나씩 없어지고 바로 빈 곳 채우려 할 때...???
	public void AlignTile()
	{
		StartCoroutine(Co_AlignTile());
	}

	/// <summary>
	/// For each column it scans from the bottom and counts empty cells; a colored block with
	/// nullCnt empties below it is swapped with the empty cell at y+nullCnt. All drops start in the
	/// same frame and the coroutine yields only once, so callers wait with Co_WaitForStable.
	/// </summary>
	IEnumerator Co_AlignTile()
	{
		for(int x=0; x<CommonData.X; x++)
		{
			int nullCnt = 0;
			for(int y=CommonData.Y-1; y>=0; y--)
			{
				if(tiles[x,y].color == BLOCKCOLOR.NONE)
				{
					nullCnt++;							
				}
				else if(nullCnt > 0)
				{						
					int dropY = y+nullCnt;					
					DropBlock(tiles[x,dropY],tiles[x,y]);
					// This leaves y unchanged; the vacated cell above is now empty, so nullCnt
					// stays correct. Example: rows 5..2 = A, empty, empty, B gives nullCnt 2 at
					// row 2, B moves to row 4, and the scan continues at row 1.
					y = dropY-nullCnt;
				}
			}
		}		

		yield return null;
	}

	/// <summary>
	/// Fails as soon as any cell is null or not IDLE, so one moving tile makes the whole board
	/// unstable.
	/// </summary>
	public bool IsStable() // pos, state check
	{
		for(int x=0; x<CommonData.X; x++)
		{
			for(int y=0; y<CommonData.Y; y++)
			{
				if(this[x,y] == null || this[x,y].blockState != BlockState.IDLE)	// state check
					return false;
			}
		}
		return true;
	}

	public IEnumerator Co_WaitForStable()
	{
		while(!IsStable())
		{
			yield return null;	// stop and wait
		}
	}

	/// <summary>
	/// Waits until some tile leaves IDLE, such as when a move starts.
	/// </summary>
	public IEnumerator Co_WaitForUnStable() // pos, state check
	{
		while(IsStable())
		{
			yield return null;	// stop and wait
		}
	}

	#region Related Block
	/// <summary>
	/// Walks each row, then each column, keeping the current same-color run in tmpList; a run is
	/// flushed when an empty cell, a new color or the line end breaks it, and kept only if it has 3
	/// or more blocks. Example row R R R G: at G the three reds are added and G starts a new run.
	/// The Contains checks stop a block in both a row run and a column run from being added twice.
	/// </summary>
	public List<BoardTile> FindSameColor ()
	{
		List<BoardTile> colorResultList = new List<BoardTile>();
		List<BoardTile> tmpList = new List<BoardTile>();

		BLOCKCOLOR currCol = BLOCKCOLOR.NONE;
		// 가로줄 검사 (col = 5)
		for(int y=CommonData.Y-1; y>=0; y--)
		{			
			// A run shorter than 3 left over from the previous line is dropped here.
			tmpList.Clear();
			currCol = BLOCKCOLOR.NONE;
			for(int x=0; x<CommonData.X; x++)
			{
				if(this[x,y].color == BLOCKCOLOR.NONE)
				{
					if(tmpList.Count >= 3)
					{
						for(int i=0; i<tmpList.Count; i++)
						{
							if(!colorResultList.Contains(tmpList[i]))
								colorResultList.Add(tmpList[i]);		
						}
					}					
					tmpList.Clear();
					currCol = BLOCKCOLOR.NONE;
				}
				else if(this[x,y].color == currCol)
				{
					tmpList.Add(this[x,y]);
				}
				else
				{
					if(tmpList.Count >= 3)
					{
						for(int i=0; i<tmpList.Count; i++)
						{
							if(!colorResultList.Contains(tmpList[i]))
								colorResultList.Add(tmpList[i]);		
						}							
					}					
					tmpList.Clear();
					currCol = this[x,y].color;
					tmpList.Add(this[x,y]);
				}
			}
			
			if(tmpList.Count >= 3)
			{
				for(int i=0; i<tmpList.Count; i++)
				{
					if(!colorResultList.Contains(tmpList[i]))
						colorResultList.Add(tmpList[i]);		
				}							
				tmpList.Clear();
				currCol = BLOCKCOLOR.NONE;
			}
		}

		// 세로줄 검사 	(row = 6)
		for(int x=0; x<CommonData.X; x++)					// 5개 col 돌면서
		{	
			tmpList.Clear();
			currCol = BLOCKCOLOR.NONE;
			for(int y=CommonData.Y-1; y>=0; y--)		// 6번 검사
			{
				if(this[x,y].color == BLOCKCOLOR.NONE)
				{
					if(tmpList.Count >= 3)
					{
						for(int i=0; i<tmpList.Count; i++)
						{
							if(!colorResultList.Contains(tmpList[i]))
								colorResultList.Add(tmpList[i]);		
						}
					}	
					tmpList.Clear();
					currCol = BLOCKCOLOR.NONE;
				}	
				else if(this[x,y].color == currCol)
				{
					tmpList.Add(this[x,y]);
				}
				else
				{
					if(tmpList.Count >= 3)
					{
						for(int i=0; i<tmpList.Count; i++)
						{
							if(!colorResultList.Contains(tmpList[i]))
								colorResultList.Add(tmpList[i]);		
						}							
					}					
					tmpList.Clear();
					currCol = this[x,y].color;
					tmpList.Add(this[x,y]);
				}
			} 
			
			if(tmpList.Count >= 3)
			{
				for(int i=0; i<tmpList.Count; i++)
				{
					if(!colorResultList.Contains(tmpList[i]))
						colorResultList.Add(tmpList[i]);		
				}							
				tmpList.Clear();
				currCol = BLOCKCOLOR.NONE;
			}
		}

		return colorResultList;
	}
	#endregion

	/// <summary>
	/// Empties every cell instantly without touching blockState.
	/// </summary>
	public void Clear()
	{
		int height =  CommonData.Y;	// 높이(y)
		int width =  CommonData.X;	// 넓이(x)
		
		for(int y=0; y<height; y++)
		{
			for(int x=0; x<width; x++)
			{					
				tiles[x,y].ChangeTo(BLOCKCOLOR.NONE);
			}
		}
	}

	// board 데이터 추출
	public byte[][] GetMap()
	{
		byte[][] map = new byte[CommonData.Y][];
		for (int i = 0; i < CommonData.Y; i++) 
		{
			map[i] = new byte[CommonData.X];
			
			for (int j = 0; j < CommonData.X; j++) 
			{
				if(this[j,i].isIvy)
				{
					map[i][j] = (byte)((int)this[j,i].color+10);
				}
				else if(this[j,i].isIce)
				{
					map[i][j] = (byte)((int)this[j,i].color+20);
				}
				else
				{
					map[i][j] = (byte)this[j,i].color;
				}
			}
		}
		return map;
	}

	public void SetHint()
	{		
		// Hints are appended without clearing hintList, so repeated calls add to it; an
		// out-of-range x,y yields a HintInfo with a null tile through the indexer.
		var hintArray = DataContainer<Data.Root>.Data.currentLevel.hint;
		for(int i=0; i < hintArray.Length; i++)
		{
			hintList.Add(new HintInfo(this[hintArray[i].x,hintArray[i].y],(HintType)hintArray[i].hintType ));
		}
	}

	/// <summary>
	/// With colliders disabled, InputController's raycasts cannot hit these tiles.
	/// </summary>
	public void ColliderOff()
	{
		int height =  CommonData.Y;	// 높이(y)
		int width =  CommonData.X;	// 넓이(x)
		
		for(int y=0; y<height; y++)
		{
			for(int x=0; x<width; x++)
			{					
				BoxCollider col = tiles[x,y].GetComponent<BoxCollider>();
				col.enabled = false;
			}
		}
	}

	/// <summary>
	/// Enables only the tiles whose Point matches one of the given points; it does not disable the
	/// others.
	/// </summary>
	public void ColliderOn(params Point[] points)
	{
		int height =  CommonData.Y;	// 높이(y)
		int width =  CommonData.X;	// 넓이(x)
		
		for(int y=0; y<height; y++)
		{
			for(int x=0; x<width; x++)
			{					
				for(int i=0; i<points.Length; i++)
				{
					if(points[i] == tiles[x,y].Point)
					{
						BoxCollider col = tiles[x,y].GetComponent<BoxCollider>();
						col.enabled = true;
					}
				}
			}
		}
	}

	public void ColliderOn()
	{
		int height =  CommonData.Y;	// 높이(y)
		int width =  CommonData.X;	// 넓이(x)
		
		for(int y=0; y<height; y++)
		{
			for(int x=0; x<width; x++)
			{					
					BoxCollider col = tiles[x,y].GetComponent<BoxCollider>();
					col.enabled = true;
				
			}
		}
	}

	/// <summary>
	/// Returns the first ivy tile, scanning rows from the top, or null.
	/// </summary>
	public BoardTile GetLockedBlock()
	{
		int height =  CommonData.Y;	// 높이(y)
		int width =  CommonData.X;	// 넓이(x)
		
		for(int y=0; y<height; y++)
		{
			for(int x=0; x<width; x++)
			{					
				if(tiles[x,y].isIvy)
				{					
					return tiles[x,y];
				}
			}
		}

		return null;
	}	

	/// <summary>
	/// Returns the first ice tile, scanning rows from the top, or null.
	/// </summary>
	public BoardTile GetIceBlock()
	{
		int height =  CommonData.Y;	// 높이(y)
		int width =  CommonData.X;	// 넓이(x)
		
		for(int y=0; y<height; y++)
		{
			for(int x=0; x<width; x++)
			{					
				if(tiles[x,y].isIce)
				{					
					return tiles[x,y];
				}
			}
		}
		
		return null;
	}
}
