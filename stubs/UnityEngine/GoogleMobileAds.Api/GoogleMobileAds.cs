// Stand-in for Google Mobile Ads before v6 (MobileAds, AdRequest, RewardBasedVideoAd): a requested
// video loads on the next frame; Show prints `[ad] <ad unit>` and then rewards and closes.
using System;
using UnityEngine.StandIn;

namespace GoogleMobileAds.Api
{
	// The plugin's banner positions; ADsControl counts them.
	public enum AdPosition
	{
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		Center
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public static class MobileAds
	{
		// Nothing to set up without a network SDK.
		public static void Initialize(string appId)
		{
		}
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class RewardBasedVideoAd
	{
		static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
		bool bl_Loaded;
		string st_AdUnitId;

		public static RewardBasedVideoAd Instance { get { return instance; } }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Runtime.Enqueue(() =>
			{
				st_AdUnitId = adUnitId;
				bl_Loaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded() { return bl_Loaded; }

		public void Show()
		{
			if (!bl_Loaded) return;
			bl_Loaded = false;
			Runtime.Out.WriteLine("[ad] " + st_AdUnitId);
			Runtime.Enqueue(() =>
			{
				if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
				if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
			});
		}
	}
}
