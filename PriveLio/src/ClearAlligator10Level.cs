/*
 * Tracks a single quest: once BeginTracking is called, it listens for expert-level clear events.
 * When package 0, level index 9 is cleared with at least one stored star, it marks the quest
 * rewarded, sets a persistent flag and saves. IsAchieved reads that same flag, so the result
 * carries over between sessions.
 */
using System;
using PriveLio.Quest;
using LitJson;

public class ClearAlligator10Level : Quest
{
	const int packageNum = 0;
	/// <summary>
	/// Zero-based, so 9 is the tenth level of the package.
	/// </summary>
	const int levelIndex = 9;
	public override int GroupIndex{get{return 0;}}
	public override int Index {get {return 3;}}
	public override string Title {get {return "Ice block";}}
	public override string Description {get {return "Clear level 10 in 'Alligator'";}}
	public override string RewardItemName {get {return "gamecoin";}}
	public override int RewardCount {get {return 7;}}
	public override string ID {get{return ("ClearAlligator10Level");}}
	protected override bool IsAchieved
	{
		get
		{
			return DataContainer<Data.Root>.Data.userdata.record.ClearAlligator10Level;
		}
	}
	
	/// <summary>
	/// Must be paired with EndTracking: the static event keeps a reference to this quest for as
	/// long as the handler stays subscribed.
	/// </summary>
	public override void BeginTracking()
	{
		LevelClearPopupHandler.OnClearedExpertLevel += OnClearedLevel;
	}
	
	public override void EndTracking()
	{
		LevelClearPopupHandler.OnClearedExpertLevel -= OnClearedLevel;
	}
	
	void OnAchieved()
	{
		this.State = STATE.ACHIEVED;
	}
	
	void OnClearedLevel(int _packageNum, int _levelIndex)
	{
		// Stars are read from the fixed package and level, not from the event arguments; the
		// arguments only decide whether this clear counts.
		if (DataContainer<Data.Root>.Data.ExpertPackages[packageNum].levels[levelIndex].record.starCnt > 0)
		{
			if (packageNum.Equals(_packageNum))
			{
				if (levelIndex.Equals(_levelIndex))
				{
					this.State = STATE.ACHIEVED;
					this.State = STATE.REWARDED;
					DataContainer<Data.Root>.Data.userdata.record.ClearAlligator10Level = true;
					DataContainer<Data.Root>.Data.userdata.SaveContext();
				}
			}
		}
	}	
}
