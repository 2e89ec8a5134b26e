/*
 * Runs the home screen's settings panel. It shows and hides the panel through the parent Animator,
 * flips the BGM, SFX and push toggles, cycles the language and swaps between a settings view and a
 * support view. Start caches child transforms, writes localized texts, replays the saved toggle
 * states and then deactivates the object, so the panel starts hidden. Each toggle writes
 * Game.instance.playerData and saves it at once. ChangeLanguage stores the chosen language and
 * reloads localization, then asks this panel, sibling panels under the same parent and several
 * singletons to rebuild their texts and sprites.
 */
using UnityEngine;
using UnityEngine.UI;


public class ConfigScript : MonoBehaviour 
{
	/// <summary>
	/// Animator on the parent object; ShowPanel and HidePanel drive the panel's appearance through
	/// its triggers.
	/// </summary>
	Animator panelAnimator;
	/// <summary>
	/// Animators on the three toggle buttons. InitSettingStates plays their "On"/"Off" states
	/// directly, and the Switch methods fire "TurnOn"/"TurnOff" triggers.
	/// </summary>
	private Animator bgmToggleAnimator;
	private Animator sfxToggleAnimator;
	private Animator pushToggleAnimator;

	private Transform tr;

	/// <summary>
	/// Sibling panels under the same parent, kept so ChangeLanguage can refresh their text after a
	/// language switch.
	/// </summary>
	private Transform panelBallSelector;
	private Transform panelTransport;
	private Transform panelCatShop;
	private Transform panelResume;

	/// <summary>
	/// Transforms whose Text components InitSettingTexts fills from LocalizationManager.dictionary.
	/// </summary>
	Transform labelSettingBtnBGM;
	Transform labelSettingBtnSFX;
	Transform labelSettingBtnPush;
	Transform labelSettingBtnTutorial;
	Transform textSettingBtnTutorial;

	Transform labelLanguageSelector;
	Transform labelComicBtn;
	Transform labelSupportBtn;
	Transform labelStaffBtn;
	Transform labelWeiboBtn;

	/// <summary>
	/// Set in the inspector for the staff button's border and label: enabledColor once the staff
	/// roll is unlocked, disabledColor before that.
	/// </summary>
	public Color disabledColor;
	public Color enabledColor;


	/// <summary>
	/// Set in Awake, so the instance whose Awake ran last is the one returned.
	/// </summary>
	static private ConfigScript _instance;
	static public ConfigScript instance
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
		tr = transform;
		panelAnimator = tr.parent.GetComponent<Animator>();
		bgmToggleAnimator = tr.Find("SettingBtnBGM").GetComponent<Animator>();
		sfxToggleAnimator = tr.Find("SettingBtnSFX").GetComponent<Animator>();
		pushToggleAnimator = tr.Find("SettingBtnPush").GetComponent<Animator>();

		panelBallSelector = tr.parent.FindChild("Panel_ball");
		panelTransport = tr.parent.FindChild("Panel_transport");
		panelCatShop = tr.parent.FindChild("Panel_catshop");
		panelResume = tr.parent.FindChild("Resume");

		labelSettingBtnBGM = tr.Find("SettingBtnBGM/Label");
		labelSettingBtnSFX = tr.Find("SettingBtnSFX/Label");
		labelSettingBtnPush = tr.Find("SettingBtnPush/Label");
		labelSettingBtnTutorial = tr.Find("SettingBtnTutorial/Label");
		textSettingBtnTutorial = tr.Find("SettingBtnTutorial/Text");

		labelLanguageSelector = tr.Find("LanguageSelector/Label");
		labelComicBtn = tr.Find("ComicBtn/Label");
		labelSupportBtn = tr.Find("SupportBtn/Label");
		labelStaffBtn = tr.Find("StaffBtn/Label");
		labelWeiboBtn = tr.Find("WeiboBtn/Label");
			
