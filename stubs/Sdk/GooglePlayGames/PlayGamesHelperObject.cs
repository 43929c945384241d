/*
 * Stand-in for the Google Play Games plugin's game-thread helper (GooglePlayGames.OurUtils), written
 * from GooglePlayGames/Native/CallbackUtils.cs and the room stand-in: actions from any thread are
 * queued and run in order on the next Engine.Frame (actions queued while running wait one more
 * frame).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
    public static class PlayGamesHelperObject
    {
        static readonly Queue<Action> queue = new Queue<Action>();

        static PlayGamesHelperObject()
        {
            Engine.Frame += RunQueued;
        }

        public static void RunOnGameThread(Action action)
        {
            lock (queue)
                queue.Enqueue(action);
        }

        static void RunQueued()
        {
            Action[] due;
            lock (queue)
            {
                due = queue.ToArray();
                queue.Clear();
            }
            foreach (Action action in due)
                action();
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>Only the namespace is imported (Match.cs, MatchGPGS101.cs); no member is used.</summary>
    public enum CommonStatusCodes
    {
        Success,
    }
}
