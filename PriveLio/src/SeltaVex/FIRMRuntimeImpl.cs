/*
 * Forwards each call straight to the static FirebaseMessaging API. Handlers and topic
 * subscriptions therefore live in the Firebase SDK, not in this instance.
 */
using UnityEngine;
using System;
using Firebase.Messaging;

namespace SeltaVex {
	public class FIRMRuntimeImpl : FIRMImpl {

		#region overrides of FIRMImpl

		public override void Subscribe (string topic)
		{

			Firebase.Messaging.FirebaseMessaging.Subscribe (topic);
		}

		public override void UnSubscribe (string topic)
		{
			Firebase.Messaging.FirebaseMessaging.Unsubscribe (topic);
		}

		public override void RemoveMessageHandler (EventHandler<MessageReceivedEventArgs> handler)
		{

			FirebaseMessaging.MessageReceived -= handler;
		}

		public override void AddTokenReceivedEvent 
		(EventHandler<TokenReceivedEventArgs> handler) {
			
			FirebaseMessaging.TokenReceived += handler;
		}
		public override void AddMessageHandler 
		(EventHandler<MessageReceivedEventArgs> handler)
		{
			FirebaseMessaging.MessageReceived += handler;
		}

		/// <summary>
		/// Left empty because real messages come from Firebase itself. Only the in-memory
		/// implementation makes up a message here.
		/// </summary>
		public override void DoAction ()
		{
		}
		#endregion

	}
}
