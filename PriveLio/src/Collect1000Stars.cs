/*
 * Completes a star-total quest. After each star collection event, it reads the earned star count
 * for the BIT package type. Once that reaches 1000, it marks the quest and saves its record flag.
 */
using Data;
using PriveLio.Quest;

public class Collect1000Stars : Quest
{
    /// <summary>
    /// The threshold is compared with &gt;=, so exactly 1000 stars passes and 999 does not.
    /// </summary>
    const int needCount = 1000;

    public override int GroupIndex => 0;
    public override int Index => 9;

    public override string Title => "Master";
    public override string Description => "Collect 1000 stars";

    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 15;

    public override string ID => "Collect1000Stars";

    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.Collect1000Stars;

    public override void BeginTracking()
    {
        // This is a static event, so pair it with EndTracking to keep the handler from being
        // attached twice.
        LevelClearPopupHandler.OnCollectStars += OnCollectStars;
    }

    public override void EndTracking()
    {
        LevelClearPopupHandler.OnCollectStars -= OnCollectStars;
    }

    void OnAchieved()
    {
        State = STATE.ACHIEVED;
    }

    void OnCollectStars()
    {
        if (DataContainer<Root>.Data.EarnedStarCount(Data.DATA_CONSTANT.PACKAGE_TYPE.BIT) >= needCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.Collect1000Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
