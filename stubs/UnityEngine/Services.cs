// Stand-in for Unity Analytics and Unity Ads: events are recorded; an ad shows and closes at once and a
// rewarded video finishes, unless a test switched readiness off (Advertisement.ready).
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			return AnalyticsResult.Ok;
		}
	}

	public enum AnalyticsResult { Ok = 0 }
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

	public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

	public static class Advertisement
	{
		/// <summary>Stand-in switch: whether a placement is ready (true unless a test turned it off).</summary>
		public static bool ready = true;
		public static readonly List<string> shown = new List<string>();

		public static bool IsReady(string placementId) => ready;

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (!ready) { showOptions?.resultCallback?.Invoke(ShowResult.Failed); return; }
			shown.Add(placementId);
			showOptions?.resultCallback?.Invoke(ShowResult.Finished);
		}

		internal static void ResetState() { ready = true; shown.Clear(); }
	}
}

namespace UnityEngineInternal
{
	internal static class NamespaceMarker { }
}
