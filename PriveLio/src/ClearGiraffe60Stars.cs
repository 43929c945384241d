/*
 * Completes a quest when expert package 6 holds all of its stars. BeginTracking subscribes to
 * OnClearedExpertLevel, and every time that event is raised the handler re-reads
 * ExpertPackages[6], whichever level was cleared. A full package sets State to REWARDED and sets a
 * record flag, which is then saved and later returned by IsAchieved.
 */
using UnityEngine;
using PriveLio.Quest;

public class ClearGiraffe60Stars : Quest
{
	/// <summary>
	/// ClearGarlic60Stars also uses 6, but in group 1; GroupIndex 2 keeps this quest apart from it.
	/// </summary>
	private const int packageNum = 6;

	public ClearGiraffe60Stars()
	{
	}

	public override int GroupIndex{
		get{ return 2;}
	}
	
	public override int Index{
		get{ return packageNum;}
	}

	public override string Title{
		get{ return "Perfect Giraffe";}
	}
	
	public override string Description{
		get{ return "Clear 'Giraffe' with 60 stars";}
	}
	
	public override string RewardItemName{
		get{ return "gamecoin" ;}
	}
	
	public override int RewardCount{
		get{ return 10;}
	}
	
	public override string ID {
		get {
			return "ClearGiraffe60Stars";
		}
	}
	protected override bool IsAchieved {
		get {
			return DataContainer<Data.Root>.Data.userdata.record.ClearGiraffe60Stars;
		}
	}
	
	public override void BeginTracking (){
		LevelClearPopupHandler.OnClearedExpertLevel += OnClearedLevel;
	}
	
	public override void EndTracking (){
		// Removes the handler so the static event no longer calls into this instance.
		LevelClearPopupHandler.OnClearedExpertLevel -= OnClearedLevel;
	}
	
	private void OnAchieved() {
		State = STATE.ACHIEVED;
	}
	
	private void OnClearedLevel(int _packageNum, int _levelIndex)
	{
		// The threshold is the package's own TotalStarCount, not a literal 60.
		if (DataContainer<Data.Root>.Data.ExpertPackages[packageNum].TotalStarCount <= DataContainer<Data.Root>.Data.ExpertPackages[packageNum].EarnedStarCount)
		{
			State = STATE.ACHIEVED;
			
			State = STATE.REWARDED;
			DataContainer<Data.Root>.Data.userdata.record.ClearGiraffe60Stars = true;
			DataContainer<Data.Root>.Data.userdata.SaveContext();
		}
	}
}
