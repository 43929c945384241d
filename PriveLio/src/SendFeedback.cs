/*
 * Quest for the first press of the help button, rewarded with 5 gamecoin. It listens to the main
 * scene's feedback event between BeginTracking and EndTracking, and both IsAchieved and the
 * handler read the isSendFeedback flag in the saved user record.
 */
using UnityEngine;
/// <summary>
/// Send feedback
/// </summary>
public class SendFeedback : PriveLio.Quest.Quest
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
            return 16;
        }
    }
    public override string Title
    {

        get { return "Help"; }
    }
    public override string Description
    {
        get
        {
            return "Click 'Help button' as a first time";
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

        get { return "SendFeedback"; }
    }
    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.isSendFeedback;
        }


    }
    public override void BeginTracking()
    {
        MainSceneHandler.onFeedback += OnFeedback;
    }
    public override void EndTracking()
    {
        MainSceneHandler.onFeedback -= OnFeedback;
    }

    private void OnAchieved()
    {
        State = PriveLio.Quest.STATE.ACHIEVED;
    }

    private void OnFeedback()
    {
        // Nothing here sets or saves the flag, so the handler acts only if the flag is already
        // true when onFeedback fires, and it then leaves State at REWARDED.
        if (DataContainer<Data.Root>.Data.userdata.record.isSendFeedback)
        {
            State = PriveLio.Quest.STATE.ACHIEVED;
            State = PriveLio.Quest.STATE.REWARDED;
        }
    }
}
