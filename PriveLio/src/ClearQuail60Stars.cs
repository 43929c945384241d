/*
 * Tracks expert level clears for package 16, completing the quest and saving its record flag once
 * every star in that package is earned.
 */
using Data;
using PriveLio.Quest;

public class ClearQuail60Stars : Quest
{
    const int packageNum = 16;

    public override int GroupIndex => 2;
    public override int Index => packageNum;

    public override string Title => "Perfect Quail";
    public override string Description => "Clear 'Quail' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 15;

    public override string ID => "ClearQuail60Stars";

    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearQuail60Stars;

    public override void BeginTracking()
    {
        // Subscribes to a static event, and EndTracking removes the same handler, so the two calls
        // must stay balanced.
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
        // The threshold is the package's own TotalStarCount, not a fixed number: if the package
        // held 45 stars, 45 earned would pass.
        if (DataContainer<Root>.Data.ExpertPackages[packageNum].TotalStarCount <= DataContainer<Root>.Data.ExpertPackages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearQuail60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