		// InitSettingTexts also calls ExchangePanelContent(false), which ends in
		// InitSettingStates, so the states get applied twice here. Deactivating comes last, after
		// all texts and states are in place, so the panel stays hidden until something reactivates
		// it.
		InitSettingTexts();
		InitSettingStates();
		DeactivePanel();
	}
		
	private void InitSettingStates()
	{
		// Play jumps straight into the named state instead of going through the TurnOn/TurnOff
		// triggers, so each toggle shows its saved value without a switch animation.
		bgmToggleAnimator.Play(Game.instance.playerData.settingBgmOn ? "On" : "Off");
		sfxToggleAnimator.Play(Game.instance.playerData.settingSfxOn ? "On" : "Off");
		pushToggleAnimator.Play(Game.instance.playerData.settingPushOn ? "On" : "Off");
		tr.Find("StaffBtn/Border").GetComponent<Image>().color = Game.instance.IsStaffUnlocked()?enabledColor:disabledColor;
		tr.Find("StaffBtn/Label").GetComponent<Text>().color = Game.instance.IsStaffUnlocked()?enabledColor:disabledColor;
		// The notify badge shows only while the staff roll is unlocked and
		// playerData.staffFinished is still false.
		tr.Find("StaffBtn/Notify").gameObject.SetActive(Game.instance.IsStaffUnlocked() && !Game.instance.playerData.staffFinished);
	}
	
	private void InitSettingTexts()
	{
		SetDefaultMenuname();
		// Restores the settings layout with the support detail hidden; this also replays the
		// toggle states through InitSettingStates.
		ExchangePanelContent(false);

		labelSettingBtnBGM.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_bgm"];
		labelSettingBtnSFX.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_sfx"];
		labelSettingBtnPush.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_push"];
		labelSettingBtnTutorial.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_tutorial"];
		textSettingBtnTutorial.GetComponent<Text>().text = LocalizationManager.dictionary["config_already_reset_tutorial"];

		labelLanguageSelector.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_language"];
		labelSupportBtn.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_support"];
		labelStaffBtn.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_staff"];
		labelWeiboBtn.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_weibo"];
		labelComicBtn.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_comic"];

		tr.Find("SupportDetail/FacebookBtn/Text").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_facebook"];
		tr.Find("SupportDetail/WechatBtn/TextLine1").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_wechat_line1"];
		tr.Find("SupportDetail/WechatBtn/TextLine2Left").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_wechat_line2left"];
		tr.Find("SupportDetail/WechatBtn/TextLine2").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_wechat_line2"];
		tr.Find("SupportDetail/WechatBtn/TextLine2Right").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_wechat_line2right"];
		tr.Find("SupportDetail/WechatBtn/TextLine3Left").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_wechat_line3left"];
		tr.Find("SupportDetail/WechatBtn/TextLine3").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_wechat_line3"];
		tr.Find("SupportDetail/WechatBtn/TextLine3Right").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_wechat_line3right"];
		
		// The ExitBtn label reads logout when U8Controller.hasLogined is true and login otherwise.
		// ExchangePanelContent keeps ExitBtn itself hidden in both layouts.
		if (U8Controller.hasLogined)
		{
			tr.Find("ExitBtn/Label").GetComponent<Text>().text = LocalizationManager.dictionary["logout"];
		}
		else 
		{
			tr.Find("ExitBtn/Label").GetComponent<Text>().text = LocalizationManager.dictionary["login"];
		}
	}

	private void SetDefaultMenuname()
	{
		tr.Find("Base/MenuName").GetComponent<Text>().text = LocalizationManager.dictionary["config_menu_name"];
	}

	private void SetSupportMenuName()
	{
		tr.Find("Base/MenuName").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_menu_name"];
	}
	
	/// <summary>
	/// Does nothing unless the home screen is interactive. Otherwise it only shows a simple dialog
	/// with the localized error title and a fixed message.
	/// </summary>
	public void ShowLeadboard()
	{
		if (!Game.instance.IsHomeInteractive()) return;
		DialogIndicator.instance.ShowSimpleDialog(
			LocalizationManager.dictionary["error_title"],
			"制作中...");
	}
	
	// Update is called once per frame
	void Update() 
	{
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
	/// Refused while the home screen is not interactive. The title is reset because
	/// ShowCustomerSupportPanel replaces it with the support title.
	/// </summary>
	public void ShowPanel()
	{
		if (!Game.instance.IsHomeInteractive()) return ;
		SetDefaultMenuname();
		panelAnimator.SetTrigger("Trigger_show_config");
	}
	
	public void HidePanel()
	{
		// The settings layout is restored before the hide trigger, so a panel closed from the
		// support view reopens on settings.
		ExchangePanelContent(false);
		panelAnimator.SetTrigger("Trigger_hide_config");
	}
		

	/// <summary>
	/// The saved flag decides the direction, so each call flips it: On goes to Off and Off goes to
	/// On. The new value is saved at the end of either branch.
	/// </summary>
	public void SwitchBGM()
	{
		if (Game.instance.playerData.settingBgmOn)
		{
			bgmToggleAnimator.SetTrigger("TurnOff");
			Game.instance.playerData.settingBgmOn = false;
			// Turning off changes the BGM volume through AudioManager, sets BGMMuted and then
			// mutes the BGM channel.
			AudioManager.Instance.ChangeBgmVolume(350, -1, 0);
			AudioManager.Instance.BGMMuted = true;
			AudioManager.Instance.MuteBgm(true);
		} else {
			bgmToggleAnimator.SetTrigger("TurnOn");
			Game.instance.playerData.settingBgmOn = true;
			AudioManager.Instance.BGMMuted = false;
			// Turning on: if the BGM channel is still playing, only its volume is changed back.
			// Otherwise BGM_UI_1 starts with a fade-in. The channel is unmuted in both cases.
			if(AudioManager.Instance.IsBGMChannelPlaying){
				AudioManager.Instance.ChangeBgmVolume(350, 1, 0);
			}else{
				AudioManager.Instance.FadeInBgm("BGM_UI_1",350, true, 1.0f, 0);
			}
			AudioManager.Instance.MuteBgm(false);
		}
		Game.instance.saveLocalUserData();
	}

	public void SwitchSFX()
	{
		if (Game.instance.playerData.settingSfxOn)
		{
			sfxToggleAnimator.SetTrigger("TurnOff");
			Game.instance.playerData.settingSfxOn = false;
			AudioManager.Instance.MuteSfx(true);
		} else {
			sfxToggleAnimator.SetTrigger("TurnOn");
			Game.instance.playerData.settingSfxOn = true;
			AudioManager.Instance.MuteSfx(false);
		}
		Game.instance.saveLocalUserData();
	}

	/// <summary>
	/// Only the enabling branch registers local notifications; turning push off just clears the
	/// saved flag.
	/// </summary>
	public void SwitchPush()
	{
		if (Game.instance.playerData.settingPushOn)
		{
			pushToggleAnimator.SetTrigger("TurnOff");
			Game.instance.playerData.settingPushOn = false;
		} else {
			pushToggleAnimator.SetTrigger("TurnOn");
			Game.instance.playerData.settingPushOn = true;
			LocalPush.RegisterLocalNotification();
		}
		Game.instance.saveLocalUserData();
	}

	public void ResetTutorial()
	{
	}

	public void ShowCustomerSupportPanel()
	{
		SetSupportMenuName();
		ExchangePanelContent(true);
	}

	/// <summary>
	/// Steps one entry back in supportedLanguages and wraps at the start: with 3 languages, index 0
	/// goes to 2. If the current language is missing from the array, IndexOf gives -1, the step
	/// gives -2, and that also wraps to the last entry.
	/// </summary>
	public void OnClickLeftLanguage() {
		string currentLanguage = LocalizationManager.GetCurrentLanguage();
		int languageNum = LocalizationManager.supportedLanguages.Length;
		int currLangIndex = System.Array.IndexOf(LocalizationManager.supportedLanguages, currentLanguage);
		int nextLangIndex = currLangIndex - 1;
		if (nextLangIndex < 0) nextLangIndex = languageNum - 1;
		ChangeLanguage(nextLangIndex);
	}

	/// <summary>
	/// Steps one entry forward and wraps at the end: with 3 languages, index 2 goes to 3, which
	/// equals the length and becomes 0. A current language missing from the array (IndexOf -1)
	/// lands on index 0.
	/// </summary>
	public void OnClickRightLanguage() {
		string currentLanguage = LocalizationManager.GetCurrentLanguage();
		int languageNum = LocalizationManager.supportedLanguages.Length;
		int currLangIndex = System.Array.IndexOf(LocalizationManager.supportedLanguages, currentLanguage);
		int nextLangIndex = currLangIndex + 1;
		if (nextLangIndex == languageNum) nextLangIndex = 0;
		ChangeLanguage(nextLangIndex);
	}

	public void OnClickFacebookBtn() {
		Application.OpenURL("https://www.facebook.com/ExampleStudioFans");
	}

	/// <summary>
	/// Logs the click, then opens the Weibo page for "ZH" and "ZH_T" and the Facebook page for any
	/// other language code.
	/// </summary>
	public void OnClickWeiboBtn() {
		EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.ConfigSocial.ToString());
		string currentLanguage = LocalizationManager.GetCurrentLanguage();
		if (currentLanguage == "ZH" || currentLanguage == "ZH_T") {
			Application.OpenURL("http://www.weibo.com/exampleproduct");
		} else {
			Application.OpenURL("https://www.facebook.com/exampleproductpage");
		}
	}

	/// <summary>
	/// Logs the click, then passes a mailto link to the device's mail client through
	/// Application.OpenURL.
	/// </summary>
	public void OnClickSupportBtn() {
		EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.ConfigSupport.ToString());
		Application.OpenURL("mailto:support@publisher.example");
	}

	
	// data modify
	private void ChangeLanguage(int nextLangIndex)
	{
		// Expects an index that the OnClick methods have already wrapped into supportedLanguages.
		// The language is stored and saved before the reload, and then everything that shows text
		// is rebuilt.
		string nextLanguage = LocalizationManager.supportedLanguages[nextLangIndex];
		Game.instance.playerData.settingLanguage = nextLanguage;
		Game.instance.saveLocalUserData();
		
		// InitSettingTexts below reads LocalizationManager.dictionary, so the reload has to come
		// first.
		LocalizationManager.ReloadLanguageResource(nextLanguage);
		InitSettingTexts();
		HeaderUIManager.instance.Refresh();

		// The sibling panels cached in Start are refreshed through their components, and the
		// remaining screens through their singleton instances.
		panelBallSelector.GetComponent<BallSelectorPanelCtrl>().InitBallPanels();
		panelTransport.GetComponent<EndlessTransport>().InitText();
		panelCatShop.GetComponent<CatShopScript>().RefreshCatShopUI();
		panelResume.GetComponent<EndlessResumeMenu>().UpdateUI();

		HomeManager.Instance.SetLocalizedSprites();
		BallSelectorPanelCtrl.instance.SetLocalizedSprites();
		PanelAchievements.instance.RefreshContentText();
		PanelUpgradeConfirm.Instance.InitPanel();

		EndlessWaveMap.Instance.InitPanel();
	}


	/// <summary>
	/// Settings items are shown when isSupportMenu is false, and SupportDetail when it is true.
	/// SettingBtnTutorial and ExitBtn stay hidden either way.
	/// </summary>
	private void ExchangePanelContent(bool isSupportMenu)
	{
		bool isSettingMenu = !isSupportMenu;
		tr.Find("SettingBtnBGM").gameObject.SetActive(isSettingMenu);
		tr.Find("SettingBtnSFX").gameObject.SetActive(isSettingMenu);
		tr.Find("SettingBtnPush").gameObject.SetActive(isSettingMenu);
		tr.Find("SettingBtnTutorial").gameObject.SetActive(false);
		tr.Find("LanguageSelector").gameObject.SetActive(isSettingMenu);
		tr.Find("ComicBtn").gameObject.SetActive(isSettingMenu);
		tr.Find("SupportBtn").gameObject.SetActive(isSettingMenu);
		tr.Find("StaffBtn").gameObject.SetActive(isSettingMenu);
		tr.Find("WeiboBtn").gameObject.SetActive(isSettingMenu);

		tr.Find("SupportDetail").gameObject.SetActive(isSupportMenu);
		tr.Find("ExitBtn").gameObject.SetActive(false);
		// Re-applies the toggle states and the staff button colors after the buttons have been
		// reactivated.
		InitSettingStates();
	}

	/// <summary>
	/// Does nothing until the staff roll is unlocked. Then it logs the click, plays the button
	/// sound, resets one-play data, sets a fixed ActiveStageId and switches to the StaffRoll scene.
	/// </summary>
	public void TransitToStaffRoll(){
		if (!Game.instance.IsStaffUnlocked()) {
			return;
		}
		EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.ConfigStaff.ToString());
		AudioManager.Instance.PlaySfx("se_buttonPressed", 0.2f, 1, 0);
		Game.instance.InitOnePlayData();
		Game.instance.ActiveStageId = 65534;
		SceneManager.Instance.ChangeScene("StaffRoll");
	}

	/// <summary>
	/// Stops both the normal and the special BGM before switching to the Comic_Lite scene.
	/// </summary>
	public void OnPlayComicButtonPressed() 
	{
		AudioManager.Instance.StopBgm();
		AudioManager.Instance.StopSpecialBgm();
		SceneManager.Instance.ChangeScene("Comic_Lite");
	}


}
