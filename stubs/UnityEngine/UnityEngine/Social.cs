// Stand-in for UnityEngine.Social: the local user (the Play Games user once PlayGamesPlatform.Activate
// runs) and achievements kept in memory; ShowAchievementsUI prints what it would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Social
	{
		internal static LocalUser user = new LocalUser();
		static readonly Dictionary<string, Achievement> dt_Achievements = new Dictionary<string, Achievement>();

		public static ILocalUser localUser { get { return user; } }

		// Progress only rises; 100 or more completes the achievement. Needs a signed-in user.
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool bl_Ok = user.authenticated;
			if (bl_Ok)
			{
				Achievement a;
				if (!dt_Achievements.TryGetValue(achievementID, out a))
				{
					a = new Achievement { id = achievementID };
					dt_Achievements[achievementID] = a;
				}
				a.percentCompleted = Math.Max(a.percentCompleted, progress);
			}
			Runtime.Enqueue(() => { if (callback != null) callback(bl_Ok); });
		}

		// The achievements set up for the game on the Play Games console (the ids Params.st_AchieveGoogleList
		// gives): LoadAchievements lists each with the player's progress, or none when no one is signed in.
		static readonly string[] st_GameAchievementList = Enumerable.Range(0, 57).Select(i => "achievement_" + i).ToArray();

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] list = !user.authenticated ? new IAchievement[0] : st_GameAchievementList
				.Select(id => dt_Achievements.ContainsKey(id) ? dt_Achievements[id] : new Achievement { id = id }).ToArray<IAchievement>();
			Runtime.Enqueue(() => callback(list));
		}

		public static void ShowAchievementsUI()
		{
			Runtime.Out.WriteLine("[achievements] " + (dt_Achievements.Count == 0 ? "none" :
				string.Join(", ", dt_Achievements.Values.Select(a => a.id + (a.completed ? " completed" : " " + a.percentCompleted + "%")))));
		}
	}
}
