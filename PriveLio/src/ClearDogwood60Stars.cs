/*
 * Completes the "Perfect Dogwood" quest once normal package packageNum in Data.packages has earned
 * at least its total star count. BeginTracking subscribes OnClearedLevel to
 * LevelClearPopupHandler.OnClearedLevel, and EndTracking unsubscribes it. On success, State moves
 * to ACHIEVED and then REWARDED, and the ClearDogwood60Stars record flag is set and saved.
 * IsAchieved returns that flag.
 */
using PriveLio.Quest;
using System;

/// <summary>
/// PK 변호 Package Num
/// LI 변호 Level Index
/// </summary>

public class ClearDogwood60Stars : Quest
{
    /// <summary>
    /// Index into Data.packages, also returned as Index.
    /// </summary>
    const int packageNum = 3; //PK_DogPackage

    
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
            return "Perfect Dogwood";
        }
    }

    public override string Description
    {
        get
        {
            return "Clear 'Dogwood' with 60 stars";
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
            return "ClearDogwood60Stars";
        }
    }

    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.ClearDogwood60Stars;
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
    /// The event arguments are ignored; each normal clear retests EarnedStarCount &gt;=
    /// TotalStarCount for this package. Example: total 60, earned 60 passes; earned 12 fails and
    /// leaves State unchanged.
    /// </summary>
    private void OnClearedLevel(int _packageNum, int _levelIndex)
    {
        if (DataContainer<Data.Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Data.Root>.Data.packages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;

            State = STATE.REWARDED;

            // The flag is set before SaveContext so the call sees it.
            DataContainer<Data.Root>.Data.userdata.record.ClearDogwood60Stars = true;

            DataContainer<Data.Root>.Data.userdata.SaveContext();
        }
    }
}
