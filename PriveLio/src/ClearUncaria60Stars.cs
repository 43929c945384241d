/*
 * Completes the quest for package 20 after any normal level clear that finds every star in that
 * package earned, then stores the record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearUncaria60Stars : Quest
{
    const int packageNum = 20;

    public override int GroupIndex => 1;
    public override int Index => packageNum;

    public override string Title => "Perfect Uncaria";
    public override string Description => "Clear 'Uncaria' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 15;

    public override string ID => "ClearUncaria60Stars";

    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearUncaria60Stars;

    public override void BeginTracking()
    {
        // This is a static event subscription, so call EndTracking before discarding the quest or
        // the handler stays attached.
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
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            // Both states are assigned in order in one call, so State ends as REWARDED.
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            // Written before SaveContext so the saved record carries it.
            DataContainer<Root>.Data.userdata.record.ClearUncaria60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
