/*
 * Completes the quest for package 25 after a normal level clear leaves every star in it earned,
 * then sets and saves the record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearZinnia60Stars : Quest
{
    const int packageNum = 25;

    public override int GroupIndex => 1;
    public override int Index => packageNum;

    public override string Title => "Perfect Zinnia";
    public override string Description => "Clear 'Zinnia' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 18;

    public override string ID => "ClearZinnia60Stars";

    /// <summary>
    /// True once the handler has saved the flag; it does not look at star counts.
    /// </summary>
    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearZinnia60Stars;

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
        // Passes when earned reaches total, for example 60 of 60. Later clears pass again and
        // reassign the same values.
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearZinnia60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
