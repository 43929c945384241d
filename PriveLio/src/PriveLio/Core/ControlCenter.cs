using System;
using UnityEngine;

namespace PriveLio
{
    /// <summary>
    /// Hands each server push (received by SeltaVex.Push) to OnMessageArrived, which Director sets.
    /// It only delivers: the receiver grants the item (RewardPopupHandler does Wallet.Gain).
    /// </summary>
    public static class ControlCenter
    {
        public class Msg
        {
            public string item;
            public int amount;
        }

        public static Action<Msg> OnMessageArrived;

        /// <summary>
        /// Called by Platform.Init on every boot; touching SeltaVex.Push starts it (its static
        /// constructor hooks the messaging service). The handler is added once.
        /// </summary>
        internal static void Init()
        {
            SeltaVex.Push.RemoveMessageHandler(OnPush);
            SeltaVex.Push.AddMessageHandler(OnPush);
        }

        static void OnPush(SeltaVex.Push.Msg msg)
        {
            Platform.SafeCallback(OnMessageArrived, new Msg { item = msg.item, amount = msg.amount });
        }
    }
}
