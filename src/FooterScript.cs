/*
 * Switches the home screen's footer between the home, stage-flow and powerup tabs. Awake caches
 * the sibling panels under the same parent, the background, the home camera and the parent
 * Animator. Start then opens the home or stage view chosen by Game.instance.stagePlayData.nextTag;
 * any other tag opens neither. currentTag remembers the shown tab, so DisplayHome and
 * DisplayPowerup skip their setup when that tab is already current. It starts as OTHER, so the
 * first DisplayHome call always runs its setup.
 */
using UnityEngine;


public class FooterScript : MonoBehaviour 
{
	public Transform canvasBgTransform;

	GameObject panelFade;
	GameObject panelBall;
	GameObject homeBg;
	GameObject panelHome;
	GameObject homeCamera;
	EndlessResumeMenu endlessResumeMenu;
	Transform panelTransport;
	private Transform tr;
	private Animator animator;

	private static FooterScript _instance;
	public static FooterScript instance{
		get { return _instance; }
	}
	
	public enum CurrentTag
	{
		HOME,
		STAGE,
		POWERUP,
		GACHA,
		OTHER,
	};
	private CurrentTag currentTag;

	
	public void Awake() 
	{
		_instance = this;
		canvasBgTransform = GameObject.Find("GameUI/Canvas_bg").transform;
		currentTag = CurrentTag.OTHER;
		tr = transform;
		panelFade = tr.parent.FindChild("Panel_fade").gameObject;
		panelBall = tr.parent.FindChild("Panel_ball").gameObject;
		panelHome = tr.parent.FindChild("Panel_home").gameObject;
		endlessResumeMenu = tr.parent.FindChild("Resume").GetComponent<EndlessResumeMenu>();
		homeBg = canvasBgTransform.FindChild("home_bg").gameObject;
		panelTransport = tr.parent.FindChild("Panel_transport");
		animator = tr.parent.GetComponent<Animator>();
		homeCamera = GameObject.Find("HomeCamera");
	}
	
	public void Start() 
	{
		switch (Game.instance.stagePlayData.nextTag)
		{
		case CurrentTag.HOME:
			DisplayHome();
			break;
		case CurrentTag.STAGE:
			DisplayStage();
			break;
		default:
			break;
		}
	}

	
	public void HomeButtonPressed()
	{
		AudioManager.Instance.PlaySfx("se_buttonPressed", 0.2f, 1, 0);
		DisplayHome();
		
	}

	public void DisableButtons()
	{
	}
	public void EnableButtons()
	{
	}
	
	private void DisplayHome()
	{
		// The home camera is switched on even when home is already shown; only the panel setup
		// below depends on the tag.
		UseHomeCamera();
		
		if (currentTag != CurrentTag.HOME) 
		{
			currentTag = CurrentTag.HOME;

			HomeManager.Instance.RefreshText();			
			panelFade.SetActive(true);
			panelBall.SetActive(true);
			homeBg.SetActive(true);
			panelHome.SetActive(true);
			HomeCatCtrl.Instance.transform.parent.gameObject.SetActive(true);
			HomeCatCtrl.Instance.transform.gameObject.SetActive(true);
			HomeCatCtrl.Instance.Refresh();
			AudioManager.Instance.StopAndPlayNewBgm("main_theme", true, 0.3f, 0f);

			NotificationCtrl.Instance.DisplayNotification();
		}
	}
	
