/*
 * Drives the ball-switch cooldown gauge and its two buttons. While the game is PLAYING and a
 * second ball exists (secondBallId not -1), Update subtracts elapsed Time.time from currentTime
 * and fills the gauge as one minus the remaining fraction. When the count reaches zero, or
 * ForceToBeAvailable is called, both buttons become interactable, and an animation trigger and a
 * sound play. Pressing the switch or calling a ball back reads the current ball's cooldown for its
 * level, restarts the countdown, and disables the buttons and swiping. The first instance to Start
 * becomes the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallSwitchIndicator : MonoBehaviour
{
	static BallSwitchIndicator _instance;

	public static BallSwitchIndicator Instance {
		get {
			return _instance;
		}
	}

	public float coolDownTime = 5f;

	
	/// <summary>
	/// Full length of the current cooldown, used as the divisor for the gauge fill.
	/// </summary>
	float ballTime;

	Image coolDownGauge;
	Button ballSwitchButton;
	Button ballSwitchButtonImage;

	float currentTime;
	/// <summary>
	/// Refreshed every frame, including frames that are not PLAYING, so time spent outside play is
	/// never subtracted later as one large step.
	/// </summary>
	float lastCountingTime;
	bool countingFlag;
	float normalizedTime;

	Animator animator;

	void Awake ()
	{
		coolDownGauge = transform.FindChild ("Gauge").GetComponent<Image> ();
		ballSwitchButton = transform.FindChild ("Button").GetComponent<Button> ();
		ballSwitchButtonImage = transform.FindChild ("ButtonImage").GetComponent<Button> ();
		animator = GetComponent<Animator> ();
	}

	void Start ()
	{
		// Only the first instance to start registers; later instances still run but are not
		// reachable through Instance.
		if (_instance == false) {
			_instance = this;
		}
		SetCoolDown (coolDownTime);
		setInterActable (false);
		PauseCountDown ();
		coolDownGauge.fillAmount = normalizedTime;
	}

	/// <summary>
	/// Resets to a full cooldown with an empty gauge but does not start counting; StartCountDown
	/// must follow. Only the main button is disabled here.
	/// </summary>
	public void SetCoolDown (float pBallTime)
	{

		ballTime = pBallTime;

		currentTime = ballTime;
		normalizedTime = 0f;
		ballSwitchButton.interactable = false;

	}

	public void StartCountDown ()
	{
		countingFlag = true;
	}

	public void PauseCountDown ()
	{
		countingFlag = false;
	}

	public void ResumeCountDown ()
	{
		countingFlag = true;
	}


	// Update is called once per frame
	void Update ()
	{
		if (MainGameCtrl.instance.state != MainGameCtrl.GAME_STATE.PLAYING) {
			lastCountingTime = Time.time;
			return;
		}

		// Checked every PLAYING frame while tutorial 2 is not marked done, the wave is 7, no
		// tutorial is showing and a second ball exists. The button is made ready, and the pointer
		// goes to UISpaceholder1 shifted +10 z and -3 x, converted to screen coordinates.
		if (!Game.instance.playerData.tutorialDone [2] && StageManager.Instance.waveCnt == 7 && !TutorialManager.Instance.IsShowingTutorial && Game.instance.playerData.secondBallId != -1) {
			ForceToBeAvailable ();
			var t = GameObject.Find ("UISpaceholder1").transform.position;
			t.z += 10;
			t.x -= 3;
			var screenPos = (Vector2)Camera.main.WorldToScreenPoint (t);
			TutorialManager.Instance.ShowTutorial (screenPos, 2);
			StartCoroutine (TutorialManager.Instance.ShowTutorialWithoutTargetLater (1, 19, false));
		}

		if (countingFlag && Game.instance.playerData.secondBallId != -1 && currentTime > 0) {
			currentTime -= (Time.time - lastCountingTime);

			// Example: ballTime 5, currentTime 5, and a 0.5 s step leaves 4.5 and a fill of 0.1.
			normalizedTime = 1.0f - (currentTime / ballTime);

			// Overshoot is clamped so the gauge ends exactly full. The ready effects fire once,
			// because the outer check needs currentTime above zero.
			if (currentTime <= 0) {
				currentTime = 0;
				normalizedTime = 1f;
				countingFlag = false;
				setInterActable (true);
				animator.SetTrigger ("TRIGGER_BALL_SWITCH");
				AudioManager.Instance.PlaySfx ("ballready_demo3");
			}
		}
		lastCountingTime = Time.time;
		coolDownGauge.fillAmount = normalizedTime;
	
	}

	public void ForceToBeAvailable ()
	{
			currentTime = 0;
			normalizedTime = 1f;
			countingFlag = false;
			setInterActable (true);
			animator.SetTrigger ("TRIGGER_BALL_SWITCH");
			AudioManager.Instance.PlaySfx ("ballready_demo3");
			lastCountingTime = Time.time;
			coolDownGauge.fillAmount = normalizedTime;
	}

	public void OnBallSwitchButtonPressed ()
	{

		// Presses are ignored while time is frozen, when the player has no hp left, or when there
		// is no current ball.
		if (Time.timeScale == 0) {
			return;
		}
		if (PlayerCtrl.Instance.hp <= 0) {
			return;
		}
		BallCtrl ball = PlayerCtrl.Instance.getCurrentBall ();
		if (ball == null) {
			return;
		}

		Game.instance.stagePlayData.lastSwitchWave = StageManager.Instance.waveCnt;

		//改变BALL switch 的冷却时间，20150802
		coolDownTime = ball.readyCoolDown [ball.level];
		SetCoolDown (coolDownTime);

		StartCountDown ();
		setInterActable (false);
		// Swiping is turned off here and is not turned back on in this class.
		MainGameCtrl.instance.canSwipe = false;
		//swip prevention

		PlayerCtrl.Instance.switchBall ();

		StageManager.Instance.waveLogData.switchCnt++;

		var keyValues = new System.Collections.Generic.Dictionary<string, object> ();
		keyValues.Add ("waveCnt", StageManager.Instance.waveCnt.ToString ());
		keyValues.Add ("switchCnt", StageManager.Instance.waveLogData.switchCnt.ToString ());
		EventLog.SaveWithParameters (EventLog.EventType.SwitchBall, keyValues);
	}

	public void OnCallbackBall ()
	{
		BallCtrl ball = PlayerCtrl.Instance.getCurrentBall ();
		if (ball == null) {
			return;
		}

		//改变BALL switch 的冷却时间，20150802
		coolDownTime = ball.readyCoolDown [ball.level];
		SetCoolDown (coolDownTime);

		StartCountDown ();
		setInterActable (false);
		MainGameCtrl.instance.canSwipe = false;
		//swip prevention

		PlayerCtrl.Instance.CallBackBall ();
	}

	public void setInterActable (bool interactable)
	{
		ballSwitchButton.interactable = interactable;
		ballSwitchButtonImage.interactable = interactable;
	}


}
