// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): a sign-in and
// leaderboard stand-in, not the service. Sign-in succeeds only while the host has put a Google
// account on the device, and answers after Authenticate has returned; scores are kept here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static bool DeviceHasAccount;
		public static PlayGamesPlatform Instance;
		public readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>> ();

		public bool authenticated { get; private set; }
		public ILocalUser localUser => this;

		public static void InitializeInstance (PlayGamesClientConfiguration configuration) {
			Instance = new PlayGamesPlatform ();
		}

		public static PlayGamesPlatform Activate () {
			Social.Active = Instance;
			return Instance;
		}

		public void Authenticate (Action<bool> callback) {
			Engine.Run (SignIn (callback));
		}

		IEnumerator SignIn (Action<bool> callback) {
			yield return null;
			authenticated = DeviceHasAccount;
			Engine.Log (authenticated ? "Play Games: signed in" : "Play Games: sign-in failed, no Google account on the device");
			callback (authenticated);
		}

		public void ReportScore (long score, string board, Action<bool> callback) {
			if (authenticated) {
				boards.TryAdd (board, new List<long> ());
				boards[board].Add (score);
			}
			callback (authenticated);
		}

		public void ShowLeaderboardUI () {
			foreach (var board in boards) {
				Engine.Log ("leaderboard " + board.Key + ": " + string.Join (", ", board.Value.OrderByDescending (s => s)));
			}
		}
	}
}

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build () => new PlayGamesClientConfiguration ();
		}
	}
}
