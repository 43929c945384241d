/*
 * Quest completed when the player's total earned stars reach 350, checked each time the
 * level-clear popup reports collected stars. BeginTracking and EndTracking add and remove the
 * handler, and IsAchieved reads a flag kept in the saved user record.
 */
using UnityEngine;
/// <summary>
/// Collect 350 Stars
/// </summary>
public class Collect350Stars : PriveLio.Quest.Quest
{

    /// <summary>
    /// Compared with &gt;=, so exactly 350 stars completes the quest and 349 does not.
    /// </summary>
    const int needCount = 350;
    public override int GroupIndex
    {
        get
        {
            return 0;
        }
    }
    public override int Index
    {
        get
        {
            return 6;
        }
    }
    public override string Title
    {

        get { return "Middle class"; }
    }
    public override string Description
    {
        get
        {
            return "Collect 350 stars";
        }
    }
    public override string RewardItemName
    {

        get { return "gamecoin"; }
    }
    public override int RewardCount
    {
        get
        {
            return 7;
        }
    }
    public override string ID
    {

        get { return "Collect350Stars"; }
    }
    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.Collect350Stars;
        }
    }
    public override void BeginTracking()
    {
        LevelClearPopupHandler.OnCollectStars += OnCollectStars;
    }
    public override void EndTracking()
    {
        LevelClearPopupHandler.OnCollectStars -= OnCollectStars;
    }

    private void OnAchieved()
    {
        State = PriveLio.Quest.STATE.ACHIEVED;
    }

    private void OnCollectStars()
    {
        if (DataContainer<Data.Root>.Data.EarnedStarCount() >= needCount)
        {
            // State is set to ACHIEVED and then to REWARDED, so it ends at REWARDED.
            State = PriveLio.Quest.STATE.ACHIEVED;
            State = PriveLio.Quest.STATE.REWARDED;
            // The flag is stored before SaveContext so the saved record carries it for IsAchieved.
            DataContainer<Data.Root>.Data.userdata.record.Collect350Stars = true;
            DataContainer<Data.Root>.Data.userdata.SaveContext();
        }
    }
}
