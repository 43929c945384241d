/*
 * Tracks normal level clears. Once package 22 has all its stars earned, it marks the quest
 * REWARDED and saves the matching record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearWormwood60Stars : Quest
{
    const int packageNum = 22;

    public override int GroupIndex => 1;
    /// <summary>
    /// Index equals the package number, 22.
    /// </summary>
    public override int Index => packageNum;

    public override string Title => "Perfect Wormwood";
    public override string Description => "Clear 'Wormwood' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 15;

    public override string ID => "ClearWormwood60Stars";

    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearWormwood60Stars;

    public override void BeginTracking()
    {
        // Each BeginTracking adds one subscription to a static event, so a second call without
        // EndTracking would run the check twice per clear.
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
        // Ignores which level was cleared and always tests package 22.
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearWormwood60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
