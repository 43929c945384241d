/*
 * The root of the data tree: the three package groups of the level content, the options and
 * user data, and the run-time selection (mode, package, level) the scenes pass to each other.
 * Records are kept in PlayerPrefs as JSON, one entry per object key; a null key keeps nothing.
 */
using System.Text.Json;
using UnityEngine;

namespace Data
{
    public static class GameMode
    {
        public const int CLASSIC = (int)CommonData.GAME_MODE.CLASSIC;
        public const int EXPERT = (int)CommonData.GAME_MODE.EXPERT;
        public const int DAILY = (int)CommonData.GAME_MODE.DAILY;
    }

    public static class DATA_CONSTANT
    {
        // BIT counts the stars of the classic and expert packages.
        public enum PACKAGE_TYPE { BIT }
    }

    public class Root
    {
        public Options options = new Options();     // [1]
        public UserData userdata = new UserData();  // [2]
        public Package[] packages;                  // [10] classic
        public Package[] ExpertPackages;            // [20]
        public Package[] dailyPackages;             // [30] index 0 = September

        public int currentGameMode;
        public Package currentPackage;
        public Level currentLevel;

        public static Root Data => DataContainer<Root>.Data;

        public int EarnedStarCount(int gameMode)
        {
            var group = gameMode == GameMode.CLASSIC ? packages : gameMode == GameMode.EXPERT ? ExpertPackages : dailyPackages;
            int sum = 0;
            if (group != null)
                foreach (var p in group) sum += p.EarnedStarCount;
            return sum;
        }

        public int EarnedStarCount() => EarnedStarCount(GameMode.CLASSIC) + EarnedStarCount(GameMode.EXPERT);

        public int EarnedStarCount(DATA_CONSTANT.PACKAGE_TYPE type) => EarnedStarCount();

        internal void OnLoaded()
        {
            currentPackage = packages[0];
            currentLevel = currentPackage.levels[0];
        }
    }

    static class Records
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

        public static T Load<T>(string key) where T : new()
        {
            string s = key == null ? "" : PlayerPrefs.GetString(key, "");
            return s == "" ? new T() : JsonSerializer.Deserialize<T>(s, json);
        }

        public static void Save<T>(string key, T record)
        {
            if (key == null) return;
            PlayerPrefs.SetString(key, JsonSerializer.Serialize(record, json));
            PlayerPrefs.Save();
        }
    }
}
