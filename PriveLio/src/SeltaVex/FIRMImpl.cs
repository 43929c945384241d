/*
 * Base for the messaging backends. Every member is an empty virtual, so a subclass overrides only
 * what it supports. Create picks the backend, and here it always returns the Firebase runtime one.
 */
using UnityEngine;
using System;
using Firebase.Messaging;

namespace SeltaVex {
	public class FIRMImpl {
		public FIRMImpl ()
		{

		}

		public static FIRMImpl Create()
		{
			return new FIRMRuntimeImpl ();
		}

		public virtual void Subscribe (string topic)
		{
		}

		public virtual void UnSubscribe (string topic)
		{
		}

		public virtual void RemoveMessageHandler (EventHandler<MessageReceivedEventArgs> handler)
		{

		}

		public virtual void AddTokenReceivedEvent (EventHandler<TokenReceivedEventArgs> handler)
		{

		}

		public virtual void AddMessageHandler (EventHandler<MessageReceivedEventArgs> handler)
		{

		}

		public virtual void DoAction ()
		{

		}
	}
}
