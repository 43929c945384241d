/*
 * Completes the quest for package 18 when a normal level clear leaves that package with all its
 * stars, then writes and saves the record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearSunflower60Stars : Quest
{
    const int packageNum = 18;

    public override int GroupIndex => 1;
    public override int Index => packageNum;

    public override string Title => "Perfect Sunflower";
    public override string Description => "Clear 'Sunflower' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 12;

    public override string ID => "ClearSunflower60Stars";

    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearSunflower60Stars;

    public override void BeginTracking()
    {
        // The handler stays attached until EndTracking, so each later clear repeats the check.
        LevelClearPopupHandler.OnClearedLevel += OnClearedLevel;
    }

    public override void EndTracking()
    {
        LevelClearPopupHandler.OnClearedLevel -= OnClearedLevel;
    }

    void OnAchieved()
    {
        State = STATE.ACHIEVED;
    }

    void OnClearedLevel(int _packageNum, int _levelIndex)
    {
        // Compares the package's counts directly, so an empty package with 0 total and 0 earned
        // would pass on the first clear.
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearSunflower60Stars = true;
            // Persists the record so IsAchieved reads true after a restart.
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
