// Stand-in for the AdColony 3.x/4.x Unity API (Ads, AdOptions, InterstitialAd): a request for a
// configured zone gives an ad on the next frame; ShowAd prints `[ad] <zone>` and grants the reward.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace AdColony
{
	public class AppOptions
	{
	}

	public class AdOptions
	{
		public bool ShowPrePopup;
		public bool ShowPostPopup;
	}

	public class InterstitialAd
	{
		public string ZoneId;
	}

	public static class Ads
	{
		static readonly HashSet<string> hs_Zones = new HashSet<string>();

		public static event Action<InterstitialAd> OnRequestInterstitial;
		public static event Action OnRequestInterstitialFailed;
		public static event Action<InterstitialAd> OnExpiring;
		public static event Action<string, bool, string, int> OnRewardGranted;

		public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
		{
			hs_Zones.UnionWith(zoneIds);
		}

		// Only zones passed to Configure fill, as with the SDK.
		public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
		{
			Runtime.Enqueue(() =>
			{
				if (hs_Zones.Contains(zoneId))
				{
					if (OnRequestInterstitial != null) OnRequestInterstitial(new InterstitialAd { ZoneId = zoneId });
				}
				else if (OnRequestInterstitialFailed != null) OnRequestInterstitialFailed();
			});
		}

		public static void ShowAd(InterstitialAd ad)
		{
			Runtime.Out.WriteLine("[ad] " + ad.ZoneId);
			Runtime.Enqueue(() =>
			{
				if (OnRewardGranted != null) OnRewardGranted(ad.ZoneId, true, "reward", 1);
			});
		}
	}
}
