// The start: does the engine's part for the game's scripts on the stand-ins in stubs/. It builds the
// two scenes, runs frames of 1/30 s and feeds the input typed on standard input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the key components of the scenes built last in static fields, so that commands and tests
/// can reach them. The buttons table maps a press argument to a handler in whichever scene bound
/// it.
/// </summary>
public static class Example {
	/// <summary>
	/// Every frame the host runs advances Time.deltaTime and Time.realtimeSinceStartup by this
	/// fixed step, so game time depends only on the commands and never on the wall clock.
	/// </summary>
	const float FrameTime = 1f / 30f;
	/// <summary>
	/// Printed for an empty or unknown line. It is also printed for a press whose argument matches
	/// neither press case.
	/// </summary>
	const string Commands = "commands: wait S | tap | key | press login|cancel|share|scores|restart|exit | rotate | account on|off | android N | look";

	/// <summary>
	/// Menu and Warning are replaced each time the menu is built. Game and Share stay null until
	/// the game scene is built, and Start sets them back to null.
	/// </summary>
	public static Menu Menu;
	public static GPGWarning Warning;
	public static GameManager Game;
	public static Share Share;
	/// <summary>
	/// Start clears this table, but loading the game scene only adds to it. The menu's login and
	/// cancel entries therefore stay bound to that menu's warning component.
	/// </summary>
	static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action> ();
	/// <summary>
	/// Set through Application.quitting, which Application.Quit raises. Main then stops reading
	/// after the current line.
	/// </summary>
	static bool quit;

	public static void Main () {
		// Subscribed once, before Start, so a quit during any later command ends the loop.
		Application.quitting += () => quit = true;
		Start ();
		string line;
		// Ends at the end of input, when ReadLine returns null, or after a command that made the
		// app quit.
		while (!quit && (line = Console.ReadLine ()) != null) {
			Do (line);
		}
	}

	/// <summary>
	/// A portrait screen with the menu scene loaded as a new world; the game scene is registered.
	/// </summary>
	public static void Start () {
		// Portrait 1080 by 1920; the rotate command swaps these two values.
		Screen.width = 1080;
		Screen.height = 1920;
		Game = null;
		Share = null;
		buttons.Clear ();
		// Each scene is registered as a builder under its name, so any later load of "game" runs
		// BuildGame.
		SceneManager.scenes["menu"] = BuildMenu;
		SceneManager.scenes["game"] = BuildGame;
		// Single mode first empties the engine's objects, behaviours and coroutines.
		SceneManager.LoadScene ("menu", LoadSceneMode.Single);
		// Log holds back the last line so it can fold repeats, so this flush prints "scene menu
		// loaded" now.
		Engine.Flush ();
	}

	static void BuildMenu () {
		var title = new GameObject ("Title").AddComponent<Animator> ();
		title.state = "intro";
		// The intro's only transition is Skip to title_screen. Any other trigger leaves the state
		// as it is.
		title.transitions["Skip"] = "title_screen";
		var camera = new GameObject ("Menu Camera");
		camera.AddComponent<Camera> ();
		// Menu shares the camera's object, so Menu.GetComponent<Camera>() finds that camera.
		Menu = camera.AddComponent<Menu> ();
		Menu.animator = title;
		var warning = Animated ("GPGWarning");
		Warning = warning.AddComponent<GPGWarning> ();
		// The warning is assigned by field before any frame runs, because Start methods run only
		// in the first Engine.Frame.
		new GameObject ("GPG").AddComponent<GPGmanager> ().gpgWarning = Warning;
		buttons["login"] = Warning.BtnTryLogin;
		buttons["cancel"] = Warning.BtnCancel;
	}

