// Stand-in for UnityEngine.Application, Time, Screen, Debug, QualitySettings, SleepTimeout and the
// enums RuntimePlatform, SystemLanguage, FullScreenMode. Output goes to Runtime.Out.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41
	}

	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

	public sealed class Application
	{
		/// <summary>
		/// Always reports Android in this stub, whatever the machine; Unity reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;

		// Settings: PLAYER_DATA_DIR, else a folder in the user's home.
		public static string persistentDataPath
		{
			get
			{
				string st_Dir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");
				if (string.IsNullOrEmpty(st_Dir))
					st_Dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".devilking-player");
				Directory.CreateDirectory(st_Dir);
				return st_Dir;
			}
		}

		// From the LANG setting, e.g. ko_KR.UTF-8.
		public static SystemLanguage systemLanguage
		{
			get
			{
				string st_Lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				if (st_Lang.StartsWith("ko")) return SystemLanguage.Korean;
				if (st_Lang.StartsWith("zh_TW") || st_Lang.StartsWith("zh_HK")) return SystemLanguage.ChineseTraditional;
				if (st_Lang.StartsWith("zh")) return SystemLanguage.ChineseSimplified;
				if (st_Lang.StartsWith("ja")) return SystemLanguage.Japanese;
				return SystemLanguage.English;
			}
		}

		/// <summary>
		/// Only prints the URL to Runtime.Out, where Unity opens it in the browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Runtime.Out.WriteLine("[open] " + url); }

		public static void Quit()
		{
			Runtime.Out.WriteLine("[quit]");
			Runtime.RequestQuit();
		}

		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
	}

	// The player's clock: each frame is 1/30 s of real time, scaled by timeScale for game time.
	public sealed class Time
	{
		internal static double db_Time, db_Fixed, db_Real, db_Delta;
		internal static bool bl_InFixed;
		internal static int it_Frame;

		public static float timeScale { get; set; } = 1f;
		public static float time { get { return (float)(bl_InFixed ? db_Fixed : db_Time); } }
		public static float fixedTime { get { return (float)db_Fixed; } }
		public static float fixedDeltaTime { get; set; } = 1f / 30f;
		public static float deltaTime { get { return bl_InFixed ? fixedDeltaTime : (float)db_Delta; } }
	}

	public sealed class Screen
	{
		/// <summary>
		/// Width and height are fixed at 1080 by 1920 in this stub; Unity reports the current
		/// screen or window size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class QualitySettings
	{
		static int it_Level = 2;
		public static int GetQualityLevel() { return it_Level; }
		public static void SetQualityLevel(int index) { it_Level = index; }
	}

	public sealed class Debug
	{
		public static void Log(object message) { Runtime.Out.WriteLine("[log] " + message); }
	}
}
