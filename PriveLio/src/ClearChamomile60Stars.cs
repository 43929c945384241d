/*
 * Completes the "Perfect Chamomile" quest when normal package packageNum in Data.packages has
 * earned at least its total star count. OnClearedLevel is attached to
 * LevelClearPopupHandler.OnClearedLevel by BeginTracking and removed by EndTracking. On success,
 * State goes to ACHIEVED and then REWARDED, and the ClearChamomile60Stars record flag is set and
 * saved. IsAchieved returns that flag.
 */
using PriveLio.Quest;
using System;

/// <summary>
/// PK 변호 Package Num
/// LI 변호 Level Index
/// </summary>

public class ClearChamomile60Stars : Quest
{
    /// <summary>
    /// Index into Data.packages; Index returns it too.
    /// </summary>
    const int packageNum = 2; //PK_CatPackage

    
    public override int GroupIndex
    {
        get
        {
            return 1;
        }
    }

    public override int Index
    {
        get
        {
            return packageNum;
        }
    }

    public override string Title
    {
        get
        {
            return "Perfect Chamomile";
        }
    }

    public override string Description
    {
        get
        {
            return "Clear 'Chamomile' with 60 stars";
        }
    }

    public override string RewardItemName
    {
        get
        {
            return "gamecoin";
        }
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
        get
        {
            return "ClearChamomile60Stars";
        }
    }

    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.ClearChamomile60Stars;
        }
    }

    public override void BeginTracking()
    {
        LevelClearPopupHandler.OnClearedLevel += OnClearedLevel;
    }

    public override void EndTracking()
    {
        LevelClearPopupHandler.OnClearedLevel -= OnClearedLevel;
    }

    private void OnAchieved()
    {
        State = STATE.ACHIEVED;
    }

    /// <summary>
    /// The event arguments are ignored, so any normal clear reruns the test EarnedStarCount &gt;=
    /// TotalStarCount. Example: total 60 with 60 earned passes; 30 earned fails.
    /// </summary>
    private void OnClearedLevel(int _packageNum, int _levelIndex)
    {
        if (DataContainer<Data.Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Data.Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;

            State = STATE.REWARDED;

            // The flag is set before SaveContext so that the call sees it.
            DataContainer<Data.Root>.Data.userdata.record.ClearChamomile60Stars = true;

            DataContainer<Data.Root>.Data.userdata.SaveContext();
        }
    }
}
