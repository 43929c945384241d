/*
 * Runs the swipe-to-swap block puzzle for the current level. Touch events drive a GameState
 * machine: a touch on a colored tile enters SWIPE, and a swipe direction tries a swap. A
 * successful swap enters PROCESS, where Co_Process repeatedly clears same-color groups and
 * realigns the board until none remain, then decides clear, fail or back to IDLE. Tutorial and
 * hint coroutines share the currentHint index with SwapBlock so only the shown move is allowed,
 * and they wait on state changes through Co_WaitIdle and Co_WaitProcess. Results leave through the
 * OnClear, OnFail and OnChangeTurnCnt callbacks.
 */
using PriveLio;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PuzzleCtrl : MonoBehaviour
{
    /// <summary>
    /// Local z given to the finger sprite at every tile position it visits.
    /// </summary>
    const float kFINGER_POS = -30;
    public Board board;
    public GameState state;
    BoardTile currentBlock;
    int turnCnt = 0;

    public tk2dSprite hint_hori;
    public tk2dSprite hint_vert;
    public BoxCollider curtain;
    public BoxCollider curtain2;
    public tk2dSprite finger;

    public Action<int> OnChangeTurnCnt;
    public Action OnClear;
    public Action OnFail;
    public Action OnMoveOver;

    /// <summary>
    /// Index of the last hint Co_PlayHint replays; it runs hints 0 through hintCnt inclusive.
    /// </summary>
    public int hintCnt;
    Tween fingerTween;
    bool shakingTime;


    /// <summary>
    /// Setting TurnCnt raises OnChangeTurnCnt. Init writes turnCnt directly, so a reset raises no
    /// event.
    /// </summary>
    public int TurnCnt
    {
        get { return turnCnt; }
        set
        {
            turnCnt = value;
            if (OnChangeTurnCnt != null)
                OnChangeTurnCnt(turnCnt);
        }
    }
    /// <summary>
    /// param must be a Dictionary with the bools "playhintBtn" and "playDropAnimation". Leftover
    /// tiles from a previous board are returned to the pool before board.Init builds the new one.
    /// </summary>
    public void Init(object param)
    {
        Dictionary<string, object> data = (Dictionary<string, object>)param;
        bool playhintBtn = (bool)data["playhintBtn"];
        bool playDropAnimation = (bool)data["playDropAnimation"];

        currentBlock = null;
        if (board.tiles != null) Destroy();

        board.Init();

        // With the drop animation, state stays PREPARE until the board calls OnChangeState, so
        // touches and Co_WaitIdle hold until the tiles settle. Without it, the level loads
        // straight into IDLE.
        if (playDropAnimation == true)
        {
            state = GameState.PREPARE;
            board.OnChangeState = OnChangeState;
            board.SetLevel(DataContainer<Data.Root>.Data.currentLevel);
        }
        else
        {
            state = GameState.IDLE;
            board.LoadLevel(DataContainer<Data.Root>.Data.currentLevel);
        }


        board.SetHint();
        turnCnt = 0;

        curtain.gameObject.SetActive(false);
        curtain2.gameObject.SetActive(false);
        board.ColliderOn();

        // Stops any tutorial or hint coroutine from a previous run. The looping finger tween is
        // completed and killed, because otherwise it would repeat forever.
        StopAllCoroutines();
        if (fingerTween != null)
        {
            fingerTween.onComplete?.Invoke();
            fingerTween.Kill();
        }
        finger.color = finger.color.SetAlpha(0);

        hint_hori.gameObject.SetActive(false);
        hint_vert.gameObject.SetActive(false);
        shakingTime = false;
        currentHint = -1;
        // Package 0 tutorials: classic levels 1–4 and expert levels 1–2 play the guided moves
        // behind curtain2. Level 10 of either mode first shows a popup about a locked block
        // (classic) or an ice block (expert).
        if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.CLASSIC &&
            DataContainer<Data.Root>.Data.currentPackage.index == 0 &&
            DataContainer<Data.Root>.Data.currentLevel.num >= 1
            && DataContainer<Data.Root>.Data.currentLevel.num <= 4) //튜토리얼
        {
            curtain2.gameObject.SetActive(true);
            StartCoroutine("Co_PlayTutorial");
        }
        else if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.CLASSIC &&
                 DataContainer<Data.Root>.Data.currentPackage.index == 0 &&
                 DataContainer<Data.Root>.Data.currentLevel.num == 10)
        {
            StartCoroutine("Co_TutorialPopup");
        }
        else if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.EXPERT &&
                 DataContainer<Data.Root>.Data.currentPackage.index == 0 &&
                 DataContainer<Data.Root>.Data.currentLevel.num >= 1
                 && DataContainer<Data.Root>.Data.currentLevel.num <= 2) //튜토리얼
        {
            curtain2.gameObject.SetActive(true);
            StartCoroutine("Co_PlayTutorial");
        }
        else if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.EXPERT &&
                 DataContainer<Data.Root>.Data.currentPackage.index == 0 &&
                 DataContainer<Data.Root>.Data.currentLevel.num == 10)
        {
            StartCoroutine("Co_TutorialPopup");
        }

        if (playhintBtn)
        {
            PlayHintBtn();
        }
    }

    /// <summary>
    /// Touch handlers are attached only while enabled and removed in OnDisable, so a disabled
    /// controller receives no input from the static events.
    /// </summary>
    void OnEnable()
    {
        InputController.OnTouchBegan += HandleOnTouchBegan;
        InputController.OnTouchMoved += HandleOnTouchMoved;
        InputController.OnTouchEnd += HandleOnTouchEnd;
    }
    void OnDisable()
    {
        InputController.OnTouchBegan -= HandleOnTouchBegan;
        InputController.OnTouchMoved -= HandleOnTouchMoved;
        InputController.OnTouchEnd -= HandleOnTouchEnd;
    }

    /// <summary>
    /// Only a touch in IDLE on a tile whose color isn't NONE is taken up; that tile becomes
    /// currentBlock and the state becomes SWIPE.
    /// </summary>
    void HandleOnTouchBegan(Collider col)
    {
        if (state != GameState.IDLE)
            return;
        BoardTile bt = col.GetComponent<BoardTile>();
        if (bt == null || bt.color == BLOCKCOLOR.NONE) return;
        currentBlock = bt;
        state = GameState.SWIPE;
    }
    void HandleOnTouchMoved(Collider col)
    {
        if (state != GameState.SWIPE)
            return;
        // The swipe stays pending until InputController reports a direction. The first direction
        // ends it either way.
        if (InputController.direction != Swipes.None)
        {
            // A successful swap moves to PROCESS before Co_Process starts. TurnCnt rises
            // afterwards, but Co_Process first waits on the board, so the turn is counted before
            // the move limit is checked.
            if (SwapBlock(currentBlock, InputController.direction))
            {
                BMSoundHelper.Play("7_block move_1.2x");
                state = GameState.PROCESS;
                BlockProcess();
                TurnCnt++;
            }
            else
            {
                // Any rejected swap, including one where SwapBlock set SHAKING, returns to IDLE
                // here.
                state = GameState.IDLE;
                currentBlock = null;
            }
        }
    }
    void HandleOnTouchEnd(Collider col)
    {
        // Lifting the finger cancels an unfinished swipe or shake. PROCESS and other states are
        // left alone.
        if (state == GameState.SWIPE || state == GameState.SHAKING)
        {
            state = GameState.IDLE;
            currentBlock = null;
        }
    }


    /// <summary>
    /// Keeps curtain2 up and waits for IDLE plus 0.2 s so the board is settled. It then queues the
    /// mode's explanation popup for the board's locked block (classic) or ice block (expert). Only
    /// an OK result starts the guided tutorial.
    /// </summary>
    IEnumerator Co_TutorialPopup()
    {
        this.curtain2.gameObject.SetActive(true);
        yield return Co_WaitIdle();
        yield return new WaitForSeconds(0.2f);
        if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.CLASSIC)
        {
            BoardTile bt = board.GetLockedBlock();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("block", bt);
            Scene.QueuePopup("TutorialLockPopup", param, (result) =>
            {
                var r = (TutorialLockPopupHandler.TUTORIAL_LOCK_RESULT)result;
                if (r == TutorialLockPopupHandler.TUTORIAL_LOCK_RESULT.OK)
                {
                    StartCoroutine("Co_PlayTutorial");
                }
            });
        }
        else if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.EXPERT)
        {
            BoardTile bt = board.GetIceBlock();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("block", bt);
            Scene.QueuePopup("TutorialIcePopup", param, (result) =>
            {
                var r = (TutorialIcePopupHandler.TUTORIAL_ICE_RESULT)result;
                if (r == TutorialIcePopupHandler.TUTORIAL_ICE_RESULT.OK)
                {
                    StartCoroutine("Co_PlayTutorial");
                }
            });
        }
    }

    /// <summary>
    /// Ivy or ice on the touched tile, or on its neighbor in the swipe direction, makes that tile
    /// shake and refuses the swap. A missing neighbor also refuses the swap.
    /// </summary>
    public bool SwapBlock(BoardTile t, Swipes s)
    {
        if (t.isIvy || t.isIce)
        {
            t.Shaking();
            state = GameState.SHAKING;
            return false;
        }

        BoardTile directionTile = board.GetDirectionTile(t, s);
        if (directionTile != null)
        {
            if (directionTile.isIvy || directionTile.isIce)
            {
                directionTile.Shaking();
                directionTile = null;
                state = GameState.SHAKING;
                return false;
            }
        }
        if (directionTile != null)
        {
            // While a hint is active, only its move passes: either the hint's from tile swiped in
            // its direction (hType + 1 as Swipes), or its partner tile swiped the opposite way
            // back onto from. Any other swipe is refused without shaking.
            if (currentHint > -1)
            {
                if (!(t.Point.x == board.hintList[currentHint].from.Point.X
                && t.Point.y == board.hintList[currentHint].from.Point.Y
                && s == (Swipes)(board.hintList[currentHint].hType + 1)) &&
                 (!(directionTile.Point.x == board.hintList[currentHint].from.Point.X
                    && directionTile.Point.y == board.hintList[currentHint].from.Point.Y
                    && s == ReverseSwipes((Swipes)(board.hintList[currentHint].hType + 1)))))
                {
                    return false;
                }
            }
            board.SwapBlock(t, directionTile);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the opposite direction, or None for any other input, including None.
    /// </summary>
    public Swipes ReverseSwipes(Swipes s)
    {
        if (s == Swipes.Up) return Swipes.Down;
        else if (s == Swipes.Right) return Swipes.Left;
        else if (s == Swipes.Down) return Swipes.Up;
        else if (s == Swipes.Left) return Swipes.Right;

        return Swipes.None;
    }

    /// <summary>
    /// 블럭 연산 시작
    /// </summary>
    public void BlockProcess()
    {
        StartCoroutine(Co_Process());
    }
    /// <summary>
    /// Repeats wait-for-stable, break matches, align and a 0.15 s pause while FindSameColor still
    /// finds tiles. This clears chains created by falling tiles too.
    /// </summary>
    IEnumerator Co_Process()
    {
        do
        {
            yield return board.Co_WaitForStable();

            List<BoardTile> list = board.FindSameColor();

            if (list.Count > 0)
            {
                yield return new WaitForSeconds(0.15f);
                BreakTheBlock(list);
                yield return new WaitForSeconds(0.2f);
            }

            board.AlignTile();

            yield return new WaitForSeconds(0.15f);
        }
        while (board.FindSameColor().Count != 0);

        yield return board.Co_WaitForStable();

        if (board.IsClear())
        {
            state = GameState.CLEAR;
            yield return new WaitForSeconds(0.5f);
            Clear();
        }
        else
        {
            // The level allows moveCnt moves plus one extra. With moveCnt 5, turns up to 6 return
            // to IDLE and turn 7 fails.
            if (TurnCnt > DataContainer<Data.Root>.Data.currentLevel.moveCnt)
            {
                if (TurnCnt >= DataContainer<Data.Root>.Data.currentLevel.moveCnt + 2)
                {
                    state = GameState.FAIL;
                    Fail();
                }
                else
                {
                    state = GameState.IDLE;
                    currentBlock = null;
                }
            }
            else
            {
                state = GameState.IDLE;
                currentBlock = null;
            }
        }
    }

    /// <summary>
    /// Each tile gets a pooled BlockEffector under the board's parent. Ice tiles play the ice
    /// effect and ChangeTo their own color. Other tiles play their color effect and become NONE.
    /// </summary>
    public void BreakTheBlock(List<BoardTile> list)
    {
        BMSoundHelper.Play("8_remove block");
        for (int i = 0; i < list.Count; i++)
        {
            BlockEffector b = BMPool.GetItem<BlockEffector>("BlockEffector", board.transform.parent);

            if (list[i].isIce)
            {
                BMSoundHelper.Play("20_ice breaking");
                b.Play(list[i], BLOCKCOLOR.ICE);
                list[i].ChangeTo(list[i].color);
            }
            else
            {
                b.Play(list[i], list[i].color);
                list[i].ChangeTo(BLOCKCOLOR.NONE);
            }
        }
    }


    /// <summary>
    /// TUTORIAL
    /// </summary>
    int currentHint;
    /// <summary>
    /// Walks every hint of the level in order. For each one it sets currentHint so SwapBlock allows
    /// only that move, enables colliders on just its two tiles, loops the finger from one tile to
    /// the other, and shows the horizontal marker for hintType 1 or 3, otherwise the vertical one.
    /// It waits for PROCESS (the player swapped), clears the finger and marker, waits for IDLE,
    /// then moves on. Afterwards all colliders return and currentHint is set to -1.
    /// </summary>
    IEnumerator Co_PlayTutorial()
    {
        BoardTile t;
        Point from;
        Point to;
        this.board.ColliderOff();
        yield return Co_WaitIdle();
        for (int i = 0; i < DataContainer<Data.Root>.Data.currentLevel.hint.Length; i++)
        {
            currentHint = i;
            Data.Hint h = DataContainer<Data.Root>.Data.currentLevel.hint[i];
            from = new Point(board.hintList[i].from.Point.X, board.hintList[i].from.Point.Y);//시작 지점
            t = board.GetDirectionTile(board.hintList[i].from, board.hintList[i].hType);
            to = new Point(t.Point.X, t.Point.Y);
            board.ColliderOn(from, to);
            List<BoardTile> fingerPoint = new List<BoardTile>();
            fingerPoint.Add(board[from.x, from.y]);
            fingerPoint.Add(board[to.x, to.y]);
            fingerTween = FingerAnimation(fingerPoint);
            yield return new WaitForSeconds(0.2f);
            if (h.hintType == 1 || h.hintType == 3)
            {
                hint_hori.gameObject.SetActive(true);
                hint_hori.gameObject.transform.localPosition = GetHintPosition(i, (HintType)h.hintType);
            }
            else
            {
                hint_vert.gameObject.SetActive(true);
                hint_vert.gameObject.transform.localPosition = GetHintPosition(i, (HintType)h.hintType);
            }
            yield return Co_WaitProcess();
            if (fingerTween != null)
            {
                fingerTween.onComplete?.Invoke();
                fingerTween.Kill();
            }
            finger.color = finger.color.SetAlpha(0);
            if (h.hintType == 1 || h.hintType == 3)
            {
                hint_hori.gameObject.SetActive(false);
            }
            else
            {
                hint_vert.gameObject.SetActive(false);
            }
            yield return Co_WaitIdle();
        }
        yield return null;
        board.ColliderOn();
        currentHint = -1;
    }

    #region finger 
    /// <summary>
    /// Starts hidden at 1.5 scale beside the first tile, appears after 0.6 s and shrinks to 1 in
    /// 0.1 s. It then slides to each later tile in 0.3 s after a 0.1 s delay and fades out in 0.15
    /// s. SetLoops(-1) repeats this forever, so the caller must kill the returned tween.
    /// </summary>
    public Tween FingerAnimation(List<BoardTile> list)
    {
        Sequence seq = DOTween.Sequence();
        BoardTile startTile = list[0];
        finger.transform.localPosition = startTile.GetPosition().SetZ(kFINGER_POS).AddX(-0.5f);
        finger.transform.localScale = Vector3.one * 1.5f;
        finger.color = finger.color.SetAlpha(0);
        seq.Append(finger.DOFade(0, 0));
        seq.Append(finger.DOFade(1, 0).SetDelay(0.6f));
        seq.Append(finger.transform.DOScale(1, 0.1f));
        for (int i = 1; i < list.Count; i++)
        {
            BoardTile t = list[i];
            seq.Append(finger.transform.DOLocalMove(t.GetPosition().SetZ(kFINGER_POS).AddX(-0.5f), 0.3f).SetDelay(0.1f));
        }
        seq.Append(finger.DOFade(0, 0.15f));
        seq.SetLoops(-1);
        return seq;
    }
    #endregion
    #region hint
    public void PlayHintBtn()
    {
        hint_hori.gameObject.SetActive(false);
        hint_vert.gameObject.SetActive(false);
        StartCoroutine(Co_PlayHint());
    }
    /// <summary>
    /// Works like the tutorial walk but without the finger, replaying hints 0 through hintCnt.
    /// hintCnt 0 shows one move and 2 shows three, each performed by the player before the next.
    /// curtain2 is lowered at the end.
    /// </summary>
    IEnumerator Co_PlayHint()
    {
        curtain2.gameObject.SetActive(true);
        this.board.ColliderOff();
        yield return Co_WaitIdle();
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i <= hintCnt; i++)
        {
            currentHint = i;
            Data.Hint h = DataContainer<Data.Root>.Data.currentLevel.hint[i];
            Point from = new Point(board.hintList[i].from.Point.X, board.hintList[i].from.Point.Y);//시작 지점
            BoardTile t = board.GetDirectionTile(board.hintList[i].from, board.hintList[i].hType);
            Point to = new Point(t.Point.X, t.Point.Y);
            board.ColliderOn(from, to);

            BMSoundHelper.Play("9_use hint");
            if (h.hintType == 1 || h.hintType == 3)
            {
                hint_hori.gameObject.SetActive(true);
                hint_hori.gameObject.transform.localPosition = GetHintPosition(i, (HintType)h.hintType);
            }
            else
            {
                hint_vert.gameObject.SetActive(true);
                hint_vert.gameObject.transform.localPosition = GetHintPosition(i, (HintType)h.hintType);
            }
            yield return Co_WaitProcess();
            if (h.hintType == 1 || h.hintType == 3)
            {
                hint_hori.gameObject.SetActive(false);
            }
            else
            {
                hint_vert.gameObject.SetActive(false);
            }
            yield return Co_WaitIdle();
        }
        yield return null;
        currentHint = -1;
        this.board.ColliderOn();

        curtain2.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Block동작을 기다린후 다시 넘김.
    /// </summary>
    /// <returns></returns>
    public IEnumerator Co_WaitIdle()
    {
        // Polls once per frame with no timeout until state becomes IDLE.
        while (state != GameState.IDLE)
        {
            yield return null;
        }
    }
    public IEnumerator Co_WaitProcess()
    {
        while (state != GameState.PROCESS)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Places the hint marker midway between the hint's two tiles on the move axis, 0.1 below the
    /// from tile. For example, from x 1.0 and to x 3.0 give x 2.0. t picks the axis, while the
    /// partner tile comes from the hint's own hType.
    /// </summary>
    public Vector3 GetHintPosition(int index, HintType t)
    {
        HintInfo info = board.hintList[index];
        Point from = new Point(info.from.Point.X, info.from.Point.y);
        BoardTile d = board.GetDirectionTile(info.from, info.hType);
        Point to = new Point(d.Point.X, d.Point.Y);
        //from에서 to로 이동
        if (t == HintType.RIGHT || t == HintType.LEFT)
        {
            float x = (board[from.X, from.Y].transform.localPosition.x + board[to.X, to.Y].transform.localPosition.x) / 2;
            return new Vector3(x, board[from.X, from.Y].transform.localPosition.y - 0.1f, CommonData.HINTBLOCK_LAYER);
        }
        else
        {
            float y = (board[from.X, from.Y].transform.localPosition.y + board[to.X, to.Y].transform.localPosition.y) / 2;
            return new Vector3(board[from.X, from.Y].transform.localPosition.x, y - 0.1f, CommonData.HINTBLOCK_LAYER);
        }
    }
    public void Clear()
    {
        if (OnClear != null)
            OnClear();
    }
    public void MoveOver()
    {
        if (OnMoveOver != null)
            OnMoveOver();
    }
    public void Fail()
    {
        if (OnFail != null)
            OnFail();
    }

    #region block tile
    /// <summary>
    /// Returns every tile in the CommonData.X by CommonData.Y grid to the pool and empties its
    /// slot. Empty slots are skipped.
    /// </summary>
    public void Destroy()
    {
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
    #endregion
    /// <summary>
    /// Board callback after the drop animation. Setting IDLE frees touch input and releases any
    /// Co_WaitIdle.
    /// </summary>
    public void OnChangeState()
    {
        state = GameState.IDLE;
    }
}
