// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad stand-in, not the ad service. An ad
// "shows" for 5 s of game time.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static string gameId;
		static float showingUntil;

		public static bool isShowing => Time.realtimeSinceStartup < showingUntil;

		public static void Initialize (string gameId) {
			Advertisement.gameId = gameId;
		}

		public static void Show () {
			Engine.Log ("an ad shows");
			showingUntil = Time.realtimeSinceStartup + 5f;
		}
	}
}
