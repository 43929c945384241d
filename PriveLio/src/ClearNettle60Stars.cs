/*
 * Completes a quest once normal package 13 has all of its stars. BeginTracking hooks
 * OnClearedLevel, and each clear re-checks packages[13] regardless of which level was cleared. A
 * full package sets State to REWARDED and stores the ClearNettle60Stars flag before saving, and
 * IsAchieved returns that flag.
 */
using UnityEngine;
using PriveLio.Quest;

public class ClearNettle60Stars : Quest
{
	/// <summary>
	/// ClearNewt60Stars uses the same number for expert packages in group 2.
	/// </summary>
	private const int packageNum = 13;
	
	public ClearNettle60Stars()
	{
	}
	
	public override int GroupIndex{
		get{ return 1;}
	}
	
	public override int Index{
		get{ return packageNum;}
	}
	
	public override string Title{
		get{ return "Perfect Nettle";}
	}
	
	public override string Description{
		get{ return "Clear 'Nettle' with 60 stars";}
	}
	
	public override string RewardItemName{
		get{ return "gamecoin" ;}
	}
	
	public override int RewardCount{
		get{ return 10;}
	}
	
	public override string ID {
		get {
			return "ClearNettle60Stars";
		}
	}
	protected override bool IsAchieved {
		get {
			return DataContainer<Data.Root>.Data.userdata.record.ClearNettle60Stars;
		}
	}
	
	public override void BeginTracking (){
		LevelClearPopupHandler.OnClearedLevel += OnClearedLevel;
	}
	
	public override void EndTracking (){
		// Removes the handler so the static event stops calling this instance.
		LevelClearPopupHandler.OnClearedLevel -= OnClearedLevel;
	}
	
	private void OnAchieved() {
		State = STATE.ACHIEVED;
	}
	
	private void OnClearedLevel(int _packageNum, int _levelIndex)
	{
		// Compares against the stored total rather than a literal 60, so 60 of 60 passes.
		if (DataContainer<Data.Root>.Data.packages[packageNum].TotalStarCount <= DataContainer<Data.Root>.Data.packages[packageNum].EarnedStarCount)
		{
			State = STATE.ACHIEVED;
			
			State = STATE.REWARDED;
			DataContainer<Data.Root>.Data.userdata.record.ClearNettle60Stars = true;
			DataContainer<Data.Root>.Data.userdata.SaveContext();
		}
	}
}
