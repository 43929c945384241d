/*
 * Keeps an in-memory table of item counts that the first Get builds from PlayerPrefs. Gain and Use
 * both go through Change, which adjusts the count, stores it and fires itemChangedCallback before
 * the analytics log. Only the ids in itemIds exist: any other id reads as 0, and a change to it
 * only asserts and is not logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

namespace PriveLio
{
    public class InventoryItem
    {
        public string id;
        public int count;
    }

    /// <summary>
    /// The player's items: "gamecoin" (coins, 0 on a new install) and "adfree" (the remove-ads
    /// entitlement, 0 or 1). Every change is written to PlayerPrefs and then announced through
    /// itemChangedCallback; Save writes PlayerPrefs to disk, and so does every later PlayerPrefs.Save.
    /// </summary>
    public static class Wallet
    {
        static readonly string[] itemIds = { "gamecoin", "adfree" };

        static Dictionary<string, InventoryItem> items;

        public static event Action<InventoryItem, int> itemChangedCallback;

        static string Key(string id)
        {
            return "Wallet." + id;
        }

        /// <summary>
        /// Builds a fresh table on each call, so an id with no stored int starts at 0.
        /// </summary>
        static void Load()
        {
            items = new Dictionary<string, InventoryItem>();
            foreach (string id in itemIds)
                items[id] = new InventoryItem { id = id, count = PlayerPrefs.GetInt(Key(id), 0) };
        }

        public static InventoryItem Get(string id)
        {
            if (items == null)
                Load();

            InventoryItem item;
            // The id is checked for null first because Dictionary.TryGetValue throws on a null
            // key; null and unknown ids both give null.
            return id != null && items.TryGetValue(id, out item) ? item : null;
        }

        public static int GetItemCount(string id)
        {
            InventoryItem item = Get(id);
            return item == null ? 0 : item.count;
        }

        public static void Gain(string id, int count, string where = null)
        {
            InventoryItem item = Change(id, count);
            if (item != null)
                DWATTHelper.logItemEarn(id, count, item.count, where);
        }

        public static void Use(string id, int count, string where = null)
        {
            // The negated count goes to Change, so Use("gamecoin", 3) on 5 coins leaves 2; the
            // count is not clamped here, so using 7 of 5 stores -2.
            InventoryItem item = Change(id, -count);
            if (item != null)
                DWATTHelper.logItemUse(id, count, item.count, where);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        static InventoryItem Change(string id, int delta)
        {
            InventoryItem item = Get(id);
            if (item == null)
            {
                Debugger.Assert(false, "Wallet : unknown item " + id);
                return null;
            }

            item.count += delta;
            // The value is only staged in PlayerPrefs; it reaches disk on the next
            // PlayerPrefs.Save, such as Wallet.Save.
            PlayerPrefs.SetInt(Key(id), item.count);

            // The event is copied to a local, so the null check and the call see the same delegate
            // even if a handler is removed in between.
            Action<InventoryItem, int> callback = itemChangedCallback;
            if (callback != null)
                callback(item, item.count);
            return item;
        }
    }
}
