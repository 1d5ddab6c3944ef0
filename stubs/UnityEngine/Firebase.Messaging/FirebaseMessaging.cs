// Stand-in for Firebase Cloud Messaging (FirebaseMessaging and its message types): a generated token
// is handed to each TokenReceived handler on the next frame; topics are recorded; the player's `push`
// command delivers a message through Deliver.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.StandIn;

namespace Firebase.Messaging
{
	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; }
		internal TokenReceivedEventArgs(string token) { Token = token; }
	}

	public class FirebaseNotification
	{
		public string Title { get; internal set; }
		public string Body { get; internal set; }
	}

	public class FirebaseMessage
	{
		public IDictionary<string, string> Data { get; internal set; }
		public FirebaseNotification Notification { get; internal set; }
		public string RawData { get; internal set; }
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; }
		internal MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
	}

	public static class FirebaseMessaging
	{
		static EventHandler<TokenReceivedEventArgs> tokenReceived;
		static EventHandler<MessageReceivedEventArgs> messageReceived;
		static string st_Token = NewToken();
		static readonly HashSet<string> hs_Topics = new HashSet<string>();
		// Messages that arrive before anyone listens wait for the first handler, as in the SDK.
		static readonly List<FirebaseMessage> al_Pending = new List<FirebaseMessage>();

		static string NewToken() { return "fcm-" + Guid.NewGuid().ToString("N"); }

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				tokenReceived += value;
				Runtime.Enqueue(() =>
				{
					if (tokenReceived != null && Array.IndexOf(tokenReceived.GetInvocationList(), value) >= 0)
						value(null, new TokenReceivedEventArgs(st_Token));
				});
			}
			remove { tokenReceived -= value; }
		}

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived
		{
			add
			{
				messageReceived += value;
				if (al_Pending.Count > 0) Runtime.Enqueue(Flush);
			}
			remove { messageReceived -= value; }
		}

		public static void Subscribe(string topic) { hs_Topics.Add(topic); }

		public static void Unsubscribe(string topic) { hs_Topics.Remove(topic); }

		// Player/tests: a push message. `title` and `body` fill the notification; every key is in Data.
		// RawData is the message as FCM sends it: {"data": {…}, "notification": {"title", "body"}}.
		public static void Deliver(IDictionary<string, string> data)
		{
			Dictionary<string, string> dt_Data = new Dictionary<string, string>(data);
			string st_Title, st_Body;
			dt_Data.TryGetValue("title", out st_Title);
			dt_Data.TryGetValue("body", out st_Body);
			al_Pending.Add(new FirebaseMessage
			{
				Data = dt_Data,
				Notification = new FirebaseNotification { Title = st_Title, Body = st_Body },
				RawData = JsonSerializer.Serialize(new { data = dt_Data, notification = new { title = st_Title, body = st_Body } })
			});
			Runtime.Enqueue(Flush);
		}

		static void Flush()
		{
			while (messageReceived != null && al_Pending.Count > 0)
			{
				FirebaseMessage message = al_Pending[0];
				al_Pending.RemoveAt(0);
				messageReceived(null, new MessageReceivedEventArgs(message));
			}
		}

		// Runtime.Reset: a fresh app install.
		internal static void Reset()
		{
			tokenReceived = null;
			messageReceived = null;
			hs_Topics.Clear();
			al_Pending.Clear();
			st_Token = NewToken();
		}
	}
}
