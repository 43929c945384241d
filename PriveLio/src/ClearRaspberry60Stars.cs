/*
 * On each normal level clear, tests whether package 17's earned stars have reached its total. If
 * so, it completes the quest and persists a record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearRaspberry60Stars : Quest
{
    const int packageNum = 17;

    public override int GroupIndex => 1;
    /// <summary>
    /// Index reuses the package number, here 17.
    /// </summary>
    public override int Index => packageNum;

    public override string Title => "Perfect Raspberry";
    public override string Description => "Clear 'Raspberry' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 12;

    public override string ID => "ClearRaspberry60Stars";

    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearRaspberry60Stars;

    public override void BeginTracking()
    {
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
        // At or above the total passes: 60 of 60 passes and 59 of 60 does not. Running again after
        // that just reassigns the same states and flag.
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearRaspberry60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
