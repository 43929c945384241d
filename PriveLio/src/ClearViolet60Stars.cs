/*
 * On each normal level clear, checks package 21's earned stars against its total. When they meet,
 * it completes the quest and saves its record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearViolet60Stars : Quest
{
    const int packageNum = 21;

    public override int GroupIndex => 1;
    public override int Index => packageNum;

    public override string Title => "Perfect Violet";
    public override string Description => "Clear 'Violet' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 15;

    public override string ID => "ClearViolet60Stars";

    /// <summary>
    /// Backed by the saved record, so the quest stays done across sessions once the flag is saved.
    /// </summary>
    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearViolet60Stars;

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
        // The goal is the package's own total: with 60 total, earning the 60th star passes, and
        // extra stars beyond the total still pass.
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearViolet60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
