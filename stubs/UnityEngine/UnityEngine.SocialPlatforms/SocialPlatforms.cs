// Stand-in for UnityEngine.SocialPlatforms (ILocalUser, IAchievement) and the local signed-in player
// behind UnityEngine.Social and Google Play Games: sign-in always succeeds with a local player id.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool, string> callback);
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		bool completed { get; }
	}

	internal sealed class LocalUser : ILocalUser
	{
		public string id = "local-player-1";
		public bool authenticated { get; set; }

		// Like a real sign-in, the answer comes on a later frame.
		public void Authenticate(Action<bool, string> callback)
		{
			Runtime.Enqueue(() =>
			{
				authenticated = true;
				if (callback != null) callback(true, string.Empty);
			});
		}
	}

	internal sealed class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
	}
}
