using UnityEngine;

/// <summary>
/// The player in a run: hp and two balls (the first two BallCtrl among its children), the current
/// one in play and the second one waiting.
/// </summary>
public class PlayerCtrl : MonoBehaviour
{
	public int hp = 100;

	private BallCtrl currentBall;
	private BallCtrl secondBall;

	private static PlayerCtrl _instance;
	public static PlayerCtrl Instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	public BallCtrl getCurrentBall()
	{
		if (currentBall == null) {
			BallCtrl[] balls = GetComponentsInChildren<BallCtrl>(true);
			currentBall = balls.Length > 0 ? balls[0] : null;
			secondBall = balls.Length > 1 ? balls[1] : null;
		}
		return currentBall;
	}

	/// <summary>
	/// The waiting ball comes into play and the current one waits (hidden).
	/// </summary>
	public void switchBall()
	{
		if (getCurrentBall() == null || secondBall == null) return;
		BallCtrl ball = currentBall;
		currentBall = secondBall;
		secondBall = ball;
		secondBall.gameObject.SetActive(false);
		currentBall.gameObject.SetActive(true);
		Debug.Log("switchBall: " + currentBall.name);
	}

	/// <summary>
	/// The current ball returns to the player.
	/// </summary>
	public void CallBackBall()
	{
		if (getCurrentBall() == null) return;
		currentBall.transform.localPosition = Vector3.zero;
		Debug.Log("CallBackBall: " + currentBall.name);
	}
}
