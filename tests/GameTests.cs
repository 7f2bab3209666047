/*
 * Plays the example through its own text commands and checks the game's effects on the objects,
 * the log and the static scores. The constructor routes engine output into a list, puts back the
 * statics that outlive Example.Start, and then starts the menu. The helpers chain the commands
 * that reach a level's aiming, judge one tap at a chosen marker offset, and let a round run out.
 * Tests run one at a time because the engine, input, screen and platform state are all static.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's world anew and plays it with the program's own commands.
/// </summary>
public class GameTests {
	/// <summary>
	/// Gets every flushed engine line. Tests clear it before a step to look only at that step's
	/// output.
	/// </summary>
	readonly List<string> log = new List<string> ();

	public GameTests () {
		Engine.Output = log.Add;
		// Example.Start does not reset these statics, so each is put back here.
		PlayGamesPlatform.DeviceHasAccount = false;
		Application.platform = RuntimePlatform.LinuxPlayer;
		GameManager.totalScore = 0f;
		Example.Start ();
	}

	static void Do (params string[] lines) {
		foreach (var line in lines) {
			Example.Do (line);
		}
	}

	/// <summary>
	/// Read fresh each time, because Example.Start sets it back to null.
	/// </summary>
	static GameManager Game => Example.Game;

	/// <summary>
	/// Starts the game from the title, signed in or past the warning, and waits for the aiming.
	/// </summary>
	static void Aim (bool signedIn = true) {
		// The title test shows that a tap at 0.5 s leaves the intro, while one at 1.5 s reaches
		// title_screen. The next tap loads the game, or shows the warning when there is no
		// account.
		Do (signedIn ? "account on" : "account off", "wait 1.5", "tap", "tap");
		if (!signedIn) {
			// Cancel closes the warning, and the following tap loads the game unsigned.
			Do ("press cancel", "tap");
		}
		Do ("wait 5");
	}

	/// <summary>
	/// Taps, puts the marker at offset from the zone's center before the judging, and returns the score.
	/// </summary>
	static float Judge (float offset) {
		Do ("tap");
		// The marker is set after the tap but before the wait, so the judged height is the
		// center's 0 plus offset.
		Game.blueline.transform.localPosition = new Vector3 (0f, Game.center.transform.localPosition.y + offset, 0f);
		Do ("wait 1.1");
		// HUDCurrentScore holds a plain number, unlike the "Score: " text on the final score.
		return float.Parse (Game.HUDCurrentScore.text);
	}

	/// <summary>
	/// From a level's aiming, no tap until the round is lost and the score screen shows.
	/// </summary>
	static void TimeOut () {
		// The no-tap test shows the warning from about 4 s and the loss by 5.7 s; the rest of the
		// 9 s brings up the score screen.
		Do ("wait 9");
	}

	[Fact]
	public void CheckAndroidTakesApiLevelsWithinBothBounds () {
		Application.platform = RuntimePlatform.Android;
		// 16 and 25 are the bounds and 15 and 26 lie just outside them, so this checks that both
		// ends are inclusive.
		foreach (var (apiLevel, inside) in new[] { (15, false), (16, true), (25, true), (26, false) }) {
			SystemInfo.operatingSystem = "Android OS 7.1.1 / API-" + apiLevel + " (NMF26X/3947734)";
			Assert.Equal (inside, EnableIfAndroid.CheckAndroid (16, 25, false, false));
		}
		Application.platform = RuntimePlatform.LinuxPlayer;
		Assert.True (EnableIfAndroid.CheckAndroid (16, 25, false, true));
		// isEditor is tested first and is static, so it is set back to false before the test ends.
		Application.isEditor = true;
		Assert.True (EnableIfAndroid.CheckAndroid (16, 25, true, false));
		Application.isEditor = false;
	}

	[Fact]
	public void TitleSkipsTheIntroThenStartsTheGameWhenSignedIn () {
		var title = Example.Menu.animator;
		var camera = Example.Menu.GetComponent<Camera> ();
		Do ("account on", "wait 0.5", "tap");
		Assert.True (title.GetCurrentAnimatorStateInfo (0).IsName ("intro"));
		Assert.Equal (9f, camera.orthographicSize);
		// After a rotation and the frames of a 1 s wait, the menu camera goes from 9 to 5.
		Do ("rotate", "wait 1");
		Assert.Equal (5f, camera.orthographicSize);
		Do ("rotate", "tap");
		Assert.True (title.GetCurrentAnimatorStateInfo (0).IsName ("title_screen"));
		Do ("tap", "wait 0.1");
		Assert.False (Example.Menu.gameObject.activeSelf);
		var gameCamera = Game.GetComponent<Camera> ();
		Assert.Equal (7f, gameCamera.orthographicSize);
		// GPG follows orientation: x is 0.6 in portrait and 0 in landscape, while the game
		// camera's size goes from 7 to 3.95.
		Assert.Equal (new Vector3 (0.6f, 0f, 0f), GPGmanager.GPG.transform.position);
		Do ("rotate", "wait 0.1");
		Assert.Equal (3.95f, gameCamera.orthographicSize);
		Assert.Equal (new Vector3 (0f, 0f, 0f), GPGmanager.GPG.transform.position);
	}

	[Fact]
	public void SignInWarningHoldsTheTitleUntilLoginOrCancel () {
		Do ("wait 1.5", "tap", "tap");
		Assert.True (Example.Warning.isShowing);
		log.Clear ();
		Do ("tap");
		// While the warning shows, a tap must not open it again.
		Assert.DoesNotContain ("GPGWarning trigger open", log);
		Do ("press login");
		Assert.True (Example.Warning.isShowing);
		Assert.Null (Game);
		// Sign-in answers only in a frame after Authenticate returns, so this waits 0.1 s before
		// checking.
		Do ("account on", "press login", "wait 0.1");
		Assert.False (Example.Warning.isShowing);
		Do ("tap");
		Assert.NotNull (Game);

		Example.Start ();
		Do ("account off", "wait 1.5", "tap", "tap", "press cancel");
		Assert.False (Example.Warning.isShowing);
		Do ("tap");
		Assert.NotNull (Game);
		Assert.False (GPGmanager.GPG.logged);
	}

	[Fact]
	public void PerfectGoesToTheNextLevelFaster () {
		Aim ();
		var score = Judge (0.01f);
		Assert.True (score > 900);
		Assert.True (Game.PerfectHUD.activeSelf);
		// The 7 s covers the score screen. As the score-screen test shows, the first tap completes
		// the count and the second starts the next level.
		Do ("wait 7", "tap", "tap", "wait 1.2");
		Assert.Equal ("Level 2", Game.HUDLevel.text);
		Assert.Equal (1.5f, Game.speed);
		// totalScore is reset in the constructor, so here it equals this single round's score.
		Assert.Equal (score, GameManager.totalScore);
	}

	[Fact]
	public void OuterPartWinsAndOutsideFails () {
		Aim ();
		// 0.3 lies inside the zone's half-width of 0.5 but is not perfect: it scores 1 to 900 and
		// PerfectHUD stays off.
		Assert.InRange (Judge (0.3f), 1f, 900f);
		Assert.False (Game.PerfectHUD.activeSelf);

		Example.Start ();
		Aim ();
		// 0.8 is past sideUp at 0.5, so the score is 0 and the HUD's gameover bool is set.
		Assert.Equal (0f, Judge (0.8f));
		Assert.True (Game.HUD[0].GetComponent<Animator> ().bools["gameover"]);
	}

	[Fact]
	public void NoTapShowsTheWarningThenFails () {
		Aim ();
		// The warning turns on between 3.9 s and 4.1 s, stays on through 5.5 s, and goes off with
		// the loss by 5.7 s.
		Do ("wait 3.9");
		Assert.False (Game.warning.activeSelf);
		Do ("wait 0.2");
		Assert.True (Game.warning.activeSelf);
		Do ("wait 1.4");
		Assert.True (Game.warning.activeSelf);
		Do ("wait 0.2");
		Assert.False (Game.warning.activeSelf);
		Assert.True (Game.HUD[0].GetComponent<Animator> ().bools["gameover"]);
	}

	[Fact]
	public void ScoreScreenCountsUpAndRestartsAfterAGameOver () {
		Aim ();
		var score = Judge (0.3f);
		// Strips the "Score: " prefix to read the number as it counts.
		float Shown () => float.Parse (Game.HUDFinalLevelScore.text.Substring ("Score: ".Length));
		Do ("wait 2.7");
		var shown = Shown ();
		log.Clear ();
		Do ("wait 0.2");
		// Six frames of a count that takes a second: a fifth of the score, and six beeps.
		Assert.InRange (Shown () - shown, score / 5 - 1, score / 5 + 1);
		Assert.Equal (6, log.Count (l => l == "bip plays"));
		// One tap jumps the count straight to the final score.
		Do ("tap");
		Assert.Equal ("Score: " + score, Game.HUDFinalLevelScore.text);
		Do ("tap", "wait 1.2");
		Assert.Equal ("Level 2", Game.HUDLevel.text);

		Do ("wait 5");
		// A time-out in level 2 adds nothing, so the total stays at level 1's score.
		TimeOut ();
		Assert.Equal (score, GameManager.totalScore);
		// Restart sets the static total back to 0 and returns to level 1.
		Do ("press restart", "wait 1.2");
		Assert.Equal (0f, GameManager.totalScore);
		Assert.Equal ("Level 1", Game.HUDLevel.text);
		Do ("press exit");
		// "quit" is the line that Application.Quit logs.
		Assert.Contains ("quit", log);
	}

	[Fact]
	public void LeaderboardHoldsTheTotalOnlyWhenSignedIn () {
		Aim ();
		var score = Judge (0.3f);
		Do ("wait 2.6", "tap", "tap", "wait 1.2", "wait 5");
		TimeOut ();
		Do ("press scores");
		Assert.Contains ("leaderboard YOUR_LEADERBOARD_ID: " + score, log);

		Example.Start ();
		Aim (false);
		TimeOut ();
		// Unsigned, ReportScore stores nothing, and asking for scores brings up the sign-in
		// warning instead.
		Assert.Empty (PlayGamesPlatform.Instance.boards);
		Do ("press scores");
		Assert.True (Example.Warning.isShowing);
	}

	[Fact]
	public void ShareSendsTheScreenshotOnlyOnAndroidFrom16To25 () {
		Aim ();
		TimeOut ();
		Do ("press share");
		Assert.Contains ("open http://twitter.com/intent/tweet?text=MY+SCORE%3A0%2C+Can+you+beat+me%3F++try+it+at+http%3A%2F%2FDorreNex.example+%23DorreNex+%23game", log);

		// API 23 lies within 16 to 25: the portrait canvas turns on, a double-size screenshot is
		// taken, and one intent goes out.
		Do ("android 23", "press share", "wait 3");
		Assert.Contains ("CanvasShareObjPortrait on", log);
		Assert.Contains ("screenshot screenshot.png x2", log);
		// A Call with no result logs the object together with every recorded call, so the intent's
		// line holds each call made on it.
		var intent = Assert.Single (log, l => l.Contains ("startActivity"));
		Assert.Contains (".setType(image/png)", intent);
		Assert.Contains ("EXTRA_STREAM, android.net.Uri.parse(file://" + Path.Combine (Application.persistentDataPath, "screenshot.png") + ")", intent);
		Assert.Contains ("EXTRA_TEXT, MY SCORE:0, Can you beat me?", intent);

		log.Clear ();
		// API 26 is above 25, so sharing falls back to the link.
		Do ("android 26", "press share");
		Assert.Single (log, l => l.StartsWith ("open http://twitter.com/intent/tweet"));
	}

	[Fact]
	public void AdShowsOnceAfterAGameOverPastTwentyFiveSecondsOfPlay () {
		Aim ();
		TimeOut ();
		Do ("press restart", "wait 1.2");
		// The first game over comes before 25 s of play, so its restart shows no ad.
		Assert.DoesNotContain ("an ad shows", log);
		Do ("wait 5");
		TimeOut ();
		Do ("press restart", "wait 1.2");
		Assert.Single (log, l => l == "an ad shows");
		var all = Game.HUD.Concat (Game.player).Concat (Game.enemy).Append (Game.PowerMeter).Append (Game.warning);
		// The ad lasts 5 s of game time, so 1.2 s after the restart every game object is still
		// off.
		Assert.All (all, o => Assert.False (o.activeSelf));
		Do ("wait 5");
		TimeOut ();
		Do ("press restart", "wait 1.2");
		// A third game over adds no second ad.
		Assert.Single (log, l => l == "an ad shows");
	}
}
