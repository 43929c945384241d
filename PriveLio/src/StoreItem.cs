/*
 * Store entry for the shop item whose ID is iap. SetForm caches the item's first reward count only
 * while count is still 0. The buy path locks the scene with "Loading" and unlocks it in the
 * purchase callback whether or not the purchase succeeded.
 */
using DG.Tweening;
using UnityEngine;
using PriveLio;

public class StoreItem : MonoBehaviour
{
	public string iap;

	string key = string.Empty;

	int count;

	public void SetForm()
	{
		key = "PURCHASED_" + iap;

		if (count == 0)
		{
			ShopItem shopitem = Context.UncleBill.GetShopItemByID(iap);
			ShopItem.Package package = shopitem.rewards[0];
			count = package.count;
		}

	}

	public void OnClickCoin()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		BuyCoin();
	}

	void BuyCoin()
	{

		ShopItem shopItem = Context.UncleBill.GetShopItemByID(iap);
		int coinCount = PriveLio.Wallet.GetItemCount(shopItem.rewards[0].itemId);
		int beforeCount = count;

		BMSoundHelper.Play("4_btn click", false, 1f);

		Scene.Lock("Loading");

		StoreService.ProcessBuyItem(shopItem, (success) =>
		{
			if (success)
			{
				SetForm();
				// A successful purchase refreshes the entry and logs the item ID.
				DWATTHelper.logEvent("Buy_Coin", iap, string.Empty);
			}
			Scene.Unlock();
		});
	}


}
