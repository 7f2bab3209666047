using UnityEngine;
using UnityEngine.UI;
public class GPGWarning : MonoBehaviour {


	Animator anim;

	public bool isShowing;

	public bool UserCancel;
	// Use this for initialization
	void Start () {
		// Show and both buttons need an Animator on this same object.
		anim = GetComponent<Animator> ();
	}
	
	public void Show()
	{
		isShowing = true;
		anim.SetTrigger ("open");
	}

	public void BtnTryLogin()
	{
		if (GPGmanager.GPG.Login ()) {
			anim.SetTrigger ("close");
			isShowing = false;
		} else {
			// A failed or unfinished attempt fires the open trigger again and leaves the panel
			// showing; GPGmanager closes it once the sign-in succeeds.
			Show ();
		}
	}

	public void BtnCancel()
	{
		anim.SetTrigger ("close");
		UserCancel = true;
		isShowing = false;
	}
}
