/*
 * Tracks expert package 12 through OnClearedExpertLevel. Each expert clear re-reads the package's
 * star counts, whichever level raised the event. When earned stars reach the total, State moves to
 * REWARDED and the ClearMonkey60Stars flag is set and saved, which makes IsAchieved true.
 */
using UnityEngine;
using PriveLio.Quest;

public class ClearMonkey60Stars : Quest
{
	/// <summary>
	/// Acts as the ExpertPackages index and as Index.
	/// </summary>
	private const int packageNum = 12;
	
	public ClearMonkey60Stars()
	{
	}
	
	public override int GroupIndex{
		get{ return 2;}
	}
	
	public override int Index{
		get{ return packageNum;}
	}
	
	public override string Title{
		get{ return "Perfect Monkey";}
	}
	
	public override string Description{
		get{ return "Clear 'Monkey' with 60 stars";}
	}
	
	public override string RewardItemName{
		get{ return "gamecoin" ;}
	}
	
	public override int RewardCount{
		get{ return 12;}
	}
	
	public override string ID {
		get {
			return "ClearMonkey60Stars";
		}
	}
	protected override bool IsAchieved {
		get {
			return DataContainer<Data.Root>.Data.userdata.record.ClearMonkey60Stars;
		}
	}
	
	public override void BeginTracking (){
		// A second call without EndTracking would attach the handler a second time.
		LevelClearPopupHandler.OnClearedExpertLevel += OnClearedLevel;
	}
	
	public override void EndTracking (){
		LevelClearPopupHandler.OnClearedExpertLevel -= OnClearedLevel;
	}
	
	private void OnAchieved() {
		State = STATE.ACHIEVED;
	}
	
	private void OnClearedLevel(int _packageNum, int _levelIndex)
	{
		// Example: 59 earned of 60 changes nothing, and 60 of 60 completes the quest.
		if (DataContainer<Data.Root>.Data.ExpertPackages[packageNum].TotalStarCount <= DataContainer<Data.Root>.Data.ExpertPackages[packageNum].EarnedStarCount)
		{
			State = STATE.ACHIEVED;
			
			State = STATE.REWARDED;
			DataContainer<Data.Root>.Data.userdata.record.ClearMonkey60Stars = true;
			DataContainer<Data.Root>.Data.userdata.SaveContext();
		}
	}
}
