/*
 * Handles the score screen's share and leaderboard buttons. When EnableIfAndroid.CheckAndroid
 * returns true, sharing shows a score canvas that matches the orientation, captures a screenshot,
 * hides the canvas and opens an Android share chooser with the image and score text. Otherwise it
 * opens a web share URL carrying the same text. The isProcessing flag blocks overlapping captures
 * until the app has focus again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class Share : MonoBehaviour {
	public GameObject CanvasShareObjLandscape;
	public GameObject CanvasShareObjPortrait;

	/// <summary>
	/// True from the start of ShareScreenshot until focus returns, so repeated presses start no
	/// second coroutine.
	/// </summary>
	private bool isProcessing;
	private bool isFocus = false;

	public void ShareBtnPress()
	{
		if (EnableIfAndroid.CheckAndroid (16, 25, false, false)) {
			if (!isProcessing) {
				StartCoroutine (ShareScreenshot ());
			}
		} else {
			Application.OpenURL ("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL ("MY SCORE:" + GameManager.TotalScore + ", Can you beat me?  try it at http://DorreNex.example #DorreNex #game"));
		}
	}

	public void CheckScores(){
		GPGmanager.GPG.LeaderBoardUI ();
	}

	IEnumerator ShareScreenshot(){

		isProcessing = true;

		if (Screen.width > Screen.height) {
		CanvasShareObjLandscape.SetActive (true);
		} else {
			CanvasShareObjPortrait.SetActive (true);
		}

		// Waits for the frame that draws the canvas plus a short pause, so the capture includes
		// it. Realtime waits keep running even when timeScale is zero.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSecondsRealtime(0.2f);

		// Supersize 2 doubles the capture resolution. On a device a relative file name is written
		// under persistentDataPath, the same path built below, and the one-second wait gives the
		// file time to be written.
		ScreenCapture.CaptureScreenshot("screenshot.png", 2);
		string destination = Path.Combine(Application.persistentDataPath, "screenshot.png");

		yield return new WaitForSecondsRealtime(1f);

		CanvasShareObjLandscape.SetActive (false);
		CanvasShareObjPortrait.SetActive (false);
		yield return new WaitForSecondsRealtime(0.1f);
		yield return new WaitForEndOfFrame();

		if(!Application.isEditor)
		{
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("setType", "image/png");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "MY SCORE:" + GameManager.TotalScore + ", Can you beat me?  try it at http://DorreNex.example #DorreNex #game");

			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your new score");
			currentActivity.Call ("startActivity", jChooser);

			yield return new WaitForSecondsRealtime(1f);
		}

		// The app loses focus while the chooser is open, so this waits until it is back in front
		// before another share can start.
		yield return new WaitUntil(() => (isFocus));
		isProcessing = false;
	}

	void OnApplicationFocus(bool focus){
		isFocus = focus;
	}
}
