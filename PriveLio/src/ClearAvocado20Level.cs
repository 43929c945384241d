/*
 * Completes the "Starter" quest when level levelIndex of package packageNum is cleared with at
 * least one star. Clear events arrive only between BeginTracking and EndTracking, which add and
 * remove OnClearedLevel on LevelClearPopupHandler.OnClearedLevel. On success, State passes through
 * ACHIEVED to REWARDED, and the ClearAvocado20Level record flag is set and saved. IsAchieved
 * reports that saved flag.
 */
using PriveLio.Quest;
using System;

/// <summary>
/// PK 변호 Package Num
/// LI 변호 Level Index
/// </summary>

public class ClearAvocado20Level : Quest
{
    const int packageNum = 0; //PK_AvocadoPackage
    /// <summary>
    /// Zero-based position, so 19 is the twentieth level in the levels array.
    /// </summary>
    const int levelIndex = 19; //LI_AvocadoLevel_20
   
    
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
            return 4;
        }
    }

    public override string Title
    {
        get
        {
            return "Starter";
        }
    }

    public override string Description
    {
        get
        {
            return "Clear level 20 in 'Avocado'";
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
            return "ClearAvocado20Level";
        }
    }

    protected override bool IsAchieved
    {
        get
        {
            return DataContainer<Data.Root>.Data.userdata.record.ClearAvocado20Level;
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
    /// The star test always looks at the fixed levels[19] entry. The event's package and level
    /// arguments are then compared with the constants, so only a clear of that exact level
    /// proceeds. Example: (0, 19) with starCnt 3 passes; (1, 19) fails the package check.
    /// </summary>
    private void OnClearedLevel(int _packageNum, int _levelIndex)
    {
        if (DataContainer<Data.Root>.Data.packages[packageNum].levels[levelIndex].record.starCnt > 0)
        {
            if (packageNum.Equals(_packageNum))
            {
                if (levelIndex.Equals(_levelIndex))
                {
                    State = STATE.ACHIEVED;

                    State = STATE.REWARDED;

                    // The flag is set before SaveContext so the call sees it; IsAchieved returns
                    // this value.
                    DataContainer<Data.Root>.Data.userdata.record.ClearAvocado20Level = true;

                    DataContainer<Data.Root>.Data.userdata.SaveContext();
                }
            }
        }
    }
}
