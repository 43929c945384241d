/*
 * Checks package 15 after every expert level clear. When its earned stars reach its total, it
 * marks the quest and persists the matching record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearPig60Stars : Quest
{
    const int packageNum = 15;
    public override int GroupIndex => 2;
    public override int Index => packageNum;

    public override string Title => "Perfect Pig";
    public override string Description => "Clear 'Pig' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 15;

    public override string ID => "ClearPig60Stars";

    /// <summary>
    /// Backed by the saved record rather than State, so it reads true in later sessions after the
    /// save below.
    /// </summary>
    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearPig60Stars;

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
        if (DataContainer<Root>.Data.ExpertPackages[packageNum].TotalStarCount <= DataContainer<Root>.Data.ExpertPackages[packageNum].EarnedStarCount)
        {
            // Both states are assigned in order within one call, so the quest finishes in
            // REWARDED.
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearPig60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
