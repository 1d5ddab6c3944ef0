// Stand-in for the Google Play Games plugin (PlayGamesPlatform, BasicApi.PlayGamesClientConfiguration):
// the platform's user is the local player; Activate makes it Social.localUser.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		internal readonly LocalUser user = new LocalUser();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		// The game builds the configuration with no options, so it changes nothing here.
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (instance == null) instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.user = Instance.user;
			return Instance;
		}

		public bool IsAuthenticated() { return user.authenticated; }

		// The plugin answers "0" before sign-in.
		public string GetUserId() { return user.authenticated ? user.id : "0"; }

		public void SignOut() { user.authenticated = false; }
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}