	public void StageButtonPressed()
	{
		if (!Game.instance.IsHomeInteractive()) return ;
		
		EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.HomePlay.ToString());
		AudioManager.Instance.PlaySfx("se_buttonPressed", 0.2f, 1, 0);
		DisplayStage();
	}

	private void DisplayStage(){
		// When both save objects are present and the stage save has no wave reached,
		// RemoveTempData runs first. The next check then reads the save fields again.
		if(Game.instance.stageSaveData != null && Game.instance.playerSaveData != null &&
		   Game.instance.stageSaveData.waveCnt == 0 && Game.instance.stageSaveData.waveCnt == 0){ // 下一关未闯入
			Game.instance.RemoveTempData();
		}
		// Saved run data exists, so it is loaded and the resume menu is offered instead of
		// starting a new run.
		if(Game.instance.stageSaveData != null && Game.instance.playerSaveData != null){ // 有上一关数据
			Game.instance.LoadOnePlayData();
			endlessResumeMenu.gameObject.SetActive(true);
			endlessResumeMenu.UpdateUI();
			animator.SetTrigger("Trigger_showResume");
		} else {
			// Stamina at zero or below opens the no-stamina dialog. Its three callbacks close it,
			// open shop tab 1, or show an ad.
			if (Game.instance.getRealStamina() <= 0) {
				DialogIndicator.instance.ShowNoEnoughStaminaDialog(
					()=>{
						// nothing
					},
					()=>{
						// go shopping
						CoinShop.instance.ShowShopMenu(1);
					},
					()=>{ // get stamina
						// The award callback is set before ShowAd. When the ad reports success, it
						// grants 1 stamina, updates the header counter, stamps the time of the
						// free ad stamina and saves.
						TGSDKHelper.OnADAwardSuccess = () => {
							EventLog.Save(EventLog.EventType.AdStamina, EventLog.AdStamina.Success.ToString());
							int stamina = 1;
							Game.instance.GiveFreeRealStamina(stamina);
							HeaderUIManager.instance.headerStaminaIndicator.AddTargetNumber(stamina);
							HeaderUIManager.instance.RefreshStamina();
							Game.instance.playerData.freeStaminaAdsGotTimestamp = Common.GetCurrentTime();
							Game.instance.saveLocalUserData();
						};
						EventLog.Save(EventLog.EventType.AdStamina, EventLog.AdStamina.PopupClick.ToString());
						TGSDKHelper.ShowAd("5");
					});
			}else{ // 体力足够
				// With enough stamina, a fresh endless run is prepared and the road map opens
				// instead of a stage.
				Game.instance.ActiveStageId = StageAccessor.ENDLESS_STAGE_ID;
				Game.instance.CheckIfNeedResetTutorial();
				Game.instance.InitOnePlayData();
				
				// go to roadMap
				DisplayRoadMap();
			}
		}
	}

	public void DisplayRoadMap(){
		// The map opens at the higher of the cleared and unlocked stage counts for the current
		// cat; for example, cleared 12 and unlocked 15 gives 15.
		int lastNum  = Mathf.Max(Game.instance.playerData.stageCleared[Game.instance.playerData.catId], 
		                      Game.instance.playerData.stageUnlocked[Game.instance.playerData.catId]);
		EndlessWaveMap.Instance.SetIsTransport(true);
		EndlessWaveMap.Instance.RefreshUI(lastNum);

		EndlessWaveMap.Instance.Show();
	}

	public void PowerupButtonPressed()
	{
		AudioManager.Instance.PlaySfx("se_buttonPressed", 0.2f, 1, 0);
		DisplayPowerup();
	}
		
	private void DisplayPowerup()
	{
		// Runs only when the powerup tab is not already current; the tag is set last, after the
		// view is built.
		if (currentTag != CurrentTag.POWERUP) 
		{			
			
			HomeCatCtrl.Instance.transform.parent.gameObject.SetActive(false);
		
			panelFade.SetActive(true);
			panelBall.SetActive(true);
			panelHome.SetActive(false);
			
			PowerupUIManager.instance.root3d.parent.gameObject.SetActive(true);
			
			homeBg.SetActive(false);


			// CrossFade with a duration of 0 snaps the parent Animator to its "Init" state at
			// once.
			transform.parent.GetComponent<Animator>().CrossFade("Init", 0);
			PowerupUIManager.instance.ResetPowerupUI();
			UseMainCamera();
			
			AudioManager.Instance.StopAndPlayNewBgm("BGM_UI_1", true, -1f, 0f);
			currentTag = CurrentTag.POWERUP;
		}
	}
	
	public void GachaButtonPressed()
	{
		
	}

	
	public void HelpButtonPressed()
	{
		
	}
	
	private void UseHomeCamera()
	{
		homeCamera.gameObject.SetActive(true);
	}

	private void UseMainCamera()
	{
		homeCamera.gameObject.SetActive(false);
	}

	public void ShowShop()
	{
		EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.Shop.ToString());
		CoinShop.instance.ShowShopMenu(0);
	}
	
	
}
