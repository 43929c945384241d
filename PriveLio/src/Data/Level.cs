/*
 * A puzzle level and one step of its solution. The static fields come from the level content
 * (DataBuilder fields in brackets); record is the player's progress, kept in PlayerPrefs under key.
 */
using System.Runtime.Serialization;

namespace Data
{
    public class Hint
    {
        public int hintType;    // [1] 0 up, 1 right, 2 down, 3 left (HintType)
        public int x;           // [2] column of the tile to move
        public int y;           // [3] row of the tile to move, 0 = top
    }

    public class LevelRecord
    {
        public bool opened;
        public bool isClear;
        public int starCnt;
    }

    public class Level
    {
        public int num;                     // [1] 1-based position in its package
        public int moveCnt;                 // [2] 1..3
        public byte[][] map;                // [3] map[y][x]: 0 empty, colour, +10 ivy, +20 ice
        public Hint[] hint = new Hint[0];   // [4] the solution, in order
        public int rewardCoin;              // [5]
        public string key;                  // [100]

        LevelRecord _record;
        [IgnoreDataMember]
        public LevelRecord record => _record ??= Records.Load<LevelRecord>(key);

        public void SaveContext() => Records.Save(key, record);
    }
}
