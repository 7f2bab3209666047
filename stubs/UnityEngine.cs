// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): not the
// engine. It holds the objects, runs the player loop when the host calls Engine.Frame, and stands for
// the renderer by printing a line for each visible change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		static readonly List<IEnumerator> routines = new List<IEnumerator> ();
		public static Action<string> Output = Console.WriteLine;
		static string lastLine;
		static int lastCount;

		/// <summary>
		/// The screen: prints a line, folding a repeated line into a count shown once another line
		/// comes or Flush is called.
		/// </summary>
		public static void Log (string line) {
			if (line == lastLine) {
				lastCount++;
				return;
			}
			Flush ();
			lastLine = line;
			lastCount = 1;
		}

		public static void Flush () {
			if (lastLine != null) {
				Output (lastCount > 1 ? lastLine + " (x" + lastCount + ")" : lastLine);
			}
			lastLine = null;
		}

		/// <summary>
		/// Empties the world, as loading a scene alone does.
		/// </summary>
		public static void Clear () {
			objects.Clear ();
			behaviours.Clear ();
			routines.Clear ();
		}

		/// <summary>
		/// One frame of the player loop: Start (then OnApplicationFocus) once, Update, the coroutines
		/// whose wait is over, then the frame's input is cleared.
		/// </summary>
		public static void Frame (float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			foreach (var b in behaviours.ToArray ()) {
				if (b.gameObject.activeSelf && !b.started) {
					b.started = true;
					Send (b, "Start");
					Send (b, "OnApplicationFocus", true);
				}
			}
			foreach (var b in behaviours.ToArray ()) {
				if (b.gameObject.activeSelf) {
					Send (b, "Update");
				}
			}
			foreach (var r in routines.ToArray ()) {
				if (!(r.Current is CustomYieldInstruction y && y.keepWaiting) && !r.MoveNext ()) {
					routines.Remove (r);
				}
			}
			Input.keysDown.Clear ();
			Input.keysUp.Clear ();
			Input.mouseDown = false;
		}

		static void Send (MonoBehaviour b, string message, params object[] args) {
			var method = b.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke (b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void Run (IEnumerator routine) {
			if (routine.MoveNext ()) {
				routines.Add (routine);
			}
		}
	}

	public class GameObject {
		public string name;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		readonly List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public void SetActive (bool value) {
			if (value != activeSelf) {
				Engine.Log (name + (value ? " on" : " off"));
			}
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add (component);
			if (component is MonoBehaviour b) {
				Engine.behaviours.Add (b);
			}
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}
	}

	public class Component {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void StartCoroutine (IEnumerator routine) {
			Engine.Run (routine);
		}
	}

	/// <summary>
	/// No hierarchy: the local position is the position.
	/// </summary>
	public class Transform : Component {
		public Vector3 position;
		public Vector3 localPosition { get => position; set => position = value; }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString () => "(" + x + ", " + y + ", " + z + ")";
	}

	public class Camera : Component {
		public float orthographicSize;
	}

	public class AudioSource : Component {
		public void Play () {
			Engine.Log (gameObject.name + " plays");
		}
	}

	/// <summary>
	/// Stands for the animation controller: a current state, and the state each trigger leads to,
	/// filled in by the host. A trigger with no entry leaves the state as it is.
	/// </summary>
	public class Animator : Component {
		public string state = "";
		public readonly Dictionary<string, string> transitions = new Dictionary<string, string> ();
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetTrigger (string name) {
			Engine.Log (gameObject.name + " trigger " + name);
			state = transitions.GetValueOrDefault (name, state);
		}

		public void SetBool (string name, bool value) {
			if (bools.GetValueOrDefault (name) != value) {
				Engine.Log (gameObject.name + " " + name + " " + value);
			}
			bools[name] = value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) {
			return new AnimatorStateInfo (state);
		}
	}

	public struct AnimatorStateInfo {
		readonly string state;

		public AnimatorStateInfo (string state) {
			this.state = state;
		}

		public bool IsName (string name) => name == state;
	}

	public enum ScreenOrientation { AutoRotation }

	public static class Screen {
		public static int width = 1080, height = 1920;
		public static ScreenOrientation orientation;
	}

	public static class Time {
		public static float deltaTime, realtimeSinceStartup;
	}

	public enum KeyCode { Space = 32 }

	/// <summary>
	/// The host sets this frame's input; the frame clears it.
	/// </summary>
	public static class Input {
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> (), keysUp = new HashSet<KeyCode> ();
		public static bool mouseDown;

		public static bool GetKeyDown (KeyCode key) => keysDown.Contains (key);
		public static bool GetKeyUp (KeyCode key) => keysUp.Contains (key);
		public static bool GetMouseButtonDown (int button) => button == 0 && mouseDown;
	}

	public static class Mathf {
		public static float Round (float f) => (float)Math.Round (f);

		public static float MoveTowards (float current, float target, float maxDelta) {
			return Math.Abs (target - current) <= maxDelta ? target : current + Math.Sign (target - current) * maxDelta;
		}
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();

		public static float Range (float minInclusive, float maxInclusive) {
			return minInclusive + (float)random.NextDouble () * (maxInclusive - minInclusive);
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application {
		public static bool isEditor;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string persistentDataPath = "/data/files";
		public static event Action quitting;

		public static void Quit () {
			Engine.Log ("quit");
			quitting?.Invoke ();
		}

		public static void OpenURL (string url) {
			Engine.Log ("open " + url);
		}
	}

	public static class SystemInfo {
		public static string operatingSystem = Environment.OSVersion.ToString ();
	}

	public static class WWW {
		public static string EscapeURL (string s) => WebUtility.UrlEncode (s);
	}

	/// <summary>
	/// No file is written.
	/// </summary>
	public static class ScreenCapture {
		public static void CaptureScreenshot (string filename, int superSize) {
			Engine.Log ("screenshot " + filename + " x" + superSize);
		}
	}

	public abstract class CustomYieldInstruction {
		public abstract bool keepWaiting { get; }
	}

	public class WaitForEndOfFrame { }

	public class WaitForSecondsRealtime : CustomYieldInstruction {
		readonly float until;

		public WaitForSecondsRealtime (float time) {
			until = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public class WaitUntil : CustomYieldInstruction {
		readonly Func<bool> predicate;

		public WaitUntil (Func<bool> predicate) {
			this.predicate = predicate;
		}

		public override bool keepWaiting => !predicate ();
	}

	/// <summary>
	/// Hands each call to the active platform, which the sign-in plugin sets.
	/// </summary>
	public static class Social {
		public static ISocialPlatform Active;
		public static ILocalUser localUser => Active.localUser;

		public static void ReportScore (long score, string board, Action<bool> callback) {
			Active.ReportScore (score, board, callback);
		}

		public static void ShowLeaderboardUI () {
			Active.ShowLeaderboardUI ();
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
		void ShowLeaderboardUI ();
	}

	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		string value;

		public string text {
			get => value;
			set {
				if (value != this.value) {
					Engine.Log (gameObject.name + ": " + value.Replace ("\n", " / "));
				}
				this.value = value;
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	/// <summary>
	/// Scenes are not written: each is a builder that the host registers under the scene's name.
	/// </summary>
	public static class SceneManager {
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();

		public static void LoadScene (string sceneName, LoadSceneMode mode) {
			if (mode == LoadSceneMode.Single) {
				Engine.Clear ();
			}
			Engine.Log ("scene " + sceneName + " loaded");
			scenes[sceneName] ();
		}
	}
}
