using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

namespace PriveLio.Store
{
    /// <summary>
    /// The store catalogue. Product ids (StoreItem.iap in the store popup):
    /// "adfree" (removes ads, grants adfree x1) and the coin packs "gamecoin_300", "gamecoin_1000",
    /// "gamecoin_3000", "gamecoin_7000" (grant that many "gamecoin").
    /// </summary>
    public class UncleBill
    {
        readonly Dictionary<string, ShopItem> shopItems = new Dictionary<string, ShopItem>();

        public UncleBill()
        {
            Add("adfree", "adfree", 1);
            Add("gamecoin_300", "gamecoin", 300);
            Add("gamecoin_1000", "gamecoin", 1000);
            Add("gamecoin_3000", "gamecoin", 3000);
            Add("gamecoin_7000", "gamecoin", 7000);
        }

        void Add(string productId, string itemId, int count)
        {
            ShopItem item = new ShopItem { productId = productId };
            item.rewards.Add(new ShopItem.Package { itemId = itemId, count = count });
            shopItems.Add(productId, item);
        }

        /// <summary>A paying user: owns the remove-ads entitlement.</summary>
        public static bool IsRich
        {
            get { return Wallet.GetItemCount("adfree") > 0; }
        }

        /// <summary>Opens the app's store page (this app's when storeId is null).</summary>
        public static void OpenStore(string storeId, bool review)
        {
            Debugger.Log("UncleBill.OpenStore review:" + review);
            Application.OpenURL("market://details?id=" + (storeId ?? NativeInterface.GetBundleIdentifier()));
        }

        /// <summary>Null for an unknown product id.</summary>
        public ShopItem GetShopItemByID(string productId)
        {
            ShopItem item;
            return productId != null && shopItems.TryGetValue(productId, out item) ? item : null;
        }
    }
}

// StoreItem.cs and StorePopupHandler.cs import only PriveLio.
namespace PriveLio
{
    using PriveLio.Store;

    public class ShopItem
    {
        public class Package
        {
            public string itemId;
            public int count;
        }

        public string productId;
        public List<Package> rewards = new List<Package>();
    }

    /// <summary>
    /// Buys through the billing service (Billing.BillingService.Current) and grants the rewards into the
    /// Wallet only when the store reports the product paid, and has AppsFlyer validate that purchase's receipt
    /// (AppsFlyerTrackerCallbacks logs the result); then answers onDone.
    /// </summary>
    public static class StoreService
    {
        public static void ProcessBuyItem(ShopItem item, Action<bool> onDone)
        {
            Billing.BillingService.Current.Purchase(item.productId, (paid, orderId) =>
            {
                if (paid)
                {
                    Grant(item);
                    AppsFlyerTrackerCallbacks.PurchaseItem = item.productId;
                    AppsFlyerTrackerCallbacks.PurchaseID = orderId;
                    AppsFlyer.validateReceipt(item.productId, orderId);
                }
                Platform.SafeCallback(onDone, paid);
            });
        }

        /// <summary>
        /// Re-grants the owned products whose rewards the player no longer holds (the adfree entitlement).
        /// </summary>
        public static void ProcessRestoreAllPurchases(Action<bool> onDone)
        {
            Billing.BillingService.Current.RestorePurchases((ok, productIds) =>
            {
                if (ok)
                {
                    foreach (string productId in productIds)
                    {
                        ShopItem item = Context.UncleBill.GetShopItemByID(productId);
                        if (item != null && item.rewards.TrueForAll(p => Wallet.GetItemCount(p.itemId) == 0))
                            Grant(item);
                    }
                }
                Platform.SafeCallback(onDone, ok);
            });
        }

        static void Grant(ShopItem item)
        {
            foreach (ShopItem.Package package in item.rewards)
            {
                Wallet.Gain(package.itemId, package.count, item.productId);
                DWATTHelper.logItemBuy(package.itemId, package.count, Wallet.GetItemCount(package.itemId), item.productId);
            }
            Wallet.Save();
        }
    }
}
