/*
 * The player's options and profile: only their keys are content, the records are saved state.
 * UserRecord holds one flag per quest ID (see the quest classes) and the first-run values.
 */
using System.Runtime.Serialization;

namespace Data
{
    /// <summary>
    /// Saved option state, loaded from PlayerPrefs by Options.key; with no saved entry it starts
    /// from field defaults.
    /// </summary>
    public class OptionRecord
    {
        public bool notice;
    }

    public class Options
    {
        /// <summary>
        /// A null key keeps nothing: Records.Load returns a new record and Records.Save returns
        /// without writing.
        /// </summary>
        public string key;  // [100]

        OptionRecord _record;
        /// <summary>
        /// Left out of the content data and loaded once on first read, then cached, so SaveContext
        /// writes the same object callers changed.
        /// </summary>
        [IgnoreDataMember]
        public OptionRecord record => _record ??= Records.Load<OptionRecord>(key);

        /// <summary>
        /// Stores the whole record as JSON under key; field changes are lost if this is not called.
        /// </summary>
        public void SaveContext() => Records.Save(key, record);
    }

    public class UserRecord
    {
        public int usedCoinCount;
        public int lastPlayedPackage, lastPlayedLevel, lastPlayedExpertPackage, lastPlayedExpertLevel;
        /// <summary>
        /// These initial values apply whenever nothing is saved under the user key yet.
        /// </summary>
        public string lastUpdateVersion = "instailled";
        public bool isFirstPlayTime = true;
        public bool openDailyMode, UseFirstHint, EnterStore, RateGame, isSendFeedback;
        public bool Collect100Stars, Collect350Stars, Collect550Stars, Collect750Stars, Collect1000Stars;
        public bool ClearAvocado1Level, ClearAvocado4Level, ClearAvocado10Level, ClearAvocado20Level, ClearAlligator10Level;
        public bool ClearAvocado60Stars, ClearBlackberry60Stars, ClearChamomile60Stars, ClearDogwood60Stars, ClearElderberry60Stars,
            ClearFlax60Stars, ClearGarlic60Stars, ClearHorsetail60Stars, ClearIvy60Stars, ClearJuniper60Stars, ClearKnotgrass60Stars,
            ClearLinden60Stars, ClearMint60Stars, ClearNettle60Stars, ClearOrange60Stars, ClearPepper60Stars, ClearQuince60Stars,
            ClearRaspberry60Stars, ClearSunflower60Stars, ClearTansy60Stars, ClearUncaria60Stars, ClearViolet60Stars,
            ClearWormwood60Stars, ClearXeranthemum60Stars, ClearYarrow60Stars, ClearZinnia60Stars;
        /// <summary>
        /// Quest classes such as ClearOstrich60Stars set their flag here, save it, and read it back
        /// as IsAchieved.
        /// </summary>
        public bool ClearAlligator60Stars, ClearBear60Stars, ClearCat60Stars, ClearDog60Stars, ClearElephant60Stars,
            ClearFlamingo60Stars, ClearGiraffe60Stars, ClearHorse60Stars, ClearIguana60Stars, ClearJaguar60Stars,
            ClearKangaroo60Stars, ClearLion60Stars, ClearMonkey60Stars, ClearNewt60Stars, ClearOstrich60Stars,
            ClearPig60Stars, ClearQuail60Stars, ClearRaccoon60Stars;
    }

    public class UserData
    {
        public string key;  // [100]

        UserRecord _record;
        [IgnoreDataMember]
        public UserRecord record => _record ??= Records.Load<UserRecord>(key);

        /// <summary>
        /// Quest handlers call this right after setting a flag so it survives a restart.
        /// </summary>
        public void SaveContext() => Records.Save(key, record);
    }
}
