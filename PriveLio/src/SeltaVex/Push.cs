/*
 * Receives push messages through a FIRMImpl backend, turns their data into an item grant and hands
 * it to registered listeners. It also persists the user's notification opt-in. The static
 * constructor creates the backend, wires the token and message handlers, then restores Enable from
 * PlayerPrefs. A message flows from OnFIRMessageReceived to ProcessMessageData to Msg parsing.
 * Only valid messages reach onMsgReceived, and listeners decide whether to call ProcessGainItem.
 */
using UnityEngine;
using System;
using PriveLio;
using PriveLio.Diagnostics;

using Firebase.Analytics;

																			
using System.Collections.Generic;

using Firebase.Messaging;


namespace SeltaVex {
	
	public static class Push {
		
		#region Command

		public class Msg {
			bool isWrong = true;
			public string title;
			public string desc;
			public string item;
			public int amount;

			/// <summary>
			/// Parsing stops at the first bad field and leaves isWrong true. A bad field is an item
			/// key Wallet returns null for, a missing or non-numeric amount (a missing one becomes
			/// an empty string, which int.Parse rejects), an overflowing amount, or an amount of
			/// zero or less. For example, amount "5" with a known item sets amount to 5 and clears
			/// isWrong.
			/// </summary>
			public	Msg(IDictionary<string,string> dic)
			{
				dic.TryGetValue("title", out title);
				dic.TryGetValue("desc", out desc);
				dic.TryGetValue("item", out item);
				var coin = Wallet.Get(this.item);

				if (coin == null) {
					Debugger.Assert(false, "SeltaVex.Push _ itemKey is wrong");
					return;
				}

				int outInt = -1;
				try {
					outInt = int.Parse(dic.ContainsKey("amount") ? dic["amount"] : string.Empty);

				} catch(System.FormatException) {
					Debugger.Assert(false, "SeltaVex.Push _ amount value _ wrong format");
					return;
				} catch(System.OverflowException) {
					Debugger.Assert(false, "SeltaVex.Push _ amount value _ overflow");
					return;
				}

				if(outInt <= 0) {
					Debugger.Assert(false, "SeltaVex.Push _ item amount <= 0");
					return;
				}

				amount = outInt;
				isWrong = false;
			}

			public bool IsWrong { get { return isWrong; } } 
		}
		#endregion


		#region privates
		private static FIRMImpl impl;
		private static bool enable;

		private static Action<Msg> onMsgReceived;

		private static EventHandler<TokenReceivedEventArgs> tokenReceivedHandler;
		private static EventHandler<MessageReceivedEventArgs> messageReceivedHandler;
		
		#endregion

		static Push ()
		{

			if (impl == null) {
				impl = FIRMImpl.Create();
				impl.AddTokenReceivedEvent(OnFIRTokenReceived);
				impl.AddMessageHandler(OnFIRMessageReceived);
			}


			int hasNotification = PlayerPrefs.GetInt ("push_noti", 0);
			
			// Assigning the property instead of the field also rewrites the pref and pushes the
			// analytics user property at startup.
			Enable = (hasNotification == 1) ? true : false;

		}

		static private string GetNotificationValue ()
		{
			if (enable) {
				return "1";
			} else if (!enable) {
				return "0";
			}
			Debugger.Assert (false, "SeltaVex.Push enable error");
			return "0";
		}
		static public bool Enable {
			get {
				return enable;
			}
			set {
				enable = value;
				int hasNotification = enable ? 1 : 0;
				PlayerPrefs.SetInt ("push_noti", hasNotification);
				FirebaseAnalytics.SetUserProperty ("noti", GetNotificationValue ());
			}
		}

		static void ProcessMessageData(IDictionary<string, string> dic)
		{
			Msg msg = new Msg(dic);

			if(msg.IsWrong)
			{
				Debugger.Assert (false, "---- SeltaVex.Push _  Message is wrong format");
				return;
			}

			if(onMsgReceived != null)
				onMsgReceived(msg);
		}

		static void OnFIRMessageReceived(object sender, MessageReceivedEventArgs args)
		{
			if(args.Message.Data != null)
			{
				ProcessMessageData(args.Message.Data);
			}
		}

		static void OnFIRTokenReceived(object sender, TokenReceivedEventArgs token) {
			Debugger.Log("devicetoken : " + token.Token);
			DWATTHelper.logEvent("devicetoken", token.Token);
		}

		static public void ProcessGainItem (Msg msg)		
		{
			// Gain is followed by Save, so the granted amount is stored right away.
			Wallet.Gain (msg.item, msg.amount, null);
			Wallet.Save();

		}

		static public void AddMessageHandler(Action<Msg> handler)
		{
			onMsgReceived += handler;
		}

		static public void RemoveMessageHandler(Action<Msg> handler)
		{
			onMsgReceived -= handler;
		}
	}
}
