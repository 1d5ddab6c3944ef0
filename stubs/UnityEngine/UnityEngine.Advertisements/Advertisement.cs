// Stand-in for Unity Ads (pre-4.0 API): initializes on the next frame; an ad "shows" at once by
// printing `[ad] <placement>` and finishes on the next frame.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId)
		{
			Runtime.Enqueue(() => isInitialized = true);
		}

		public static bool IsReady(string placementId) { return isInitialized; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Runtime.Out.WriteLine("[ad] " + placementId);
			Runtime.Enqueue(() =>
			{
				if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
			});
		}
	}
}
