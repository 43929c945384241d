/*
 * Runs the in-level screen of a puzzle game around a PuzzleCtrl: it sets up the level from a
 * parameter dictionary, mirrors spent turns, stars and coins on screen, and turns the controller's
 * clear, fail and turn-change callbacks into popups and scene changes. OnEnterScene must come
 * first because it calls Init, which wires those callbacks and resets the HUD. Retry, the hint
 * purchase and every replay path tear the puzzle down with Destroy and rebuild it through Init or
 * Scene.ChangeTo. Shared state lives in DataContainer<Data.Root>.Data (current mode, package and
 * level) and in the coin Wallet, whose change callback is added on entry and removed on leave or
 * clear.
 */
using System;
using System.Collections.Generic;
using PriveLio;
using DG.Tweening;
using UnityEngine;

public class PlaySceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
	public PuzzleCtrl puzzleCtrl;
	public tk2dTextMesh coincount;
	public tk2dTextMesh epiName;
	public tk2dTextMesh turnSpend;
	public tk2dTextMesh turnRemain;
	public tk2dTextMesh turn;
	public tk2dTextMesh slash;
	public GameObject retry;
	/// <summary>
	/// Star sprites, one per remaining star; a star counts as earned while its GameObject is
	/// active, which is what StarCount reads.
	/// </summary>
	public tk2dSprite[] stars;
	/// <summary>
	/// Kept so Init can kill a running tween before the level restarts.
	/// </summary>
	private Tween retryTween;
	/// <summary>
	/// Pulse tween on the hint button started by Retry; Init kills it so a restart does not leave
	/// the button mid-scale.
	/// </summary>
	private Tween hintTween;
	public tk2dTextMesh hintPrice;
	public GameObject hint;
	public tk2dSprite img_turn;
	public GameObject retryAd;
	/// <summary>
	/// Static hooks raised by OnClickHint: onUseCoin on every paid hint, onUseHint only on the
	/// first hint the user ever buys.
	/// </summary>
	public static Action onUseCoin;
	public static Action onUseHint;
	
	public void DoDataExchange()
	{
	}
	
	public void OnEnterScene(object param)
	{
		// Init runs before the wallet subscription, so the coin label is already set by SetCoin
		// when change notifications begin.
		this.Init(param);
		Wallet.itemChangedCallback += this.OnChangedItem;
		SingletonMonoBehaviour<Common>.Instance.currentBgm = "2_play bgm";
		SingletonMonoBehaviour<Common>.Instance.BGMSetting();
		// Classic and expert modes record the last played package and level separately; any other
		// mode (such as daily) marks the level opened and saves the level instead. The user data
		// is saved in every case.
		if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.CLASSIC)
		{
			DataContainer<Data.Root>.Data.userdata.record.lastPlayedPackage = DataContainer<Data.Root>.Data.currentPackage.index;
			DataContainer<Data.Root>.Data.userdata.record.lastPlayedLevel = DataContainer<Data.Root>.Data.currentLevel.num;
		}
		else if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.EXPERT)
		{
			DataContainer<Data.Root>.Data.userdata.record.lastPlayedExpertPackage = DataContainer<Data.Root>.Data.currentPackage.index;
			DataContainer<Data.Root>.Data.userdata.record.lastPlayedExpertLevel = DataContainer<Data.Root>.Data.currentLevel.num;
		}
		else
		{
			DataContainer<Data.Root>.Data.currentLevel.record.opened = true;
			DataContainer<Data.Root>.Data.currentLevel.SaveContext();
		}
		DataContainer<Data.Root>.Data.userdata.SaveContext();
	}
	
	public void OnLeaveScene()
	{
		// Pairs with the subscription in OnEnterScene so a left scene no longer receives coin
		// updates.
		Wallet.itemChangedCallback -= this.OnChangedItem;
	}
	
	public void Init(object param)
	{
		// The param must be a Dictionary<string, object> holding "level" (Data.Level),
		// "playhintBtn" and "playDropAnimation" (bools); a missing key or wrong type throws here
		// before anything is set up.
		Dictionary<string, object> dictionary = (Dictionary<string, object>)param;
		DataContainer<Data.Root>.Data.currentLevel = (Data.Level)dictionary["level"];
		bool playHintBtn = (bool)dictionary["playhintBtn"];
		bool playDropAnimation = (bool)dictionary["playDropAnimation"];
		this.SetCoin();
		if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.DAILY)
		{
			this.epiName.text = string.Format("DAY {0}", DataContainer<Data.Root>.Data.currentLevel.num);
			// The retry-ad object is hidden in both branches; only the title prefix differs, e.g.
			// level 5 shows "DAY 5" in daily mode and "LEVEL 5" otherwise.
			this.retryAd.SetActive(false);
		}
		else
		{
			this.epiName.text = string.Format("LEVEL {0}", DataContainer<Data.Root>.Data.currentLevel.num);
			this.retryAd.SetActive(false);
		}
		this.turnSpend.text = string.Format("{0}", 0);
		this.turnRemain.text = string.Format("{0}", DataContainer<Data.Root>.Data.currentLevel.moveCnt);
		// TURN_SPRITE_NAME is keyed by "spent/total", so for a level with moveCnt 12 the start
		// sprite is looked up as "0/12"; that key must exist for every moveCnt used.
		this.img_turn.spriteName = CommonData.TURN_SPRITE_NAME[string.Format("{0}/{1}", 0, DataContainer<Data.Root>.Data.currentLevel.moveCnt)];
		Dictionary<string, object> puzzleParam = new Dictionary<string, object>();
		puzzleParam.Add("playhintBtn", playHintBtn);
		puzzleParam.Add("playDropAnimation", playDropAnimation);
		this.puzzleCtrl.Init(puzzleParam);
		// When the hint button is not to be played, hintCnt is forced to -1 after puzzleCtrl.Init
		// so it overrides whatever the controller set.
		if (!playHintBtn)
		{
			this.puzzleCtrl.hintCnt = -1;
		}
		// The controller reports turn counts, clears and failures back through these delegates;
		// they are reassigned on each Init because the puzzle is rebuilt.
		this.puzzleCtrl.OnChangeTurnCnt = this.SetTurn;
		this.puzzleCtrl.OnClear = this.LevelClear;
		this.puzzleCtrl.OnFail = this.LevelFail;
		if (this.retryTween != null)
		{
			this.retryTween.Kill(false);
		}
		if (this.hintTween != null)
		{
			this.hintTween.Kill(false);
		}
		for (int i = 0; i < this.stars.Length; i++)
		{
			this.stars[i].gameObject.SetActive(true);
			// A zero-duration fade snaps each star back to full opacity, undoing the fade SetTurn
			// applied during a previous attempt.
			this.stars[i].DOFade(1f, 0f);
		}
		// The shown hint price matches the 20 coins that OnClickHint checks and deducts.
		this.hintPrice.text = string.Format("{0}", 20);
				if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.DAILY)
		{
			// Daily stages are identified as "D", the month from GetDailyMonth for the package,
			// "_" and the level number; other modes build a number from the mode, the one-based
			// package index and the level.
			DWATTHelper.startStageEvent("D" + Common.GetDailyMonth(DataContainer<Data.Root>.Data.currentPackage.index).Month + "_" + DataContainer<Data.Root>.Data.currentLevel.num);
		}
		else
		{
			DWATTHelper.startStageEvent((DataContainer<Data.Root>.Data.currentGameMode * 26 + (DataContainer<Data.Root>.Data.currentPackage.index + 1))+"_" + DataContainer<Data.Root>.Data.currentLevel.num);
		}
	}
	
	private void Update()
	{
		// Pressing S marks levels in every package up to the current one as opened, cleared with 3
		// stars and saved. In classic mode the inner break stops at the current level, so only
		// levels before it are changed; expert and daily modes include every level of those
		// packages.
		if (Input.GetKeyDown(KeyCode.S))
		{
			if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.CLASSIC)
			{
				for (int i = 0; i <= DataContainer<Data.Root>.Data.currentPackage.index; i++)
				{
					for (int j = 0; j < DataContainer<Data.Root>.Data.packages[i].levels.Length; j++)
					{
						if (i == DataContainer<Data.Root>.Data.currentPackage.index && j == DataContainer<Data.Root>.Data.currentLevel.num - 1)
						{
							break;
						}
						DataContainer<Data.Root>.Data.packages[i].levels[j].record.opened = true;
						DataContainer<Data.Root>.Data.packages[i].levels[j].record.isClear = true;
						DataContainer<Data.Root>.Data.packages[i].levels[j].record.starCnt = 3;
						DataContainer<Data.Root>.Data.packages[i].levels[j].SaveContext();
					}
				}
			}
			else if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.EXPERT)
			{
				for (int k = 0; k <= DataContainer<Data.Root>.Data.currentPackage.index; k++)
				{
					for (int l = 0; l < DataContainer<Data.Root>.Data.ExpertPackages[k].levels.Length; l++)
					{
						DataContainer<Data.Root>.Data.ExpertPackages[k].levels[l].record.opened = true;
						DataContainer<Data.Root>.Data.ExpertPackages[k].levels[l].record.isClear = true;
						DataContainer<Data.Root>.Data.ExpertPackages[k].levels[l].record.starCnt = 3;
						DataContainer<Data.Root>.Data.ExpertPackages[k].levels[l].SaveContext();
					}
				}
			}
			else if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.DAILY)
			{
				for (int m = 0; m <= DataContainer<Data.Root>.Data.currentPackage.index; m++)
				{
					for (int n = 0; n < DataContainer<Data.Root>.Data.dailyPackages[m].levels.Length; n++)
					{
						DataContainer<Data.Root>.Data.dailyPackages[m].levels[n].record.opened = true;
						DataContainer<Data.Root>.Data.dailyPackages[m].levels[n].record.isClear = true;
						DataContainer<Data.Root>.Data.dailyPackages[m].levels[n].record.starCnt = 3;
						DataContainer<Data.Root>.Data.dailyPackages[m].levels[n].SaveContext();
					}
				}
			}
		}
		// Pressing H rebuilds the puzzle without hint or drop animation and sets hintCnt to the
		// last hint index, so PlayHintBtn plays from the final hint of the level.
		if (Input.GetKeyDown(KeyCode.H))
		{
			this.puzzleCtrl.Destroy();
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("playhintBtn", false);
			dictionary.Add("playDropAnimation", false);
			this.puzzleCtrl.Init(dictionary);
			this.puzzleCtrl.hintCnt = DataContainer<Data.Root>.Data.currentLevel.hint.Length - 1;
			this.puzzleCtrl.PlayHintBtn();
		}
	}

	/// <summary>
	/// Receives the turns spent so far. For moveCnt 10 and 3 stars, i = 11 gives count 1 and fades
	/// stars[2], i = 12 fades stars[1], i = 13 fades stars[0].
	/// </summary>
	public void SetTurn(int i)
	{
		if (i > DataContainer<Data.Root>.Data.currentLevel.moveCnt)
		{
			int count = i - DataContainer<Data.Root>.Data.currentLevel.moveCnt;
			// count is a local copied into the closure, so the completion callback hides the same
			// star that was faded even if SetTurn runs again before the 0.2 s fade ends.
			this.stars[this.stars.Length - count].DOFade(0f, 0.2f).OnComplete(delegate
			{
				this.stars[this.stars.Length - count].gameObject.SetActive(false);
			});
		}
		this.turnSpend.text = string.Format("{0}", i);
		// Only counts below moveCnt + 2 have a "spent/total" sprite; with moveCnt 10, i = 11 uses
		// "11/10" and i = 12 onward uses "out".
		if (i < DataContainer<Data.Root>.Data.currentLevel.moveCnt + 2)
		{
			this.img_turn.spriteName = CommonData.TURN_SPRITE_NAME[string.Format("{0}/{1}", i, DataContainer<Data.Root>.Data.currentLevel.moveCnt)];
		}
		else
		{
			this.img_turn.spriteName = CommonData.TURN_SPRITE_NAME["out"];
		}
	}

	public void OnClickPlus()
	{
		// Like the other buttons, the store only opens while the puzzle is idle, so taps during
		// moves or animations are ignored.
		if (this.puzzleCtrl.state == GameState.IDLE)
		{
			BMSoundHelper.Play("4_btn click", false, 1f);
			Scene.QueuePopup("StorePopup", null, null);
		}
	}

	public void OnClickPause()
	{
		if (this.puzzleCtrl.state == GameState.IDLE)
		{
			BMSoundHelper.Play("4_btn click", false, 1f);
			// Only the STAGE result leaves the level; it ends the stage event as not cleared and
			// returns to the daily or level list by mode. Any other result just closes the popup.
			Scene.QueuePopup("PausePopup", null, delegate(object result)
			{
				PausePopupHandler.PAUSE_RESULT pauseResult = (PausePopupHandler.PAUSE_RESULT)result;
				if (pauseResult == PausePopupHandler.PAUSE_RESULT.STAGE)
				{
				    DWATTHelper.endStageEvent(false, -1);
					if(DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.DAILY){
						Scene.ChangeTo("DailyScene", null);
					}else{
						Scene.ChangeTo("LevelScene", null);
					}
				}
			});
		}
	}

	public void OnClickHint()
	{
		if (this.puzzleCtrl.state == GameState.IDLE)
		{
			BMSoundHelper.Play("4_btn click", false, 1f);
			// A hint costs 20 coins: the coins are deducted and saved, the lifetime usedCoinCount
			// grows by 20, and onUseCoin fires. Without enough coins the store opens instead.
			if (Wallet.GetItemCount("gamecoin") >= 20)
			{
				Wallet.Use("gamecoin", 20, null);
				Wallet.Save();
				DataContainer<Data.Root>.Data.userdata.record.usedCoinCount += 20;
				DataContainer<Data.Root>.Data.userdata.SaveContext();
				if (PlaySceneHandler.onUseCoin != null)
				{
					PlaySceneHandler.onUseCoin();
				}
				// The first-hint flag is set and saved once, so onUseHint fires only the first
				// time a hint is ever bought.
				if (!DataContainer<Data.Root>.Data.userdata.record.UseFirstHint)
				{
					DataContainer<Data.Root>.Data.userdata.record.UseFirstHint = true;
					DataContainer<Data.Root>.Data.userdata.SaveContext();
					if (PlaySceneHandler.onUseHint != null)
					{
						PlaySceneHandler.onUseHint();
					}
				}
				// The board is rebuilt from scratch without hint or drop animation, then hintCnt
				// is advanced so PlayHintBtn shows the next hint; the logged count is the value
				// after the increment.
				this.puzzleCtrl.Destroy();
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("playhintBtn", false);
				dictionary.Add("playDropAnimation", false);
				this.puzzleCtrl.Init(dictionary);
				this.puzzleCtrl.hintCnt++;
				if(DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.DAILY){
					DWATTHelper.logEvent("Use_Item","D" + Common.GetDailyMonth(DataContainer<Data.Root>.Data.currentPackage.index).Month + "_" + DataContainer<Data.Root>.Data.currentLevel.num,"Hint", this.puzzleCtrl.hintCnt);
				}else{
					DWATTHelper.logEvent("Use_Item",(DataContainer<Data.Root>.Data.currentGameMode * 26 + (DataContainer<Data.Root>.Data.currentPackage.index + 1))+"_" + DataContainer<Data.Root>.Data.currentLevel.num ,"Hint", this.puzzleCtrl.hintCnt);
				}
				this.puzzleCtrl.PlayHintBtn();
			}
			else
			{
				Scene.QueuePopup("StorePopup", null, null);
			}
		}
	}

	public void OnClickRetry()
	{
		if (this.puzzleCtrl.state == GameState.IDLE)
		{
			BMSoundHelper.Play("4_btn click", false, 1f);
			this.Retry(false);
		}
	}

	/// <summary>
	/// Ends the current stage event as not cleared, then reruns Init with the same level and the
	/// hint button enabled, which starts a new stage event and resets stars and turns.
	/// </summary>
	public void Retry(bool playDropAnimation = false)
	{
			DWATTHelper.endStageEvent(false, -1);
		this.puzzleCtrl.Destroy();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("level", DataContainer<Data.Root>.Data.currentLevel);
		dictionary.Add("playhintBtn", true);
		dictionary.Add("playDropAnimation",playDropAnimation);
		this.Init(dictionary);
		// The scale is snapped to 1 first so the pulse always starts from normal size; 6 yoyo
		// loops of 0.2 s give three grow-and-shrink cycles over 1.2 s that end back at scale 1.
		this.hint.gameObject.transform.DOScale(1f, 0f);
		this.hintTween = this.hint.transform.DOScale(1.2f, 0.2f).SetLoops(6, LoopType.Yoyo);
	}

	public void LevelClear()
	{
		// Coin updates stop while the clear popups are shown; only the daily-reward OK path and
		// the plain path below add the callback back, and the daily and package-clear paths do
		// not.
		Wallet.itemChangedCallback -= this.OnChangedItem;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("starCount", this.StarCount());
				// StarCount counts active star objects, so a star whose 0.2 s fade has not
				// finished yet still counts.
				DWATTHelper.endStageEvent(true, this.StarCount());
		if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.DAILY)
		{
			Scene.QueuePopup("DailyClearPopup", param, delegate(object result)
			{
				DailyClearPopupHandler.DAILY_CLEAR_RESULT dailyClearResult = (DailyClearPopupHandler.DAILY_CLEAR_RESULT)result;
				// LIST returns to the daily list. Any other choice replays the level, behind a
				// rewarded video when one can be shown; interstitials are skipped for 30 s after
				// the video, and a failed video leaves the player on this screen.
				if (dailyClearResult == DailyClearPopupHandler.DAILY_CLEAR_RESULT.LIST)
				{
					this.Destroy();
					Scene.ChangeTo("DailyScene", null);
				}
				else if (Context.AdManager.IsPossibleToShowVideo())
				{
					Context.AdManager.ShowVideo("videoReward", delegate(bool success)
					{
						Context.AdManager.SkipInterstitial(30f);
						if (success)
						{
							this.Destroy();
							Dictionary<string, object> dictionary = new Dictionary<string, object>();
							dictionary.Add("level", DataContainer<Data.Root>.Data.currentLevel);
							dictionary.Add("playhintBtn", false);
							dictionary.Add("playDropAnimation", true);
							Scene.ChangeTo("PlayScene", dictionary);
						}
					}, 0);
				}
				else
				{
					this.Destroy();
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary.Add("level", DataContainer<Data.Root>.Data.currentLevel);
					dictionary.Add("playhintBtn", false);
					dictionary.Add("playDropAnimation", true);
					Scene.ChangeTo("PlayScene", dictionary);
				}
			});
		}
		else
		{
			Scene.QueuePopup("LevelClearPopup", param, delegate(object result)
			{
				LevelClearPopupHandler.LEVEL_CLEAR_RESULT levelClearResult = (LevelClearPopupHandler.LEVEL_CLEAR_RESULT)result;
				// Level numbers are one-based, so num equal to levels.Length means the last level
				// of the package; the package-clear popup is shown only while the package is not
				// yet recorded as cleared.
				if (DataContainer<Data.Root>.Data.currentLevel.num == DataContainer<Data.Root>.Data.currentPackage.levels.Length && !DataContainer<Data.Root>.Data.currentPackage.record.isClear)
				{
					Scene.QueuePopup("PackageClearPopup", param, delegate(object res)
					{
						PackageClearPopupHandler.PACKAGE_CLEAR_RESULT packageClearResult = (PackageClearPopupHandler.PACKAGE_CLEAR_RESULT)res;
						if (packageClearResult == PackageClearPopupHandler.PACKAGE_CLEAR_RESULT.OK)
						{
							// Only an OK answer acts: LIST or NEXT go to the package list since
							// there is no next level, and anything else replays the level. The
							// coin label is refreshed whatever the answer.
							if (levelClearResult == LevelClearPopupHandler.LEVEL_CLEAR_RESULT.LIST || levelClearResult == LevelClearPopupHandler.LEVEL_CLEAR_RESULT.NEXT)
							{
								this.Destroy();
								Scene.ChangeTo("PackageScene", null);
							}
							else
							{
								this.Destroy();
								Dictionary<string, object> dictionary = new Dictionary<string, object>();
								dictionary.Add("level", DataContainer<Data.Root>.Data.currentLevel);
								dictionary.Add("playhintBtn", false);
								dictionary.Add("playDropAnimation", true);
								Scene.ChangeTo("PlayScene", dictionary);
							}
						}
						this.SetCoin();
					});
				}
				else if (DataContainer<Data.Root>.Data.userdata.record.isFirstPlayTime && DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.CLASSIC && DataContainer<Data.Root>.Data.currentPackage.index == 0 && DataContainer<Data.Root>.Data.currentLevel.num == 4)
				{
					Scene.QueuePopup("DailyRewardPopup", null, delegate(object res)
					{
						DailyRewardPopupHandler.DAILY_RESULT dailyResult = (DailyRewardPopupHandler.DAILY_RESULT)res;
						if (dailyResult == DailyRewardPopupHandler.DAILY_RESULT.OK)
						{
							Wallet.itemChangedCallback += this.OnChangedItem;
							if (levelClearResult == LevelClearPopupHandler.LEVEL_CLEAR_RESULT.LIST)
							{
								this.Destroy();
								Scene.ChangeTo("LevelScene", null);
							}
							else if (levelClearResult == LevelClearPopupHandler.LEVEL_CLEAR_RESULT.RETRY)
							{
								this.Destroy();
								Dictionary<string, object> dictionary = new Dictionary<string, object>();
								dictionary.Add("level", DataContainer<Data.Root>.Data.currentLevel);
								dictionary.Add("playhintBtn", false);
								dictionary.Add("playDropAnimation", true);
								Scene.ChangeTo("PlayScene", dictionary);
							}
							else if (levelClearResult == LevelClearPopupHandler.LEVEL_CLEAR_RESULT.NEXT)
							{
								this.Destroy();
								if (DataContainer<Data.Root>.Data.currentLevel.num == DataContainer<Data.Root>.Data.currentPackage.levels.Length)
								{
									Scene.ChangeTo("PackageScene", null);
								}
								else
								{
									Dictionary<string, object> dictionary = new Dictionary<string, object>();
									// Because num is one-based, levels[num] is the following
									// level; e.g. after level 3 this takes levels[3], the fourth
									// level.
									Data.Level nextLevel = DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num];
									dictionary.Add("level", nextLevel);
									dictionary.Add("playhintBtn", false);
									// This path opens the next level without the drop animation,
									// while the matching path below plays it.
									dictionary.Add("playDropAnimation", false);
									Scene.ChangeTo("PlayScene", dictionary);
								}
							}
							this.SetCoin();
						}
					});
				}
				else
				{
					Wallet.itemChangedCallback += this.OnChangedItem;
					if (levelClearResult == LevelClearPopupHandler.LEVEL_CLEAR_RESULT.LIST)
					{
						this.Destroy();
						Scene.ChangeTo("LevelScene", null);
					}
					else if (levelClearResult == LevelClearPopupHandler.LEVEL_CLEAR_RESULT.RETRY)
					{
						this.Destroy();
						Dictionary<string, object> dictionary = new Dictionary<string, object>();
						dictionary.Add("level", DataContainer<Data.Root>.Data.currentLevel);
						dictionary.Add("playhintBtn", false);
						dictionary.Add("playDropAnimation", true);
						Scene.ChangeTo("PlayScene", dictionary);
					}
					else if (levelClearResult == LevelClearPopupHandler.LEVEL_CLEAR_RESULT.NEXT)
					{
						this.Destroy();
						if (DataContainer<Data.Root>.Data.currentLevel.num == DataContainer<Data.Root>.Data.currentPackage.levels.Length)
						{
							Scene.ChangeTo("PackageScene", null);
						}
						else
						{
							Dictionary<string, object> dictionary = new Dictionary<string, object>();
							Data.Level nextLevel = DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num];
							dictionary.Add("level", nextLevel);
							dictionary.Add("playhintBtn", false);
							dictionary.Add("playDropAnimation", true);
							Scene.ChangeTo("PlayScene", dictionary);
						}
					}
					this.SetCoin();
				}
			});
		}
	}

	public void LevelFail()
	{
		BMSoundHelper.Play("10_out of turns", false, 1f);
		Scene.QueuePopup("FailPopup", null, delegate(object result)
		{
			FailPopupHandler.FAIL_RESULT failResult = (FailPopupHandler.FAIL_RESULT)result;
			// LIST ends the stage event as not cleared and goes back to the list for the mode.
			// RETRY restarts with the drop animation; in daily mode it first shows a rewarded
			// video when one is available and restarts only if the video succeeds.
			if (failResult == FailPopupHandler.FAIL_RESULT.LIST)
			{
				DWATTHelper.endStageEvent(false, -1);
				if(DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.DAILY){
					Scene.ChangeTo("DailyScene", null);
				}else{
					Scene.ChangeTo("LevelScene", null);
				}
			}
			else if (failResult == FailPopupHandler.FAIL_RESULT.RETRY)
			{
				if (DataContainer<Data.Root>.Data.currentGameMode == Data.GameMode.DAILY)
				{
					if (Context.AdManager.IsPossibleToShowVideo())
					{
						Context.AdManager.ShowVideo("videoReward", delegate(bool success)
						{
							Context.AdManager.SkipInterstitial(30f);
							if (success)
							{
								this.Retry(true);
							}
						}, 0);
					}
					else
					{
						this.Retry(true);
					}
				}
				else
				{
					this.Retry(true);
				}
			}
		});
	}
	
	public void MoveOver()
	{
		this.TextBeGreen();
	}

	public void TextBeRed()
	{
		// Turns the turn counter and its labels red and shows the "out" sprite.
		Color color = new Color(1f, 0f, 0f);
		this.turnSpend.color = color;
		this.turnRemain.color = color;
		this.turn.color = color;
		this.slash.color = color;
		this.img_turn.spriteName = CommonData.TURN_SPRITE_NAME["out"];
	}

	public void TextBeOrigin()
	{
		Color color = new Color(1f, 1f, 1f);
		this.turnSpend.color = color;
		this.turnRemain.color = color;
		this.turn.color = color;
		this.slash.color = color;
		// Restores white text and the starting "0/moveCnt" sprite, the same one Init shows.
		this.img_turn.spriteName = CommonData.TURN_SPRITE_NAME[string.Format("{0}/{1}", 0, DataContainer<Data.Root>.Data.currentLevel.moveCnt)];
	}

	public void TextBeGreen()
	{
		// Green is RGB 169, 219, 83 scaled to Unity's 0–1 color range; unlike the other two, the
		// sprite is left as it is.
		float r = 169f / 255f;
		float g = 219f / 255f;
		float b = 83f / 255f;
		Color color = new Color(r, g, b);
		this.turnSpend.color = color;
		this.turnRemain.color = color;
		this.turn.color = color;
		this.slash.color = color;
	}

	/// <summary>
	/// The result is the number of star objects still active, from 0 up to stars.Length.
	/// </summary>
	public int StarCount()
	{
		int count = 0;
		for (int i = 0; i < this.stars.Length; i++)
		{
			if (this.stars[i].gameObject.active)
			{
				count++;
			}
		}
		return count;
	}

	private void OnChangedItem(InventoryItem item, int count)
	{
		this.SetCoin();
	}

	public void SetCoin()
	{
		int itemCount = Wallet.GetItemCount("gamecoin");
		// The "#,###" format turns 0 into an empty string, so zero is written out as "0"; 12345 is
		// shown as "12,345" with the current culture's group separator.
		this.coincount.text = ((itemCount != 0) ? string.Format("{0:#,###}", itemCount) : "0");
	}

	public void Destroy()
	{
		// Tears down only the puzzle board; the HUD stays until the next Init or scene change.
		this.puzzleCtrl.Destroy();
	}

	public void OnClickCoin()
	{
	}
	
	void OnEscape()
	{
		// Escape behaves like the pause button, with the same idle-state check.
		OnClickPause();
	}
}
