/*
 * Watches normal level clears and completes the quest for package 24 once all of its stars are
 * earned, writing and saving a record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearYarrow60Stars : Quest
{
    const int packageNum = 24;

    public override int GroupIndex => 1;
    public override int Index => packageNum;

    public override string Title => "Perfect Yarrow";
    public override string Description => "Clear 'Yarrow' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 15;

    public override string ID => "ClearYarrow60Stars";

    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearYarrow60Stars;

    public override void BeginTracking()
    {
        // Balanced by EndTracking; because the event is static, duplicate subscriptions run the
        // handler more than once.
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
        // The check ignores its arguments and reads package 24 each time. For 60 total stars it
        // passes at 60 earned.
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearYarrow60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
