/*
 * Watches normal level clears and completes this quest once package 15 has all its stars earned.
 * It then saves a record flag so the quest stays done.
 */
using Data;
using PriveLio.Quest;

public class ClearPepper60Stars : Quest
{
    const int packageNum = 15;

    public override int GroupIndex => 1;
    public override int Index => packageNum;

    public override string Title => "Perfect Pepper";
    public override string Description => "Clear 'Pepper' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 12;

    public override string ID => "ClearPepper60Stars";

    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearPepper60Stars;

    public override void BeginTracking()
    {
        // The event is static, so BeginTracking and EndTracking must be paired; subscribing twice
        // would run the check twice per clear.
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
        // Ignores which level was cleared. With TotalStarCount 60, an EarnedStarCount of 59 fails
        // and 60 passes.
        if (DataContainer<Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearPepper60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
