/*
 * A package of levels (classic, expert, or one daily month) and its saved unlock state.
 */
using System.Runtime.Serialization;

namespace Data
{
    public class PackageRecord
    {
        public bool opened;
        public bool isClear;
    }

    public class Package
    {
        public string name;     // [1]
        public int index;       // [2] position in its Root array
        public int starCount;   // [3] stars needed to unlock
        public Level[] levels;  // [50]
        public string key;      // [100]

        PackageRecord _record;
        [IgnoreDataMember]
        public PackageRecord record => _record ??= Records.Load<PackageRecord>(key);

        [IgnoreDataMember]
        public int TotalStarCount => levels == null ? 0 : levels.Length * 3;

        [IgnoreDataMember]
        public int EarnedStarCount
        {
            get
            {
                int sum = 0;
                if (levels != null)
                    foreach (var l in levels) sum += l.record.starCnt;
                return sum;
            }
        }

        public void SaveContext() => Records.Save(key, record);
    }
}
