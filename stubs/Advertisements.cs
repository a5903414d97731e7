// Stand-in for Unity Ads (UnityEngine.Advertisements): no rewarded video is ready until the example
// says that one is and how it will end; Show ends it so through resultCallback, and uses it up.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static ShowResult? video;

		public static bool IsReady (string placementId) {
			return video != null;
		}
		public static void Show (string placementId, ShowOptions options) {
			ShowResult result = video ?? ShowResult.Failed;
			video = null;
			Debug.Log ("shows " + placementId + ": " + result);
			options.resultCallback (result);
		}
	}
}
