// Stand-in for the mobile ads SDK: an interstitial loads when ads are ready, shows, and closes on the
// next frame (raising OnAdClosed); nothing is fetched or displayed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static string appId;
		public static void Initialize(string appId) => MobileAds.appId = appId;
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class Reward : EventArgs { }

	public class InterstitialAd
	{
		/// <summary>Stand-in switch: whether ads are ready to load (true unless a test turned it off).</summary>
		public static bool ready = true;
		/// <summary>Every interstitial shown, in order.</summary>
		public static readonly List<string> shown = new List<string>();

		readonly string adUnitId;
		bool loaded, destroyed;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) => loaded = ready && !destroyed;
		public bool IsLoaded() => loaded && !destroyed;

		public void Show()
		{
			if (!IsLoaded()) return;
			loaded = false;
			shown.Add(adUnitId);
			Host.NextFrame(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
		}

		public void Destroy() { destroyed = true; loaded = false; }

		internal static void ResetState() { ready = true; shown.Clear(); }
	}

	public class RewardBasedVideoAd
	{
		public void LoadAd(AdRequest request, string adUnitId) { }
	}
}
