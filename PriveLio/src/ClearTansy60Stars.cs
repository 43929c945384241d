/*
 * Watches normal level clears and completes the quest for package 19 once its earned stars reach
 * its total, setting and saving a record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearTansy60Stars : Quest
{
    const int packageNum = 19;

    public override int GroupIndex => 1;
    public override int Index => packageNum;

    public override string Title => "Perfect Tansy";
    public override string Description => "Clear 'Tansy' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 12;

    public override string ID => "ClearTansy60Stars";

    /// <summary>
    /// Reads the saved flag, not the live star counts, so it only changes through the handler
    /// below.
    /// </summary>
    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearTansy60Stars;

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
        // Both arguments are unused, so the check always reads package 19. For example, 59 of 60
        // stars fails and 60 of 60 passes.
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearTansy60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
