/*
 * Shows a prompt asking the player to rate the app. CanShowRatePanel gates it, and ShowPanel fires
 * the parent Animator and, one second later, this object's own Animator. Either answer sets
 * playerData.rateFlag to 1, which makes CanShowRatePanel return false from then on. The answer is
 * saved, logged as "1" or "0", and the panel is hidden; a yes also opens the store page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RateScript : MonoBehaviour 
{
	private Animator panelAnimator;
	public const string RATE_URL = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID";
	public const string RATE_URL_OLD = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_STORE_ID";
	
	static private RateScript _instance;
	static public RateScript instance
	{
		get { return _instance; }
	}
	
	// Use this for initialization
	void Awake() 
	{
		_instance = this;
	}
	
	void Start() 
	{
		Init();
		
		// panelAnimator is cached after Init and before the panel deactivates itself, so ShowPanel
		// can trigger it later.
		panelAnimator = transform.parent.GetComponent<Animator>();
		
		DeactivePanel();
	}

	void Update()
	{
	}

	public void Init()
	{
		transform.Find("Desc").GetComponent<Text>().text = LocalizationManager.dictionary["rate_description"];
	}
	
	
	public void DeactivePanel() 
	{
		gameObject.SetActive(false);
	}
	
	public void ActivePanel() 
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Determines whether this instance can show rate panel.
	/// </summary>
	/// <returns><c>true</c> if this instance can show rate panel; otherwise, <c>false</c>.</returns>
	public bool CanShowRatePanel() {
		// Every condition must pass: not yet answered, freeCoinCount above 1, playCount above 3 (3
		// fails, 4 passes), home interactive, no pending notification, and highest unlocked stage
		// above 10.
		if(Game.instance.playerData.rateFlag == 1 || Game.instance.playerData.freeCoinCount <= 1 || Game.instance.playerData.playCount <= 3 
		   || !Game.instance.IsHomeInteractive() || NotificationCtrl.Instance.hasNotification() || Game.instance.GetHighestUnlocked() <= 10)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Shows the panel. 弹出评价提示
	/// </summary>
	public void ShowPanel()
	{
		Init();
		panelAnimator.SetTrigger("Trigger_show_rate");

		StartCoroutine(CrossFadeToRateAnimation());
	}

	private IEnumerator CrossFadeToRateAnimation(){
		yield return new WaitForSeconds(1f);
		GetComponent<Animator>().SetTrigger("RateActivate");
	}

	public void OnClickNo()
	{
		Game.instance.playerData.rateFlag = 1;
		Game.instance.saveLocalUserData();
		new EventLogData().SaveEventData(EventLogData.EventType.RateUs, "0");
		
		
		panelAnimator.SetTrigger("Trigger_hide_rate");
		GetComponent<Animator>().CrossFade("Default", 0);
	}
	
	public void OnClickYes()
	{
		Game.instance.playerData.rateFlag = 1;
		Game.instance.saveLocalUserData();
		new EventLogData().SaveEventData(EventLogData.EventType.RateUs, "1");
		
		
		panelAnimator.SetTrigger("Trigger_hide_rate");
		GetComponent<Animator>().CrossFade("Default", 0);
		
		StartCoroutine(OpenRatePage());
	}

	/// <summary>
	/// Takes effect only when started through StartCoroutine, as in OnClickYes. After 0.3 s it
	/// opens the older store URL when the iOS version is below 7, and the current one otherwise.
	/// </summary>
	public IEnumerator OpenRatePage()
	{
		yield return new WaitForSeconds(0.3f);
		
		if (Common.getIOSVersion() < 7f)
		{
			Application.OpenURL(RATE_URL_OLD);
		}
		else 
		{
			Application.OpenURL(RATE_URL);
		}
	}
	
	
	
	
	
	
}
