/*
 * After each star collection event, reads the earned star count for the BIT package type. At 100
 * or more, it completes the quest and saves its record flag.
 */
using Data;
using PriveLio.Quest;
public class Collect100Stars : Quest
{
    /// <summary>
    /// The goal is inclusive: 100 stars passes and 99 does not.
    /// </summary>
    const int needCount = 100;

    public override int GroupIndex => 0;
    public override int Index => 5;

    public override string Title => "Beginner";
    public override string Description => "Collect 100 stars";
    public override string RewardItemName => "gamecoin";
    public override int RewardCount => 5;

    public override string ID => "Collect100Stars";

    protected override bool IsAchieved => DataContainer<Root>.Data.userdata.record.Collect100Stars;


    public override void BeginTracking()
    {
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

    /// <summary>
    /// Collect1000Stars uses the same event, so both handlers run on each collection event and one
    /// collection can complete both if the count passes both thresholds.
    /// </summary>
    void OnCollectStars()
    {
        if (DataContainer<Root>.Data.EarnedStarCount(Data.DATA_CONSTANT.PACKAGE_TYPE.BIT) >= needCount)
        {
            State = STATE.ACHIEVED;
            State = STATE.REWARDED;
            DataContainer<Root>.Data.userdata.record.Collect100Stars = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }
}
