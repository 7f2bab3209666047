/*
 * Runs a round-based timing game as a state machine driven from Update: mainTimeLine picks the
 * current phase, and each phase moves on after the shared wait timer runs out or after player
 * input. A blue line bounces between ymin and ymax, while a target made of center, sideUp and
 * sideDown bounces at twice that speed. A tap freezes the line, and SelectFate turns its distance
 * from the target into a score of up to 1000. A win raises speed and level and passes through the
 * score screen. A miss or timeout submits the run total to the leaderboard and resets speed and
 * level.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GameManager : MonoBehaviour {
	public float speed = 1f;
	public float ymax = 3f;
	public float ymin = -2.7f;
	public float waitTime = 4f;
	public float warningTime = 1.5f;
	public float VerticalScreenSize = 7f;
	public float HorizontalScreenSize = 3.95f;
	public Vector3 VerticalCameraPosition = new Vector3 (0f, 0f, -10f);
	public Vector3 HorizontalCameraPosition = new Vector3 (0f, 0f, -10f);
	/// <summary>
	/// Static, so it survives across instances. NextLevel and GameOver add each level's score to
	/// it, and FinishRestart clears it only once the level counter is back at 1.
	/// </summary>
	public static float totalScore = 0f;

	/// <summary>
	/// Direction flag for the target group of center, sideUp and sideDown; true moves it up.
	/// </summary>
	private bool otherWay = true;
	/// <summary>
	/// Score for a hit exactly at center. SelectFate scales distances so that the
	/// center-to-sideDown gap maps to this value.
	/// </summary>
	private float MaxScore = 1000f;
	private int HUDLevelNumber = 1;
	/// <summary>
	/// These are the mainTimeLine values that the switch in Update handles for each outcome and for
	/// the score and restart screens.
	/// </summary>
	private int failCaseTimeline = 6;
	private int winCaseTimeline = 4;
	private int perfectCaseTimeline = 5;
	private int ScoreCaseTimeline = 7;
	private int RestartCaseTimeline = 8;
	/// <summary>
	/// Seconds of counted play time that must pass before FinishRestart may show an ad.
	/// </summary>
	private float timeForAds = 25f;

	public List<GameObject> HUD = new List<GameObject> ();
	public List<GameObject> player = new List<GameObject> ();
	public List<GameObject> enemy = new List<GameObject> ();
	public GameObject warning;
	public GameObject PowerMeter;
	public GameObject blueline;
	public GameObject sideDown;
	public GameObject sideUp;
	public GameObject center;
	public GameObject Song;
	public GameObject PerfectHUD;

	public AudioSource bip;

	public Text HUDLevel;
	public Text HUDCurrentScore;
	public Text HUDFinalLevelScore;
	public Text HUDTotalScore;
	public Text SHARETotalScoreLandscape;
	public Text SHARETotalScorePortrait;

	/// <summary>
	/// Every managed object, filled in Start, so that all of them can be hidden at once while an ad
	/// is showing.
	/// </summary>
	private List<GameObject> all = new List<GameObject> ();
	/// <summary>
	/// Shared timer for Wait. NextTimeLine clears it, so each phase measures its delay from zero.
	/// </summary>
	private float wait = 0f;
	private bool way = false;
	private float thisLevelScore = 0f;
	/// <summary>
	/// Current phase: 0 intro, 1 pre-level pause, 2 aiming, 3 result pause, 4 win, 5 perfect, 6
	/// fail, 7 score count, 8 restart.
	/// </summary>
	private int mainTimeLine = 0;
	private Camera mainCamera;
    /// <summary>
    /// Rounded run total as text. ScoreCount sets it, and Share reads it for the share message.
    /// </summary>
    public static string TotalScore = null;
	private float currentTimeForAds = 0f;
	/// <summary>
	/// Set once an ad has been shown. It stops ad time from accumulating and blocks further ads,
	/// and only Start clears it.
	/// </summary>
	private bool StopAds = false;
	/// <summary>
	/// Displayed level score that counts up toward thisLevelScore in ScoreCount.
	/// </summary>
	private float tempScore;

	/// <summary>
	/// Hides the enemies, players, power meter and warning, shows the HUD, and builds the list that
	/// Update hides while an ad plays.
	/// </summary>
	void Start () {
		StopAds = false;
		mainCamera = GetComponent<Camera>();
		Screen.orientation = ScreenOrientation.AutoRotation;
		Advertisement.Initialize ("YOUR_GAME_ID");
		enemy.ForEach (o => o.SetActive (false));
		player.ForEach(o => o.SetActive (false));
		HUD.ForEach(o => o.SetActive (true));
		PowerMeter.SetActive (false);
		warning.SetActive (false);
		all = new List<GameObject>();
		enemy.ForEach (o => all.Add (o));
		player.ForEach(o => all.Add (o));
		HUD.ForEach(o => all.Add (o));
		all.Add (PowerMeter);
		all.Add (warning);
	}

	void Update () {
		// Wider than tall counts as landscape. Camera size and position follow the orientation,
		// and the GPGmanager object is shifted by 0.6 in portrait.
		if (Screen.width > Screen.height) {
			mainCamera.orthographicSize = HorizontalScreenSize;
			mainCamera.transform.position = HorizontalCameraPosition;
			GPGmanager.GPG.transform.position = new Vector3 (0, 0, 0);
		} else {
			mainCamera.orthographicSize = VerticalScreenSize;
			mainCamera.transform.position = VerticalCameraPosition;
			GPGmanager.GPG.transform.position = new Vector3 (0.6f, 0, 0);
		}

		// Ad time counts only in phases below the score screen, and only until an ad has been
		// shown.
		if (mainTimeLine < ScoreCaseTimeline && !StopAds) {
			currentTimeForAds += Time.deltaTime;
		}

		// While an ad plays, everything is hidden and the switch is skipped, so the timeline
		// pauses. Afterwards phase 0 turns the HUD and enemies back on.
		if (Advertisement.isShowing) {
			all.ForEach (o => o.SetActive (false));
		} else {
			switch (mainTimeLine) {
				case 0:
				Song.SetActive (true);
				HUD.ForEach (o => o.SetActive (true));
				HUDLevel.text = "Level " + HUDLevelNumber;
				enemy.ForEach (o => o.SetActive (true));
				player.ForEach (o => o.SetActive (false));
				PowerMeter.SetActive (false);
				// After 2.5 s of intro the players appear and phase 1 begins.
				if (Wait (ref wait, 2.5f)) {
					player.ForEach (o => o.SetActive (true));
					NextTimeLine ();
				}
				break;
				case 1:
				if (Wait (ref wait, 2.4f)) {
					InitLevel ();
				}
				break;
				case 2:
				MoveBlueLine ();
				// The player has waitTime + warningTime seconds to tap, and the warning shows once
				// waitTime has passed. With the defaults the warning appears after 4 s and
				// LastWait ends the run at 5.5 s. A tap inside MoveBlueLine has already switched
				// to phase 3 and cleared the timer, so this Wait only adds one frame to it.
				if (Wait (ref wait, waitTime + warningTime)) {
					LastWait ();
				} else if (wait > waitTime) {
					warning.SetActive (true);
				}
				break;	
				case 3:
				if (Wait (ref wait, 1f)) {
					SelectFate ();
				}
				break;
				case 4:
				if (Wait (ref wait, 2.5f)) {
					NextLevel ();
				}
				break;
				case 5:
				if (Wait (ref wait, 6.5f)) {
					NextLevel ();
				}
				break;
				case 6:
				Song.SetActive (false);
				if (Wait (ref wait, 3f)) {
					GameOver ();
				}
				break;
				case 7:
				// Phase 7 holds until ScoreCount reports that the player dismissed the tally.
				if (ScoreCount ()) {
					Restart ();
				}
				break;
				case 8:
				if (Wait (ref wait, 1f)) {
					FinishRestart ();
				}
				break;
			}

		}

	}

	/// <summary>
	/// Reads the tap that ends aiming, then moves the blue line and the target group by one frame's
	/// step each, reversing them at ymin and ymax.
	/// </summary>
	private void MoveBlueLine () {
		// A tap or Space fires the line's "selected" animation and moves to phase 3. The movement
		// below still runs on this frame.
		if (Input.GetKeyDown (KeyCode.Space) || Input.GetMouseButtonDown (0)) {
			blueline.GetComponent<Animator> ().SetTrigger ("selected");
			NextTimeLine ();
		}

		// The direction flips only after a bound is crossed, so the line can overshoot by up to
		// one frame's step before it turns.
		if (way) {
			if (blueline.transform.localPosition.y > ymax) {
				way = false;
			}
		}

		if (!way) {
			if (blueline.transform.localPosition.y < ymin) {
				way = true;
			}
		}

		if (way) {
			blueline.transform.localPosition = new Vector3 (blueline.transform.localPosition.x, blueline.transform.localPosition.y + (Time.deltaTime * speed), blueline.transform.localPosition.z);
		}
		else {
			blueline.transform.localPosition = new Vector3 (blueline.transform.localPosition.x, blueline.transform.localPosition.y - (Time.deltaTime * speed), blueline.transform.localPosition.z);
		}

		// The target's bounds are checked on center only. sideUp and sideDown move by the same
		// amount, so their offsets from center never change.
		if (otherWay) {
			if (center.transform.localPosition.y > ymax) {
				otherWay = false;
			}
		}

		if (!otherWay) {
			if (center.transform.localPosition.y < ymin) {
				otherWay = true;
			}
		}

		// The target moves at twice the blue line's speed.
		var sp = Time.deltaTime * speed * 2;

		if (otherWay) {
			center.transform.localPosition = new Vector3 (center.transform.localPosition.x, center.transform.localPosition.y + sp, center.transform.localPosition.z);
			sideUp.transform.localPosition = new Vector3 (sideUp.transform.localPosition.x, sideUp.transform.localPosition.y + sp, sideUp.transform.localPosition.z);
			sideDown.transform.localPosition = new Vector3 (sideDown.transform.localPosition.x, sideDown.transform.localPosition.y + sp, sideDown.transform.localPosition.z);
		} else {
			center.transform.localPosition = new Vector3 (center.transform.localPosition.x, center.transform.localPosition.y - sp, center.transform.localPosition.z);
			sideUp.transform.localPosition = new Vector3 (sideUp.transform.localPosition.x, sideUp.transform.localPosition.y - sp, sideUp.transform.localPosition.z);
			sideDown.transform.localPosition = new Vector3 (sideDown.transform.localPosition.x, sideDown.transform.localPosition.y - sp, sideDown.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Adds deltaTime to the caller's timer and returns true once it reaches seconds, resetting it
	/// to zero. The frame that returns true adds no time; at 60 fps a 2.5 s wait ends after about
	/// 150 frames.
	/// </summary>
	private bool Wait (ref float timed, float seconds) {
		if (timed < seconds) {
			timed += Time.deltaTime;
			return false;
		} else {
			timed = 0;
			return true;
		}
	}

	/// <summary>
	/// Timeout path: the score becomes zero, the aiming objects and players are hidden, the fail
	/// animations play, and the game jumps to phase 6.
	/// </summary>
	private void LastWait() {
		thisLevelScore = 0f;
		PowerMeter.SetActive (false);
		warning.SetActive (false);
		player.ForEach(o => o.SetActive (false));
		enemy.ForEach(o => o.GetComponent<Animator> ().SetTrigger("fail"));
		HUD.ForEach(o => o.GetComponent<Animator> ().SetBool("perfect", false));
		HUD.ForEach(o => o.GetComponent<Animator> ().SetBool("gameover", true));
		NextTimeLine (failCaseTimeline);
	}

	private void SelectFate(){
		PowerMeter.SetActive (false);
		warning.SetActive (false);

		var bluY = blueline.transform.localPosition.y;
		var cenY = center.transform.localPosition.y;
		var suY = sideUp.transform.localPosition.y;
		var sdY = sideDown.transform.localPosition.y;
		// Measures the distance from the line to the edge on its far side: above center it is
		// sideUp minus the line, at or below center it is the line minus sideDown. A line nearer
		// center scores more, and a line beyond an edge goes negative.
		var score = bluY > cenY ? suY - bluY : bluY - sdY;
		// Divides by the center-to-sideDown gap so that this gap equals MaxScore. Example: cenY 0,
		// sdY -0.5, suY 0.5 and the line at 0.2 give (0.5 - 0.2) / (0.5 / 1000) = 600.
		thisLevelScore = Mathf.Round (score / ((cenY - sdY) / MaxScore));
		// Misses outside the target clamp to 0, which selects the fail branch below.
		thisLevelScore = thisLevelScore < 0 ? 0f : thisLevelScore;
		HUDCurrentScore.text = ""+thisLevelScore;

		// Above 900 is perfect (phase 5, the longer 6.5 s wait), any other positive score is a win
		// (phase 4), and zero fails (phase 6).
		if (thisLevelScore > 900) {
			PerfectHUD.SetActive (true);
			enemy.ForEach(o => o.GetComponent<Animator> ().SetBool("perfect", true));
			player.ForEach(o => o.GetComponent<Animator> ().SetTrigger("throw"));
			enemy.ForEach(o => o.GetComponent<Animator> ().SetTrigger("hit"));
			HUD.ForEach(o => o.GetComponent<Animator> ().SetBool("perfect", true));
			HUD.ForEach(o => o.GetComponent<Animator> ().SetBool("gameover", false));
			NextTimeLine (perfectCaseTimeline);
		} else if (thisLevelScore > 0f) {
			PerfectHUD.SetActive (false);
			player.ForEach(o => o.GetComponent<Animator> ().SetTrigger("throw"));
			enemy.ForEach(o => o.GetComponent<Animator> ().SetBool("perfect", false));
			enemy.ForEach(o => o.GetComponent<Animator> ().SetTrigger("hit"));
			HUD.ForEach(o => o.GetComponent<Animator> ().SetBool("perfect", false));
			HUD.ForEach(o => o.GetComponent<Animator> ().SetBool("gameover", false));
			NextTimeLine (winCaseTimeline);
		} else {
			PerfectHUD.SetActive (false);
			player.ForEach(o => o.SetActive (false));
			enemy.ForEach(o => o.GetComponent<Animator> ().SetTrigger("fail"));
			HUD.ForEach(o => o.GetComponent<Animator> ().SetBool("perfect", false));
			HUD.ForEach(o => o.GetComponent<Animator> ().SetBool("gameover", true));
			NextTimeLine (failCaseTimeline);
		}
	}

	/// <summary>
	/// Adds the level score to the total and raises speed by 0.5 per level. From the default speed
	/// of 1, level 3 runs at 2.
	/// </summary>
	private void NextLevel () {
		totalScore += thisLevelScore;
		speed += 0.5f;
		HUDLevelNumber += 1;
		HUD.ForEach (o => o.GetComponent<Animator> ().SetTrigger ("go"));
		NextTimeLine (ScoreCaseTimeline);
	}

	/// <summary>
	/// Adds the last level score, which is zero on a fail, and sends the run total truncated to
	/// long to the leaderboard. Because it sets the level back to 1, FinishRestart then clears the
	/// total.
	/// </summary>
	private void GameOver() {
		totalScore += thisLevelScore;
		GPGmanager.GPG.AddScoreToLeaderboard ((long)totalScore);
		speed = 1f;
		HUDLevelNumber = 1;
		HUD.ForEach(o => o.GetComponent<Animator> ().SetTrigger("go"));
		NextTimeLine (ScoreCaseTimeline);
	}

	/// <summary>
	/// Leaves the score screen for phase 8.
	/// </summary>
	public void Restart(){
		HUD.ForEach(o => o.GetComponent<Animator> ().SetTrigger("go"));
		NextTimeLine (RestartCaseTimeline);
	}

	private void FinishRestart () {
		// Level 1 here means GameOver just ran, so the total is cleared. After a win the total
		// carries into the next level.
		if (HUDLevelNumber == 1) {
			totalScore = 0f;
		}
		enemy.ForEach(o => o.SetActive (false));
		HUD.ForEach(o => o.GetComponent<Animator> ().SetTrigger("go"));
		// An ad shows only when the total is zero, as at the start of a fresh run, after more than
		// timeForAds seconds of counted play, and at most once in this object's lifetime.
		if(totalScore == 0f && !StopAds && currentTimeForAds > timeForAds){
			Advertisement.Show();
			StopAds = true;
		}
		NextTimeLine (0);
	}
		
	/// <summary>
	/// Counts the level score up on screen and refreshes every score text. It returns true only for
	/// a tap that comes after the count has finished; a tap during the count jumps straight to the
	/// final value.
	/// </summary>
	private bool ScoreCount(){
		
		if (thisLevelScore >= 0) {
			var before = tempScore;
			// The step is thisLevelScore per second, so the count takes about one second whatever
			// the score. The bip sound plays on each frame in which the shown value rises.
			tempScore = Mathf.MoveTowards (tempScore, thisLevelScore, Time.deltaTime * thisLevelScore);
			if (tempScore > before) {
				bip.Play ();
			}
		} else {
			tempScore = 0;
		}

		HUDFinalLevelScore.text = "Score: " + Mathf.Round (tempScore);
		HUDTotalScore.text = "TOTAL\n" + Mathf.Round (totalScore);
        TotalScore = Mathf.Round(totalScore).ToString();
		SHARETotalScoreLandscape.text = TotalScore;
		SHARETotalScorePortrait.text = TotalScore;

		if (Input.GetKeyUp (KeyCode.Space) || Input.GetMouseButtonDown (0) && thisLevelScore > 0) {
			if (tempScore < thisLevelScore){
				tempScore = thisLevelScore;
				HUDFinalLevelScore.text = "Score: " + tempScore;
				return false;
			}else{
				tempScore = 0;
				return true;
			}
		} else {
			return false;		
		}
	}

	/// <summary>
	/// Shows the power meter, places the blue line at a random height between ymin and ymax, and
	/// moves to aiming in phase 2.
	/// </summary>
	private void InitLevel () {
		PowerMeter.SetActive (true);
		blueline.transform.localPosition = new Vector3 (blueline.transform.localPosition.x, UnityEngine.Random.Range (ymin, ymax), blueline.transform.localPosition.z);
		NextTimeLine();
	}

	/// <summary>
	/// Every phase change clears the shared wait timer, so the next phase's Wait starts from zero.
	/// </summary>
	private void NextTimeLine(int customTimeline){
		wait = 0;
		mainTimeLine = customTimeline;
	}

	/// <summary>
	/// Steps to the following phase. Phases 0 and 1 use it, and so does the tap during aiming.
	/// </summary>
	private void NextTimeLine(){
		wait = 0;
		mainTimeLine++;
	}

	public void ExitApp () {
		Application.Quit ();
	}
}
