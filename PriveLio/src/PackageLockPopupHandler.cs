/*
 * Popup offering to unlock a locked package for 100 coins. Init reads the package index from the
 * "package" entry of a dictionary parameter and shows that package's name, taken from the classic
 * or the expert list depending on the current game mode. Buying deducts the coins, opens the
 * package and its first level, saves each change and closes the popup. Without enough coins, the
 * store popup is opened instead.
 */
using System;
using System.Collections.Generic;
using PriveLio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PackageLockPopupHandler : MonoBehaviour, IPopupWnd
{
	public GameObject form;

	public tk2dTextMesh packName;

	public tk2dTextMesh packPrice;

	public static Action onUseCoin;

	/// <summary>
	/// This is an index into packages or ExpertPackages. Init sets it and OnClickBuy reuses it, so
	/// Init must run first.
	/// </summary>
	int packNum;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		Common.Instance.EnterPopupEffect(form, null);
		Init(param);
	}

	public void OnLeavePopup()
	{
	}

	public void Init(object param)
	{
		var paramDic = (Dictionary<string, object>)param;
		packNum = (int)paramDic["package"];
		
		if (Data.Root.Data.currentGameMode == Data.GameMode.CLASSIC)
		{
			packName.text = Data.Root.Data.packages[packNum].name;
		}
		else
		{
			packName.text = Data.Root.Data.ExpertPackages[packNum].name;
		}
		packPrice.text = string.Format("{0}", 100);
	}

	public void OnClickOK()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("PackageLockPopup", null);
		});
	}

	public void OnClickBuy()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);

		if (Wallet.GetItemCount("gamecoin") >= 100)
		{
			PriveLio.Wallet.Use("gamecoin", 100, null);
			PriveLio.Wallet.Save();
			Data.Root.Data.userdata.@record.usedCoinCount += 100;
			Data.Root.Data.userdata.SaveContext();
			if (onUseCoin != null)
			{
				// onUseCoin is static, so every subscriber hears each purchase made through any
				// instance.
				onUseCoin();
			}

			if (Data.Root.Data.currentGameMode == Data.GameMode.CLASSIC)
			{
				Data.Root.Data.packages[packNum].record.opened = true;
				Data.Root.Data.packages[packNum].SaveContext();
				// Level 0 is opened and saved along with the package record itself.
				Data.Root.Data.packages[packNum].levels[0].record.opened = true;
				Data.Root.Data.packages[packNum].levels[0].SaveContext();
			}
			else
			{
				Data.Root.Data.ExpertPackages[packNum].record.opened = true;
				Data.Root.Data.ExpertPackages[packNum].SaveContext();
				Data.Root.Data.ExpertPackages[packNum].levels[0].record.opened = true;
				Data.Root.Data.ExpertPackages[packNum].levels[0].SaveContext();
			}

			Common.Instance.LeavePopupEffect(form, () =>
			{
				Scene.ClosePopup("PackageLockPopup", null);
			});
			
			// Example event id: with a mode value of 1 and packNum 2, the id is 1*26+2+1 = 29.
			DWATTHelper.logEvent("Buy_Item", Data.Root.Data.currentGameMode * 26+packNum+1, "Package");
		}
		else
		{
			Scene.ShowPopup("StorePopup", null, null);
		}
	}

	void OnEscape()
	{
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("PackageLockPopup", null);
		});
	}

	public void OnClickClose()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("PackageLockPopup", null);
		});
	}
}
