using System;
using System.IO;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeMenuTests : World
{
	const string Canvas = "GameUI/Canvas/";

	/// <summary>
	/// Enters the home menu from the title as a returning guest whose save `save` has written.
	/// </summary>
	static void EnterHome(Action<PlayerData> save)
	{
		Game.instance.InitData(string.Empty);
		Game.instance.playerData.stageCleared[0] = 1;
		save(Game.instance.playerData);
		Game.instance.saveLocalUserData();
		SaveRun();
		PlayerPrefs.SetInt("ComicOnce", 1);
		Do("click Canvas/Login/GuestButton");
		Do("click Canvas/Dialog/OkButton");
		Do("wait 1.5");
	}

	static void ReenterHome()
	{
		Do("call SceneManager.ChangeScene StageSelectScene");
		Do("wait 0.6");
	}

	static bool Active(string path)
	{
		return Program.Lookup(Canvas + path).activeInHierarchy;
	}

	static string Text(string path)
	{
		return TextAt(Canvas + path);
	}

	static string Printed(params string[] commands)
	{
		TextWriter keep = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try {
			foreach (string command in commands) {
				Do(command);
			}
		} finally {
			Console.SetOut(keep);
		}
		return printed.ToString();
	}

	static PlayerData SavedPlayer()
	{
		return PlayerData.FromJson(PlayerPrefs.GetString("PlayerData"));
	}

	static string Localized(string key)
	{
		return LocalizationManager.dictionary[key];
	}

	static void RateRuleHolds(PlayerData data)
	{
		data.freeCoinCount = 2;
		data.playCount = 4;
		data.stageUnlocked[2] = 11;
	}

	// Job 4: Stage with stamina starts a new run and shows the wave map at the current cat's highest stage.
	[Fact]
	public void StageWithStaminaStartsRunOnWaveMap()
	{
		EnterHome(data => {
			data.catId = 1;
			data.stageCleared[1] = 4;
			data.stageUnlocked[1] = 7;
			data.playCount = 2;
		});
		StoreInventory.GiveItem("good_stamina", 1);
		Do("click GameUI/Canvas/Footer/StageButton");
		Assert.Equal(3, SavedPlayer().playCount);
		Assert.True(Active("Panel_wavemap/Map"));
		Assert.Equal(LocalizationManager.GetReplacableString("wave_map_stage", "7"), Text("Panel_wavemap/Map/StageNum"));
	}

	// Job 4 rules: a saved run opens the resume menu, an unstarted one is dropped; no stamina offers shop and ad; the ad gives 1 stamina, then hides for its interval.
	[Fact]
	public void StageResumesOrOffersStamina()
	{
		EnterHome(data => {
			Game.instance.stageSaveData = new StageSaveData { waveCnt = 5, coin = 40 };
			Game.instance.playerSaveData = new PlayerSaveData();
		});
		Do("click GameUI/Canvas/Footer/StageButton");
		Assert.True(Active("Resume"));
		Assert.Equal(LocalizationManager.GetReplacableString("resume_coin", "40"), Text("Resume/Coin"));
		Assert.Equal(40, Game.instance.stagePlayData.StageCoin);
		Game.instance.stageSaveData.waveCnt = 0;
		Do("click GameUI/Canvas/Footer/StageButton");
		Assert.False(PlayerPrefs.HasKey("StageSaveData"));
		Assert.True(Active("Dialog/ShopButton"));
		Do("click GameUI/Canvas/Dialog/AdButton");
		Assert.Equal(1, Game.instance.getRealStamina());
		Assert.InRange(Common.GetCurrentTime() - SavedPlayer().freeStaminaAdsGotTimestamp, 0, 5);
		StoreInventory.TakeItem("good_stamina", 1);
		Do("click GameUI/Canvas/Footer/StageButton");
		Assert.False(Active("Dialog/AdButton"));
		Do("click GameUI/Canvas/Dialog/ShopButton");
		Assert.True(Active("Shop/Base/Header/Item/Frame"));
		Game.instance.playerData.freeStaminaAdsGotTimestamp -= Config.Instance.GetAdIntervalSeconds(Config.AD_STAMINA);
		Do("click GameUI/Canvas/Footer/StageButton");
		Assert.True(Active("Dialog/AdButton"));
	}

	// Job 4 rules: Power-up hides the home panels, cat and camera for the 3D root and its music; Home brings them back; Shop opens the shop.
	[Fact]
	public void PowerupHomeAndShopTabs()
	{
		EnterHome(data => data.catId = 2);
		AudioSource music = AudioManager.Instance.GetComponents<AudioSource>()[0];
		GameObject cat = HomeCatCtrl.Instance.transform.Find("Cat2").gameObject;
		Assert.True(cat.activeInHierarchy);
		Do("click GameUI/Canvas/Footer/PowerupButton");
		Assert.False(Active("Panel_home") || cat.activeInHierarchy || Program.Lookup("HomeCamera").activeSelf || Program.Lookup("GameUI/Canvas_bg/home_bg").activeSelf);
		Assert.True(Program.Lookup("Powerup3d/Root").activeInHierarchy);
		Assert.Equal("BGM_UI_1", music.clip.name);
		Do("click GameUI/Canvas/Footer/HomeButton");
		Assert.True(Active("Panel_home") && cat.activeInHierarchy && Program.Lookup("HomeCamera").activeSelf);
		Assert.Equal("main_theme", music.clip.name);
		Do("click GameUI/Canvas/Footer/ShopButton");
		Assert.True(Active("Shop/Base/Header/Fragment/Frame"));
	}

	// Job 5: a claimable login reward lights the achievement badge and opens the panel on the login tab.
	[Fact]
	public void HeaderBadgeOpensLoginTab()
	{
		EnterHome(data => { });
		Assert.True(Active("Header/AchievementNotify"));
		Assert.True(Active("Achievements/ScrollRect1"));
		Assert.False(Active("Achievements/ScrollRect3"));
	}

	// Job 5 rules: nothing pending: no badge, nothing opened; a finished achievement comes before a daily mission, which comes before the login reward; staff badge when unlocked.
	[Fact]
	public void HeaderOpensFirstPendingKind()
	{
		PlayerPrefs.SetString("LastLoginReward", DateTime.Now.ToString("yyyyMMdd"));
		EnterHome(data => data.stageCleared[3] = Config.staffUnlockStage);
		Assert.False(Active("Header/AchievementNotify") || Active("Achievements") || Active("Header/Community"));
		Assert.True(Active("Header/Notify"));
		PlayerPrefs.DeleteKey("LastLoginReward");
		DailyMissionManager.Instance.AddDailyMissionCnt(DailyMissionManager.MISSION_PLAY, 3);
		ReenterHome();
		Assert.True(Active("Achievements/ScrollRect2"));
		AchievementManager.Instance.AddAchiveCnt("coin_all", 1000, true);
		ReenterHome();
		Assert.True(Active("Achievements/ScrollRect3"));
	}

	// Job 6: the music toggle mutes the music and is saved, both ways.
	[Fact]
	public void MusicToggleMutesAndSaves()
	{
		EnterHome(data => { });
		Do("call ConfigScript.ActivePanel");
		Do("click GameUI/Canvas/Config/SettingBtnBGM");
		Assert.True(AudioManager.Instance.BGMMuted);
		Assert.False(SavedPlayer().settingBgmOn);
		Do("click GameUI/Canvas/Config/SettingBtnBGM");
		Assert.False(AudioManager.Instance.BGMMuted);
		Assert.True(SavedPlayer().settingBgmOn);
	}

	// Job 6 rules: sound effects and notifications saved; language left/right wraps, reloads every panel's text and is saved; social link by language; staff roll only when unlocked.
	[Fact]
	public void SettingsLanguageLinksAndStaffRoll()
	{
		EnterHome(data => { });
		Do("call ConfigScript.ActivePanel");
		Do("click GameUI/Canvas/Config/SettingBtnSFX");
		Do("click GameUI/Canvas/Config/SettingBtnPush");
		Assert.True(AudioManager.Instance.GetComponents<AudioSource>()[2].mute);
		Assert.False(SavedPlayer().settingSfxOn || SavedPlayer().settingPushOn);
		Assert.Contains("OpenURL: https://www.facebook.com/", Printed("click GameUI/Canvas/Config/WeiboBtn"));
		Do("click GameUI/Canvas/Config/LanguageSelector/Left");
		Assert.Equal("ZH_T", SavedPlayer().settingLanguage);
		Assert.Equal(Localized("config_label_bgm"), Text("Config/SettingBtnBGM/Label"));
		Assert.Equal(Localized("mission_tab1"), Text("Achievements/Tabs/Tab1/Text"));
		Assert.Equal(Localized("wave_map_title"), Text("Panel_wavemap/Map/Title"));
		Assert.Equal(Localized("cat_name_0"), Text("Panel_home/CatName"));
		Assert.Contains("OpenURL: http://www.weibo.com/", Printed("click GameUI/Canvas/Config/WeiboBtn"));
		Do("click GameUI/Canvas/Config/LanguageSelector/Right");
		Do("click GameUI/Canvas/Config/LanguageSelector/Right");
		Assert.Equal("ZH", LocalizationManager.GetCurrentLanguage());
		Do("click GameUI/Canvas/Config/StaffBtn");
		Do("wait 0.2");
		Assert.Equal("StageSelectScene", Application.loadedLevelName);
		Game.instance.playerData.stageCleared[2] = Config.staffUnlockStage;
		Do("click GameUI/Canvas/Config/StaffBtn");
		Do("wait 0.2");
		Assert.Equal("StaffRoll", Application.loadedLevelName);
	}

	// Job 7: a player who meets the rule is offered the rate prompt; yes saves rateFlag and opens the store page.
	[Fact]
	public void RatePromptYesSavesAndOpensStore()
	{
		EnterHome(RateRuleHolds);
		Assert.Equal(Localized("rate_description"), Text("Rate/Desc"));
		Assert.Contains("OpenURL: itms-apps://", Printed("click GameUI/Canvas/Rate/YesButton", "wait 0.3"));
		Assert.True(Active("Rate"));
		Do("wait 0.2");
		Assert.False(Active("Rate"));
		Assert.Equal(1, SavedPlayer().rateFlag);
	}

	// Job 7 rules: more than 3 plays, more than 1 free coin, a stage above 10, no dialog and no answer yet; no saves rateFlag and opens nothing.
	[Fact]
	public void RatePromptOnlyWhenItsRuleHolds()
	{
		EnterHome(RateRuleHolds);
		PlayerData data = Game.instance.playerData;
		data.playCount = 3;
		Assert.False(RateScript.instance.CanShowRatePanel());
		data.playCount = 4;
		data.freeCoinCount = 1;
		Assert.False(RateScript.instance.CanShowRatePanel());
		data.freeCoinCount = 2;
		data.stageUnlocked[2] = 10;
		Assert.False(RateScript.instance.CanShowRatePanel());
		data.stageUnlocked[2] = 11;
		DialogIndicator.instance.ShowSimpleDialog("", "");
		Assert.False(RateScript.instance.CanShowRatePanel());
		Do("click GameUI/Canvas/Dialog/OkButton");
		Assert.True(RateScript.instance.CanShowRatePanel());
		Assert.DoesNotContain("OpenURL", Printed("click GameUI/Canvas/Rate/NoButton", "wait 0.5"));
		Assert.Equal(1, SavedPlayer().rateFlag);
		Assert.False(RateScript.instance.CanShowRatePanel());
	}

	// Job 8: the list shows finished, unfinished, then rewarded achievements; a finished one is claimed once for its coins.
	[Fact]
	public void AchievementsListInOrderAndClaimOnce()
	{
		AchievementManager.Instance.AddAchiveCnt("coin_all", 10000, true);
		AchievementManager.Instance.GetAchievementReward("coin_all_1");
		EnterHome(data => { });
		Do("click GameUI/Canvas/Header/AchievementButton");
		Do("wait 0.3");
		Assert.Equal(new[] { "coin_all_2", "coin_all_3", "coin_all_4", "coin_all_1" }, Array.ConvertAll(PanelAchievements.instance.items, item => item.AchievementId));
		string first = "Achievements/ScrollRect3/Content/Grid/AchievementItem0";
		Assert.Equal(Localized("achievement_get"), Text(first + "/GetText"));
		int coins = Game.instance.getUserCoin();
		Do("click GameUI/Canvas/" + first);
		Do("click GameUI/Canvas/" + first);
		Assert.Equal(coins + 1000, Game.instance.getUserCoin());
		Assert.Equal(Localized("achievement_got"), Text(first + "/GetText"));
	}

	// Job 8 rules: tabs switch the contents; closing resumes the header counters and updates the badge; a manual open keeps the tab.
	[Fact]
	public void AchievementTabsAndClose()
	{
		EnterHome(data => { });
		Do("click GameUI/Canvas/Achievements/ScrollRect1/LoginItem0");
		Do("click GameUI/Canvas/Achievements/Tabs/Tab2");
		Assert.True(Active("Achievements/ScrollRect2"));
		Assert.False(Active("Achievements/ScrollRect1") || Active("Achievements/ScrollRect3"));
		Assert.Equal("0", Text("Header/Coin/Text"));
		Do("click GameUI/Canvas/Achievements/CloseButton");
		Do("wait 1");
		Assert.Equal("2000", Text("Header/Coin/Text"));
		Assert.False(Active("Header/AchievementNotify"));
		Do("click GameUI/Canvas/Header/AchievementButton");
		Assert.True(Active("Achievements/ScrollRect2"));
	}

	// Job 9: only day 1 is claimable; it gives 2000 coins in the reward dialog once a day, then shows claimed and day 2 not yet.
	[Fact]
	public void LoginRewardClaimedOnceADay()
	{
		EnterHome(data => { });
		string login = "Achievements/ScrollRect1/LoginItem";
		Assert.Equal(Localized("achievement_get"), Text(login + "0/GetText"));
		Do("click GameUI/Canvas/" + login + "1");
		Do("click GameUI/Canvas/" + login + "0");
		Assert.Equal("x2000", Text("Dialog/RewardNum"));
		Do("click GameUI/Canvas/" + login + "0");
		Assert.Equal(2000, Game.instance.getUserCoin());
		Assert.Equal(0, StoreInventory.GetItemBalance("good_revive"));
		Assert.Equal(Localized("achievement_got"), Text(login + "0/GetText"));
		Assert.Equal(Localized("achievement_unfinished"), Text(login + "1/GetText"));
	}

	// Job 9 rules: days 2 to 5, each on its own day, give its item and amount: revive, fragment, coins, time revive.
	[Fact]
	public void LoginRewardItemForEachKind()
	{
		EnterHome(data => { });
		PlayerPrefs.SetInt("LoginRewardTime", 1);
		string[] items = { "good_revive", ShopScript.ballFragmentIds[7], "currency_coin", "good_time_revive" };
		int[] amounts = { 3, 5, 3000, 3 };
		for (int day = 1; day <= 4; day++) {
			PlayerPrefs.SetString("LastLoginReward", DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
			int before = StoreInventory.GetItemBalance(items[day - 1]);
			Do("click GameUI/Canvas/Achievements/ScrollRect1/LoginItem" + day);
			Assert.Equal(before + amounts[day - 1], StoreInventory.GetItemBalance(items[day - 1]));
		}
	}

	// Job 10: the processing overlay is dark with its text and blocks the home, the transparent one is clear without text; a scene change fades in, loads, then fades out.
	[Fact]
	public void ProcessingOverlaysAndSceneFade()
	{
		Do("call ProcessingPanel.Show");
		Image overlay = ProcessingPanel.instance.GetComponent<Image>();
		Assert.Equal(198f / 255, overlay.color.a, 3);
		Assert.Equal(Localized("processing"), TextAt("Canvas/Panel_process/Text"));
		Assert.False(Game.instance.IsHomeInteractive());
		Do("call ProcessingPanel.ShowTransparentProcessing");
		Assert.Equal(0f, overlay.color.a);
		Assert.False(Program.Lookup("Canvas/Panel_process/Text").activeSelf);
		Do("call ProcessingPanel.HideTransparentProcessing");
		Assert.False(ProcessingPanel.instance.gameObject.activeSelf);
		Assert.True(Program.Lookup("Canvas/Panel_process/Text").activeSelf);
		Image fade = PanelFading.Instance.GetComponent<Image>();
		Do("call SceneManager.ChangeScene Comic_Lite");
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Assert.InRange(fade.color.a, 0.1f, 0.9f);
		Do("wait 0.1");
		Assert.Equal("Comic_Lite", Application.loadedLevelName);
		Do("wait 0.1");
		Assert.False(fade.enabled);
	}
}
