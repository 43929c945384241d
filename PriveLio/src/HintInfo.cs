/*
 * Holds a hint type together with the board tile stored in from.
 */
using UnityEngine;

public class HintInfo
{
    public BoardTile from;
    public HintType hType;

    public HintInfo(BoardTile f, HintType t)
    {
        from = f;
        hType = t;
    }
}
