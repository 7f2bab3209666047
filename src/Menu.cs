/*
 * Runs the title screen. The camera size follows orientation every frame, and a GPGmanager login
 * runs on the first Update. A tap after the first second skips the intro animation, or on the
 * title state loads the game scene additively and hides this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {
	public Animator animator;
	public float VerticalScreenSize = 9f;
	public float HorizontalScreenSize = 5f;

	private Camera mainCamera;
	private bool logged = false;
	private bool firstframe = false;
	private float timeon = 0f;

	void Start () {
		mainCamera = GetComponent<Camera>();
	}
	
	void Update () {
		if (Screen.width > Screen.height) {
			mainCamera.orthographicSize = HorizontalScreenSize;
		} else {
			mainCamera.orthographicSize = VerticalScreenSize;
		}

		// Login runs once, on the first frame.
		if (!firstframe) {
			logged = GPGmanager.GPG.Login ();
			firstframe = true;
		}

		timeon += Time.deltaTime;

		if (Input.GetKeyDown (KeyCode.Space) || Input.GetMouseButtonDown (0)) {
			if (timeon > 1f) {
				// Taps are ignored while the GPGmanager warning is showing. If the player is not
				// logged in and has not cancelled, a tap shows that warning instead of starting
				// the game.
				if (!GPGmanager.GPG.gpgWarning.isShowing) {
					if (animator.GetCurrentAnimatorStateInfo (0).IsName ("title_screen")) {
						if (GPGmanager.GPG.logged || GPGmanager.GPG.gpgWarning.UserCancel) {
							SceneManager.LoadScene ("game", LoadSceneMode.Additive);
							this.gameObject.SetActive (false);
						} else {
							GPGmanager.GPG.gpgWarning.Show ();
						}
					} else {
						animator.SetTrigger ("Skip");
					}
				}
			}
		}
	}
}
