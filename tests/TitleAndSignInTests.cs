using System;
using UnityEngine;
using Xunit;

public class TitleAndSignInTests : World
{
	static void Restart(int seed)
	{
		Player.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(seed);
		Scenes.Start();
	}

	/// <summary>
	/// A new title whose guest save `save` has written, started as a guest; the scene it goes to.
	/// </summary>
	static string GuestStartWith(Action<Game> save)
	{
		Restart(1);
		Game.instance.InitData(string.Empty);
		PlayerPrefs.SetInt("ComicOnce", 1);
		save(Game.instance);
		Game.instance.saveLocalUserData();
		SaveRun();
		Do("click Canvas/Login/GuestButton");
		Do("click Canvas/Dialog/OkButton");
		Do("wait 1.2");
		return Application.loadedLevelName;
	}

	// Job 1: a touch within the first second is ignored; then a new player is warned and sees the comic.
	[Fact]
	public void TouchAfterOneSecondWarnsNewPlayerThenPlaysComic()
	{
		Do("click Canvas/Login/QQButton");
		Do("touch");
		Assert.False(DialogIndicator.instance.IsShowing);
		Do("wait 1");
		Do("touch");
		Assert.Equal(LocalizationManager.dictionary["losing_data_warning"], TextAt("Canvas/Dialog/Content"));
		Do("click Canvas/Dialog/OkButton");
		Do("wait 0.2");
		Assert.Equal("Comic_Lite", Application.loadedLevelName);
	}

	// Job 1 rules: the scene for each saved state; a short run resumes with its coins, a long one counts only when nothing is cleared.
	[Fact]
	public void SavedStateChoosesScene()
	{
		Assert.Equal("Comic_Lite", GuestStartWith(game => PlayerPrefs.SetInt("ComicOnce", 0)));
		Assert.Equal("GameScene", GuestStartWith(game => {
			game.playerData.stageUnlocked[0] = 3;
			game.stageSaveData = new StageSaveData { waveCnt = 3, coin = 77 };
			game.playerSaveData = new PlayerSaveData();
		}));
		Assert.Equal(77, Game.instance.stagePlayData.StageCoin);
		Assert.Equal(StageAccessor.ENDLESS_STAGE_ID, Game.instance.ActiveStageId);
		Assert.Equal("GameScene", GuestStartWith(game => {
			game.stageSaveData = new StageSaveData { waveCnt = 4, coin = 77 };
			game.playerSaveData = new PlayerSaveData();
		}));
		Assert.Equal(0, Game.instance.stagePlayData.StageCoin);
		Assert.Equal(1, Game.instance.jumpLevel[0]);
		Assert.Equal("StageSelectScene", GuestStartWith(game => {
			game.playerData.stageCleared[0] = 1;
			game.playerData.stageUnlocked[0] = 4;
			game.stageSaveData = new StageSaveData { waveCnt = 3, coin = 77 };
			game.playerSaveData = new PlayerSaveData();
		}));
	}

	// Job 1 rule: r < specialStartPercentage (10) plays the hyper-cube start; r == 10 keeps the normal title.
	[Fact]
	public void SpecialStartOnlyBelowItsPercentage()
	{
		Restart(150); // r = 9
		Do("click Canvas/Login/QQButton");
		Assert.False(Program.Lookup("Canvas/Title/HyperCube3").GetComponent<Renderer>().enabled);
		Do("wait 1");
		Do("touch");
		Assert.True(Program.Lookup("Canvas/Title/WhiteCat").GetComponent<Animator>().enabled);
		Assert.False(DialogIndicator.instance.IsShowing);
		Do("wait 1.4");
		Assert.Equal("Comic_Lite", Application.loadedLevelName);
		Restart(39); // r = 10
		Do("click Canvas/Login/QQButton");
		Assert.True(Program.Lookup("Canvas/Title/HyperCube3").GetComponent<Renderer>().enabled);
		Do("wait 1");
		Do("touch");
		Assert.False(Program.Lookup("Canvas/Title/WhiteCat").GetComponent<Animator>().enabled);
		Assert.True(DialogIndicator.instance.IsShowing);
	}

	// Job 2: signing in through U8 makes the title show touch-to-start.
	[Fact]
	public void SignInShowsTouchToStart()
	{
		Assert.False(Program.Lookup("Canvas/Title/TouchToStart").activeSelf);
		Do("click Canvas/Login/QQButton");
		Assert.True(Program.Lookup("Canvas/Title/TouchToStart").activeSelf);
		Assert.False(Program.Lookup("Canvas/Login").activeSelf);
	}

	// Job 2 rules: a signed-in player starts from the openId's own save; a guest is warned, may cancel, and OK presses start once clicks are accepted.
	[Fact]
	public void SignedInPlayerUsesOwnSaveAndGuestIsWarnedFirst()
	{
		Do("click Canvas/Login/QQButton");
		Game.instance.InitData(U8Controller.Instance.UserInfo.openId);
		Game.instance.playerData.stageCleared[0] = 1;
		Game.instance.saveLocalUserData();
		PlayerPrefs.SetInt("ComicOnce", 1);
		Do("wait 1");
		Do("touch");
		Do("wait 0.2");
		Assert.Equal("StageSelectScene", Application.loadedLevelName);
		Restart(1);
		Do("click Canvas/Login/GuestButton");
		Assert.Equal(LocalizationManager.dictionary["login_warning"], TextAt("Canvas/Dialog/Content"));
		Do("click Canvas/Dialog/CancelButton");
		Assert.False(DialogIndicator.instance.IsShowing);
		Do("click Canvas/Login/GuestButton");
		Do("click Canvas/Dialog/OkButton");
		Assert.True(ProcessingPanel.instance.gameObject.activeSelf);
		Do("wait 1");
		Assert.False(ProcessingPanel.instance.gameObject.activeSelf);
		Assert.Equal(LocalizationManager.dictionary["losing_data_warning"], TextAt("Canvas/Dialog/Content"));
	}

	// Job 3: sign-out hides the overlay, signs out and reloads the title with the login buttons.
	[Fact]
	public void SignOutReturnsToTitleWithLoginButtons()
	{
		Do("click Canvas/Login/QQButton");
		Do("click Canvas/LogoutButton");
		Do("wait 0.2");
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Assert.False(U8Controller.hasLogined);
		Assert.Null(U8Controller.Instance.UserInfo);
		Assert.True(Program.Lookup("Canvas/Login").activeSelf);
		Assert.False(Program.Lookup("Canvas/Title/TouchToStart").activeSelf);
		Assert.False(ProcessingPanel.instance.gameObject.activeSelf);
	}
}
