/*
 * Listens for expert level clears. Once package 17 has every star earned, it moves the quest to
 * REWARDED and stores its record flag.
 */
using Data;
using PriveLio.Quest;

public class ClearRaccoon60Stars : Quest
{
    const int packageNum = 17;

    public override int GroupIndex => 2;
    public override int Index => packageNum;

    public override string Title => "Perfect Raccoon";
    public override string Description => "Clear 'Raccoon' with 60 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 15;

    public override string ID => "ClearRaccoon60Stars";

    /// <summary>
    /// True only after the handler below has set and saved the record flag.
    /// </summary>
    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.ClearRaccoon60Stars;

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
        // Checked on every expert clear regardless of the package or level passed in, so clears in
        // other packages re-test package 17 too.
        if (DataContainer<Root>.Data.ExpertPackages[packageNum].TotalStarCount <= DataContainer<Root>.Data.ExpertPackages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.ClearRaccoon60Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
