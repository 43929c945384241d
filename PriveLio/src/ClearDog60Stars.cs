/*
 * Completes the "Perfect Dog" quest when expert package packageNum has earned at least its total
 * star count. BeginTracking attaches OnClearedLevel to
 * LevelClearPopupHandler.OnClearedExpertLevel, and EndTracking detaches it. On success, State is
 * set to ACHIEVED and then REWARDED, and the ClearDog60Stars record flag is set and saved.
 * IsAchieved reports that flag.
 */
using PriveLio.Quest;
using System;

/// <summary>
/// PK 변호 Package Num
/// LI 변호 Level Index
/// </summary>

public class ClearDog60Stars : Quest
{
    /// <summary>
    /// Index into Data.ExpertPackages; Index returns the same number.
    /// </summary>
    const int packageNum = 3; //PK_DogPackage

    
    public override int GroupIndex
    {
        get
        {
            return 2;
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
            return "Perfect Dog";
        }
    }

    public override string Description
    {
        get
        {
            return "Clear 'Dog' with 60 stars";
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
            return 7;
        }
    }

    public override string ID
    {
        get
        {
            return "ClearDog60Stars";
        }
    }

    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.ClearDog60Stars;
        }
    }

    public override void BeginTracking()
    {
        LevelClearPopupHandler.OnClearedExpertLevel += OnClearedLevel;
    }

    public override void EndTracking()
    {
        LevelClearPopupHandler.OnClearedExpertLevel -= OnClearedLevel;
    }

    private void OnAchieved()
    {
        State = STATE.ACHIEVED;
    }

    /// <summary>
    /// The package and level arguments are unused, so any expert clear triggers the package-wide
    /// comparison. Example: total 60 and earned 60 passes; earned 59 fails.
    /// </summary>
    private void OnClearedLevel(int _packageNum, int _levelIndex)
    {
        if (DataContainer<Data.Root>.Data.ExpertPackages[packageNum].TotalStarCount <= DataContainer<Data.Root>.Data.ExpertPackages[packageNum].EarnedStarCount)
        {
            State = STATE.ACHIEVED;

            State = STATE.REWARDED;

            // The flag is set ahead of SaveContext so the call sees it.
            DataContainer<Data.Root>.Data.userdata.record.ClearDog60Stars = true;

            DataContainer<Data.Root>.Data.userdata.SaveContext();
        }
    }
}
