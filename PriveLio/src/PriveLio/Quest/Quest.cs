using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PriveLio.Diagnostics;

namespace PriveLio.Quest
{
    public enum STATE
    {
        NONE,
        TRACKING,
        ACHIEVED,
        REWARDED
    }

    /// <summary>
    /// One achievement. A subclass listens to game events between BeginTracking and EndTracking and
    /// reports progress by setting State. State only moves forward; each step is reported to
    /// QuestManager once, so setting the same state again does nothing.
    /// </summary>
    public abstract class Quest
    {
        internal STATE state = STATE.NONE;

        public abstract int GroupIndex { get; }
        public abstract int Index { get; }
        public abstract string Title { get; }
        public abstract string Description { get; }
        public abstract string RewardItemName { get; }
        public abstract int RewardCount { get; }
        public abstract string ID { get; }

        /// <summary>Read from the saved records: true once the quest was done in any session.</summary>
        protected abstract bool IsAchieved { get; }

        public abstract void BeginTracking();
        public abstract void EndTracking();

        public STATE State
        {
            get { return state; }
            protected set
            {
                if (value <= state)
                    return;
                STATE prev = state;
                state = value;
                QuestManager.OnStateChanged(this, prev);
            }
        }

        internal bool CheckAchieved()
        {
            return IsAchieved;
        }
    }

    /// <summary>
    /// Creates one instance of every Quest class of the game (Platform.Init calls Init on
    /// every boot). Quests already done are REWARDED at once; the rest track events. When a quest
    /// becomes ACHIEVED each OnAchievedQuest handler runs as a coroutine (the banner); when it becomes
    /// REWARDED its tracking ends and RewardCount of RewardItemName goes into the Wallet.
    /// </summary>
    public static class QuestManager
    {
        static List<Quest> quests = new List<Quest>();

        public static event Func<Quest, IEnumerator> OnAchievedQuest;

        /// <summary>Every quest, ordered by GroupIndex * 100 + Index.</summary>
        public static List<Quest> Quests { get { return quests; } }

        public static int RewardedCount { get { return quests.Count(q => q.State == STATE.REWARDED); } }

        internal static void Init()
        {
            quests = typeof(Quest).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && t.IsSubclassOf(typeof(Quest)))
                .Select(t => (Quest)Activator.CreateInstance(t))
                .OrderBy(q => q.GroupIndex * 100 + q.Index)
                .ThenBy(q => q.ID, StringComparer.Ordinal)
                .ToList();

            foreach (Quest quest in quests)
            {
                if (quest.CheckAchieved())
                {
                    quest.state = STATE.REWARDED;
                }
                else
                {
                    quest.state = STATE.TRACKING;
                    quest.BeginTracking();
                }
            }
            Debugger.Log("QuestManager.Init quests:" + quests.Count + " rewarded:" + RewardedCount);
        }

        internal static void OnStateChanged(Quest quest, STATE prev)
        {
            if (prev < STATE.ACHIEVED && quest.State >= STATE.ACHIEVED && OnAchievedQuest != null)
            {
                foreach (Func<Quest, IEnumerator> handler in OnAchievedQuest.GetInvocationList())
                    TaskManager.StartCoroutine(handler(quest));
            }

            if (quest.State == STATE.REWARDED)
            {
                quest.EndTracking();
                Wallet.Gain(quest.RewardItemName, quest.RewardCount, "quest:" + quest.ID);
                Wallet.Save();
            }
        }
    }
}
