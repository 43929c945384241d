/*
 * Keeps handlers and topic states in memory instead of calling Firebase. DoAction raises an empty
 * message, so the receive path can be exercised without a network.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Firebase.Messaging;

namespace SeltaVex {
	public class FIRMDummyImpl : FIRMImpl {

		private EventHandler<MessageReceivedEventArgs> messageHandler;
		private EventHandler<TokenReceivedEventArgs> tokenHandler;

		/// <summary>
		/// Maps each topic name to its subscribed flag. Unsubscribing a topic that was never seen
		/// still records it as false, so the map keeps every topic ever passed in.
		/// </summary>
		private Dictionary<string,bool> topics 
		= new Dictionary<string,bool> ();

		#region overrides of FIRMImpl

		public override void Subscribe (string topic)
		{
			if (!topics.ContainsKey (topic)) {
				topics.Add(topic,true);
			}else{
				topics[topic] = true;

			}
		}

		public override void UnSubscribe (string topic)
		{
			if (!topics.ContainsKey (topic)) {
				topics.Add(topic,false);
			}else{
				topics[topic] = false;
			}
		}

		public override void RemoveMessageHandler (EventHandler<MessageReceivedEventArgs> handler)
		{
			messageHandler -= handler;
		}

		public override void AddTokenReceivedEvent 
		(EventHandler<TokenReceivedEventArgs> handler)
		{
			tokenHandler += handler;
		}

		public override void AddMessageHandler 
		(EventHandler<MessageReceivedEventArgs> handler)
		{
			messageHandler += handler;
		}

		public override void DoAction ()
		{
			if (messageHandler != null) {
				messageHandler(this, new MessageReceivedEventArgs (new FirebaseMessage ()));
				Debug.Log("call event handler");
			}
		}
		#endregion
	}
}
