using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
public class GPGmanager : MonoBehaviour {

	public static GPGmanager GPG;
	public GPGWarning gpgWarning;

	public bool logged;

	void Start () {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		// Initialize and activate the platform:
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
		// GPG stays null until this Start has run, so other scripts must not call it earlier.
		GPG = this;
	}

	public bool Login()
	{
		if (Social.localUser.authenticated) {

			logged = true;
			return true;
		} else {

			bool signedIn = false;
			Social.localUser.Authenticate((bool success) => {
				logged = success;
				signedIn = success;
				// The answer comes after Login has returned, so a sign-in that succeeds while the
				// warning shows closes it here.
				if (success && gpgWarning.isShowing) {
					gpgWarning.BtnTryLogin ();
				}
			});
			return signedIn;
		}

	}

	public void LeaderBoardUI()
	{
		// Checks the flag that Login sets, not the platform's own sign-in state.
		if (logged) {

			Social.ShowLeaderboardUI ();
		} else {
			gpgWarning.Show ();
		}
	}

	public void AddScoreToLeaderboard(long score)
	{
		// Nothing is sent unless the player is signed in.
		if (Social.localUser.authenticated) {
			Social.ReportScore(score, GPGSIds.leaderboard_world_scores, (bool success) => { 
			});
		}
	}
}
