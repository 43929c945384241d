/*
 * Quest for the first press of the rate button, rewarded with 5 gamecoin. It listens to the main
 * scene's rate event between BeginTracking and EndTracking, and both IsAchieved and the handler
 * read a flag in the saved user record.
 */
using UnityEngine;
/// <summary>
/// Rate about game
/// </summary>
public class RateGame : PriveLio.Quest.Quest
{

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
            return 15;
        }
    }
    public override string Title
    {

        get { return "Rate"; }
    }
    public override string Description
    {
        get
        {
            return "Click 'Rate button' as a first time";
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
            return 5;
        }
    }
    public override string ID
    {

        get { return "RateGame"; }
    }
    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.RateGame;
        }


    }
    public override void BeginTracking()
    {
        MainSceneHandler.onRate += OnRate;
    }
    public override void EndTracking()
    {
        MainSceneHandler.onRate -= OnRate;
    }

    private void OnAchieved()
    {
        State = PriveLio.Quest.STATE.ACHIEVED;
    }

    private void OnRate()
    {
        // Nothing here sets or saves the flag, so the handler acts only if the flag is already
        // true when onRate fires, and it then leaves State at REWARDED.
        if (DataContainer<Data.Root>.Data.userdata.record.RateGame)
        {
            State = PriveLio.Quest.STATE.ACHIEVED;
            State = PriveLio.Quest.STATE.REWARDED;
        }
    }
}
