/*
 * Store popup that shows the coin balance, a remove-ads button, coin purchase items and a
 * video-reward button. Entering subscribes OnChangedItem to the wallet so the balance redraws on
 * any item change, and leaving unsubscribes, so the two calls must stay paired. Video availability
 * is polled every frame until the button is shown. A watched video opens the reward popup as a
 * STORE_POPUP call.
 */
using System;
using System.Collections.Generic;
using PriveLio;
using UnityEngine;

public class StorePopupHandler : MonoBehaviour, IPopupWnd
{
	public GameObject removeads;

	public GameObject removeadsdisable;

	public StoreItem[] storeItems;

	public tk2dTextMesh coincount;

	int itemCount;

	public GameObject form;

	public tk2dUIScrollableArea scroll;

	public GameObject container;

	public GameObject coin;

	public tk2dTextMesh rewardText;
	public GameObject watchVideo;

	private bool showAdsBtn;

	public static Action onEnterStore;

	/// <summary>
	/// Refreshes both the remove-ads button pair and the balance on request.
	/// </summary>
	public void DoDataExchange()
	{
		SetForm();
		SetText();
	}

	public void OnEnterPopup(object param)
	{
		Wallet.itemChangedCallback += OnChangedItem;
		Common.Instance.EnterPopupEffect(form, null);
		Init();

		// EnterStore is set and saved only on the first visit.
		if (!Data.Root.Data.userdata.record.EnterStore)
		{
			Data.Root.Data.userdata.record.EnterStore = true;
			Data.Root.Data.userdata.SaveContext();
		}

		if (onEnterStore != null)
		{
			onEnterStore();
		}
	}

	public void OnLeavePopup()
	{
		Wallet.itemChangedCallback -= OnChangedItem;
	}

	void Init()
	{
		SetText();
		for (int i = 0, iMax = storeItems.Length; i < iMax; i++)
		{
			storeItems[i].SetForm();
		}
		// The scroll content goes back to local Y 0 on each open.
		container.transform.SetLocalY(0);

		showAdsBtn = false;
		SetWatchVideo(Context.AdManager.IsPossibleToShowVideo());
 	}

	void Update()
	{
		// Polling stops once showAdsBtn is true, and it resumes only after SetWatchVideo(false)
		// resets the flag.
		if (showAdsBtn == false) SetWatchVideo(Context.AdManager.IsPossibleToShowVideo());
	}

	void OnClickRemoveads()
	{
		// If "adfree" is already owned, the click does nothing, not even the click sound.
		if (PriveLio.Wallet.GetItemCount("adfree") > 0)
		{
			return;
		}

		BMSoundHelper.Play("4_btn click", false, 1f);

		ShopItem shopItem = Context.UncleBill.GetShopItemByID("adfree");
		int coinCount = PriveLio.Wallet.GetItemCount(shopItem.rewards[0].itemId);

		Scene.Lock("Loading");

		StoreService.ProcessBuyItem(shopItem, (succese) =>
		{
			Scene.Unlock();
			if (succese)
			{
				SetForm();
			}
		});
	}

	void OnClickWatchVideo()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		if (Context.AdManager.IsPossibleToShowVideo())
		{
			Context.AdManager.ShowVideo("videoReward", (success) =>
			{
				// SkipInterstitial(30f) runs after every video result, whether it succeeded or
				// not.
				Context.AdManager.SkipInterstitial(30f);
				if (success)
				{
					Dictionary<string, object> paramDic = new Dictionary<string, object>();
					paramDic.Add("callFrom", RewardPopupHandler.CALLED_FROM.STORE_POPUP);
					Scene.ShowPopup("RewardPopup", paramDic, null);
				}
				// Availability is rechecked so the button hides if no further video is ready.
				SetWatchVideo(Context.AdManager.IsPossibleToShowVideo());
			}, 0);
		}
	}

	void OnClickRestore()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);

		Scene.Lock("Loading");

		StoreService.ProcessRestoreAllPurchases((success) =>
		{
			if (success)
			{

			}
			Scene.Unlock();
		});
	}

	void OnChangedItem(InventoryItem item, int count)
	{
		SetText();
	}

	void SetText()
	{
		var coincount = PriveLio.Wallet.GetItemCount("gamecoin");
		this.coincount.text = coincount == 0 ? "0" : string.Format("{0:#,###}", coincount);
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("StorePopup", null);
		});
	}

	void OnClickCoin(tk2dUIItem item)
	{
		// Coin buttons route through their parent's StoreItem, so each coin button must be a
		// direct child of a StoreItem object.
		item.transform.parent.GetComponent<StoreItem>().OnClickCoin();
	}

	void SetForm()
	{
		if (PriveLio.Wallet.GetItemCount("adfree") > 0)
		{
			removeads.SetActive(false);
			removeadsdisable.SetActive(true);
		}
		else
		{
			removeads.SetActive(true);
			removeadsdisable.SetActive(false);
		}
	}

	void OnEscape()
	{
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("StorePopup", null);
		});
	}

	public void SetWatchVideo(bool b)
	{
		if (b)
		{
			watchVideo.SetActive(true);
			rewardText.text = string.Format("Watch a video\n Get {0} coins", CommonData.REWARD_COIN);
			showAdsBtn = true;
		}
		else
		{
			watchVideo.SetActive(false);
			rewardText.text = "Please wait\na moment";
			showAdsBtn = false;
		}
	}
}
