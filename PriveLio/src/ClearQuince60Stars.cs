/*
 * Completes the quest for package 16 on normal level clears once its earned stars equal or exceed
 * its total, then writes and saves the record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearQuince60Stars : Quest
{
    const int packageNum = 16;

    public override int GroupIndex => 1;
    public override int Index => packageNum;

    public override string Title => "Perfect Quince";
    public override string Description => "Clear 'Quince' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 12;

    public override string ID => "ClearQuince60Stars";

    /// <summary>
    /// Reads the persisted flag set in OnClearedLevel, so the quest shows as done on later runs.
    /// </summary>
    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearQuince60Stars;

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
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            // The flag is set before SaveContext so the saved record includes it; reversing the
            // two would save the old value.
            DataContainer<Root>.Data.userdata.record.ClearQuince60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
