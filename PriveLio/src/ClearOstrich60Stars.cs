/*
 * Completes a quest for package 14. After each expert level clear it compares that package's
 * earned stars with its total. Once they meet, it sets the saved record flag and stores it.
 */
using Data;
using PriveLio.Quest;

public class ClearOstrich60Stars : Quest
{
    const int packageNum = 14;

    public override int GroupIndex => 2;
    public override int Index => packageNum;

    public override string Title => "Perfect Ostrich";
    public override string Description => "Clear 'Ostrich' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 12;

    public override string ID => "ClearOstrich60Stars";

    /// <summary>
    /// Reads the saved record, so once the handler below has saved the flag, the result holds
    /// across restarts.
    /// </summary>
    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearOstrich60Stars;

    public override void BeginTracking()
    {
        LevelClearPopupHandler.OnClearedExpertLevel += OnClearedLevel;
    }

    public override void EndTracking()
    {
        LevelClearPopupHandler.OnClearedExpertLevel -= OnClearedLevel;
    }

    void OnAchieved()
    {
        State = STATE.ACHIEVED;
    }

    void OnClearedLevel(int _packageNum, int _levelIndex)
    {
        // Runs for every expert clear whatever pack was cleared, since both arguments are unused.
        // With 60 total and 59 earned nothing happens; at 60 earned the branch runs.
        if (DataContainer<Root>.Data.ExpertPackages[packageNum].TotalStarCount <= DataContainer<Root>.Data.ExpertPackages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearOstrich60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
