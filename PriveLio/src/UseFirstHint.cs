/*
 * Quest for the first use of a hint, rewarded with 5 gamecoin. It listens to the play scene's hint
 * event between BeginTracking and EndTracking, and both IsAchieved and the handler read the
 * UseFirstHint flag in the saved user record.
 */
using UnityEngine;
/// <summary>
/// Use first Hint
/// </summary>
public class UseFirstHint : PriveLio.Quest.Quest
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
            return 10;
        }
    }
    public override string Title
    {

        get { return "Hint item"; }
    }
    public override string Description
    {
        get
        {
            return "Use 'Hint' as a first time";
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

        get { return "UseFirstHint"; }
    }
    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.UseFirstHint;
        }
    }
    public override void BeginTracking()
    {
        PlaySceneHandler.onUseHint += OnUseHint;

    }
    public override void EndTracking()
    {
        PlaySceneHandler.onUseHint -= OnUseHint;
    }

    private void OnAchieved()
    {
        State = PriveLio.Quest.STATE.ACHIEVED;
    }

    private void OnUseHint()
    {
        // Nothing here sets or saves the flag, so the handler acts only if the flag is already
        // true when onUseHint fires, and it then leaves State at REWARDED.
        if (DataContainer<Data.Root>.Data.userdata.record.UseFirstHint)
        {
            State = PriveLio.Quest.STATE.ACHIEVED;
            State = PriveLio.Quest.STATE.REWARDED;
        }
    }
}
