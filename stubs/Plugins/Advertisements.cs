// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready, shows nothing and reports Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
		public string gamerSid { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized => true;
		public static bool IsReady(string placementId) => true;
		public static void Show(string placementId, ShowOptions showOptions) => showOptions.resultCallback?.Invoke(ShowResult.Finished);
	}
}
