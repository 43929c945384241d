/*
 * Completes the quest for package 23 when a normal level clear finds its earned stars at or above
 * its total, then persists the record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearXeranthemum60Stars : Quest
{
    const int packageNum = 23;

    public override int GroupIndex => 1;
    public override int Index => packageNum;

    public override string Title => "Perfect Xeranthemum";
    public override string Description => "Clear 'Xeranthemum' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 15;

    public override string ID => "ClearXeranthemum60Stars";

    /// <summary>
    /// Reads the persisted record flag rather than State.
    /// </summary>
    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearXeranthemum60Stars;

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
        // With 60 total, 59 earned leaves the quest open and the next clear re-tests; 60 earned
        // passes.
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearXeranthemum60Stars = true;
            // Saves after the flag is set so it survives a restart.
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
