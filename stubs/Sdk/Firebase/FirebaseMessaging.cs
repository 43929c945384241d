/*
 * Stand-in for Firebase Cloud Messaging (Firebase.Messaging), written from Director.cs and
 * SeltaVex/*. There is no push server: the host delivers a push with FirebaseMessaging.Deliver(data),
 * which raises MessageReceived synchronously on the calling thread, as a data message from the
 * server would (e.g. title, desc, item "gamecoin", amount "30"). Topic subscriptions are only
 * printed; no token is ever issued, so TokenReceived is not raised.
 */
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        /// <summary>The data payload; null for a message that carries none.</summary>
        public IDictionary<string, string> Data { get; internal set; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage msg)
        {
            Message = msg;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static void Subscribe(string topic)
        {
            Console.WriteLine("[FirebaseMessaging] Subscribe " + topic);
        }

        public static void Unsubscribe(string topic)
        {
            Console.WriteLine("[FirebaseMessaging] Unsubscribe " + topic);
        }

        /// <summary>Host hook: delivers a data message to the app as the push server would.</summary>
        public static void Deliver(IDictionary<string, string> data)
        {
            var message = new FirebaseMessage { Data = data == null ? null : new Dictionary<string, string>(data) };
            var handler = MessageReceived;
            if (handler != null)
                handler(null, new MessageReceivedEventArgs(message));
        }
    }
}
