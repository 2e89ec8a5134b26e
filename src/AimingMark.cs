/*
 * Places a UI lock-on marker at a screen point on the screen-space canvas and plays lock and
 * unlock animations through the Animator. AimAt moves the marker, triggers lock-on and schedules
 * an unlock one second later. IsVacent reports whether a target ball is stored.
 */
using UnityEngine;
using System.Collections;

public class AimingMark : MonoBehaviour
{
	[HideInInspector]
	public Transform tr;
	Animator animator;
	BallCtrl target;

	private Canvas canvas;

	void Awake ()
	{
		tr = transform;
		animator = GetComponent<Animator> ();
		canvas = GameObject.Find ("ScreenUI_Canvas").GetComponent<Canvas> ();
	}

	void Update ()
	{
	}

	public void AimAt (Vector2 screenPos)
	{
		// With no ball passed, the stored target stays as it was and only the lock-on animation
		// plays.
		LockOn ();
		Vector3 screenCenter = new Vector3 (Screen.width / 2f, Screen.height / 2f, 0);
		Vector3 offset = (Vector3)screenPos - screenCenter;
		offset.z = 0;
		// Example: on a 1080x1920 screen with scaleFactor 2, a point at (740, 960) gives offset
		// (200, 0), then (100, 0) canvas units.
		offset /= canvas.scaleFactor;
		tr.localPosition = offset;

		// Each call restarts the one-second unlock, so the newest aim holds for its full second.
		StopAllCoroutines ();
		StartCoroutine (UnlockCoroutine ());
	}

	IEnumerator UnlockCoroutine ()
	{
		yield return new WaitForSeconds (1F);
		Unlock ();
	}

	public bool IsVacent ()
	{
		return target == null;
	}

	public void LockOn (BallCtrl ball = null)
	{
		if (ball) {
			target = ball;
		}
		animator.SetTrigger ("Trigger_LockOn");
	}

	public void Unlock ()
	{
		target = null;
		animator.SetTrigger ("Trigger_Unlock");
	}
}
