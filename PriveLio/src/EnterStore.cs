/*
 * Quest for the first press of the store button, rewarded with 5 gamecoin. It listens to the store
 * popup's enter event between BeginTracking and EndTracking, and both IsAchieved and the handler
 * read a flag in the saved user record.
 */
using UnityEngine;
/// <summary>
/// Enter the store
/// </summary>
public class EnterStore : PriveLio.Quest.Quest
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

        get { return "Store"; }
    }
    public override string Description
    {
        get
        {
            return "Click 'Store button' as a first time";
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

        get { return "EnterStore"; }
    }
    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.EnterStore;
        }


    }
    public override void BeginTracking()
    {
        StorePopupHandler.onEnterStore += OnEnterStore;
    }
    public override void EndTracking()
    {
        StorePopupHandler.onEnterStore -= OnEnterStore;
    }

    private void OnAchieved()
    {
        State = PriveLio.Quest.STATE.ACHIEVED;
    }

    private void OnEnterStore()
    {
        // Nothing here sets or saves the flag, so the handler acts only if the flag is already
        // true when onEnterStore fires, and it then leaves State at REWARDED.
        if (DataContainer<Data.Root>.Data.userdata.record.EnterStore)
        {
            State = PriveLio.Quest.STATE.ACHIEVED;
            State = PriveLio.Quest.STATE.REWARDED;
        }
    }
}