	static void BuildGame () {
		var camera = new GameObject ("Game Camera");
		camera.AddComponent<Camera> ();
		Game = camera.AddComponent<GameManager> ();
		// HUD, player and enemy are lists, and each gets one object that carries an Animator.
		Game.HUD.Add (Animated ("HUD"));
		Game.player.Add (Animated ("player"));
		Game.enemy.Add (Animated ("enemy"));
		Game.warning = new GameObject ("warning");
		Game.PowerMeter = new GameObject ("PowerMeter");
		Game.blueline = Animated ("blueline");
		Game.sideDown = new GameObject ("sideDown");
		// Center stays at y 0, so the zone spans −0.5 to 0.5. For example, an offset of 0.3 lands
		// inside it and 0.8 lands outside.
		Game.sideDown.transform.localPosition = new Vector3 (0f, -0.5f, 0f);
		Game.center = new GameObject ("center");
		Game.sideUp = new GameObject ("sideUp");
		Game.sideUp.transform.localPosition = new Vector3 (0f, 0.5f, 0f);
		Game.Song = new GameObject ("Song");
		Game.PerfectHUD = new GameObject ("PerfectHUD");
		// Starts off. SetActive logs only on a change, so turning it on later prints "PerfectHUD
		// on".
		Game.PerfectHUD.SetActive (false);
		// Its Play prints "bip plays" each time it is called.
		Game.bip = new GameObject ("bip").AddComponent<AudioSource> ();
		// Text is a MonoBehaviour here, so each of these joins the engine's behaviours. Setting
		// text prints a line only when the value changes.
		Game.HUDLevel = new GameObject ("HUDLevel").AddComponent<Text> ();
		Game.HUDCurrentScore = new GameObject ("HUDCurrentScore").AddComponent<Text> ();
		Game.HUDFinalLevelScore = new GameObject ("HUDFinalLevelScore").AddComponent<Text> ();
		Game.HUDTotalScore = new GameObject ("HUDTotalScore").AddComponent<Text> ();
		Game.SHARETotalScoreLandscape = new GameObject ("SHARETotalScoreLandscape").AddComponent<Text> ();
		Game.SHARETotalScorePortrait = new GameObject ("SHARETotalScorePortrait").AddComponent<Text> ();
		Share = new GameObject ("Share").AddComponent<Share> ();
		Share.CanvasShareObjLandscape = new GameObject ("CanvasShareObjLandscape");
		// Both share canvases start off, so turning one on logs "… on".
		Share.CanvasShareObjLandscape.SetActive (false);
		Share.CanvasShareObjPortrait = new GameObject ("CanvasShareObjPortrait");
		Share.CanvasShareObjPortrait.SetActive (false);
		// Bound only once the game scene exists. Before that, pressing these four names hits the
		// second press case.
		buttons["share"] = Share.ShareBtnPress;
		buttons["scores"] = Share.CheckScores;
		buttons["restart"] = Game.Restart;
		buttons["exit"] = Game.ExitApp;
	}

	static GameObject Animated (string name) {
		var o = new GameObject (name);
		// Gives the object an Animator, so GetComponent<Animator>() on it succeeds.
		o.AddComponent<Animator> ();
		return o;
	}

	/// <summary>
	/// Counts the seconds in float, as the game's own waits add up Time.deltaTime.
	/// </summary>
	static void Frames (float seconds) {
		// A wait of 0 or less runs no frame. Otherwise frames run until the float sum of 1/30
		// steps reaches seconds.
		for (float t = 0f; t < seconds; t += FrameTime) {
			Engine.Frame (FrameTime);
		}
	}

	/// <summary>
	/// Runs one command, then flushes, so all of its output appears before the next line is read.
	/// </summary>
	public static void Do (string line) {
		// Runs of spaces are ignored; only the first two words are used.
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		var arg = words.Length > 1 ? words[1] : "";
		switch (words.Length > 0 ? words[0] : "") {
		case "wait":
			// float.Parse throws on a missing or non-numeric argument. The invariant culture makes
			// "1.5" parse the same in every locale.
			Frames (float.Parse (arg, CultureInfo.InvariantCulture));
			break;
		case "tap":
			// Engine.Frame clears mouseDown at the end of this frame, so each tap is one click
			// lasting one frame.
			Input.mouseDown = true;
			Engine.Frame (FrameTime);
			break;
		case "key":
			// Down and up fall in separate frames, as in a real key press.
			Input.keysDown.Add (KeyCode.Space);
			Engine.Frame (FrameTime);
			Input.keysUp.Add (KeyCode.Space);
			Engine.Frame (FrameTime);
			break;
		// Guards are tried in order: a bound handler wins, the next case catches game-scene names
		// that are not yet bound, and anything else falls to default.
		case "press" when buttons.ContainsKey (arg):
			buttons[arg] ();
			break;
		case "press" when Array.IndexOf (new[] { "share", "scores", "restart", "exit" }, arg) >= 0:
			Engine.Log ("the game scene is not loaded");
			break;
		case "rotate":
			(Screen.width, Screen.height) = (Screen.height, Screen.width);
			break;
		case "account":
			// Any argument other than "on", including none, removes the account.
			PlayGamesPlatform.DeviceHasAccount = arg == "on";
			break;
		case "android":
			Application.platform = RuntimePlatform.Android;
			// Follows the "API-N" form that EnableIfAndroid.CheckAndroid reads. A non-numeric N
			// makes that parse throw.
			SystemInfo.operatingSystem = "Android OS / API-" + arg;
			break;
		case "look":
			foreach (var o in Engine.objects) {
				var camera = o.GetComponent<Camera> ();
				if (o.activeSelf && camera != null) {
					Engine.Log (o.name + ": size " + camera.orthographicSize + ", at " + o.transform.position);
				}
			}
			Engine.Log ("GPG at " + GPGmanager.GPG.transform.position);
			if (Game != null) {
				// Shown only once the game scene is built: the marker's height, then the zone's
				// lower, center and upper heights.
				Engine.Log ("marker at " + Game.blueline.transform.localPosition.y + ", zone " + Game.sideDown.transform.localPosition.y + " / " + Game.center.transform.localPosition.y + " / " + Game.sideUp.transform.localPosition.y);
			}
			break;
		default:
			Engine.Log (Commands);
			break;
		}
		// A line repeated during the command prints here once, with its "(xN)" count.
		Engine.Flush ();
	}
}
