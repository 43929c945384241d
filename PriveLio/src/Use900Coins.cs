/*
 * Quest completed once the stored count of used coins reaches 900. BeginTracking subscribes one
 * handler to the coin-use events of the play scene and of the package, mode and daily lock popups,
 * and EndTracking removes all four. The handler and IsAchieved both compare the same stored count,
 * which nothing here updates.
 */
using UnityEngine;
/// <summary>
/// Use 900 coins
/// </summary>
public class Use900Coins : PriveLio.Quest.Quest
{
    /// <summary>
    /// Checked with &gt;=, so a count of 899 stays incomplete and 900 or more completes.
    /// </summary>
    const int needCount = 900;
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

        get { return "Diamond"; }
    }
    public override string Description
    {
        get
        {
            return "Use 900 coins";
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
            return 15;
        }
    }
    public override string ID
    {

        get { return "Use900Coins"; }
    }
    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.usedCoinCount >= needCount;
        }
    }
    public override void BeginTracking()
    {
        PlaySceneHandler.onUseCoin += OnUseCoin;
        PackageLockPopupHandler.onUseCoin += OnUseCoin;
        ModeLockPopupHandler.onUseCoin += OnUseCoin;
        DailyLockPopupHandler.onUseCoin += OnUseCoin;
    }
    public override void EndTracking()
    {
        PlaySceneHandler.onUseCoin -= OnUseCoin;
        PackageLockPopupHandler.onUseCoin -= OnUseCoin;
        ModeLockPopupHandler.onUseCoin -= OnUseCoin;
        DailyLockPopupHandler.onUseCoin -= OnUseCoin;
    }

    private void OnAchieved()
    {
        State = PriveLio.Quest.STATE.ACHIEVED;
    }

    private void OnUseCoin()
    {
        if (DataContainer<Data.Root>.Data.userdata.record.usedCoinCount >= needCount)
        {
            // ACHIEVED is set and then REWARDED, so the state ends at REWARDED; nothing is saved
            // here, so IsAchieved relies on the count alone.
            State = PriveLio.Quest.STATE.ACHIEVED;
            State = PriveLio.Quest.STATE.REWARDED;
        }
    }
}
