using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ServiceTests : World
{
	string got;

	// Starts a request; true when the cache answered it at once.
	bool Request(string method)
	{
		got = null;
		RemoteRequest.Instance.StartCoroutine(RemoteRequest.Instance.Request(method, null, (result, text) => got = result + ":" + text));
		return got != null;
	}

	// Job 20: a reply is served from the cache within its interval, fetched again after it.
	[Fact]
	public void RemoteRequestCachesWithinInterval()
	{
		RemoteRequest.Instance.SetCacheUpdateInterval("user/getRanking", 1);
		Assert.False(Request("user/getRanking"));
		Do("wait 0.1");
		Assert.StartsWith("Success:", got);
		RemoteRequestNorvovex.Instance.SubmitScore("cache-player", 0, "Bob", "m", 10, "", "", "dog", (result, response) => { });
		Do("wait 0.1");
		Assert.True(Request("user/getRanking"));
		Assert.DoesNotContain("cache-player", got);
		Do("wait 1");
		Assert.False(Request("user/getRanking"));
		Do("wait 0.1");
		Assert.Contains("cache-player", got);
	}

	// Job 20: failures are not cached, ClearCaches empties the cache, a method without interval is never cached.
	[Fact]
	public void RemoteRequestCacheRules()
	{
		RemoteRequest.Instance.SetCacheUpdateInterval("user/none", 60);
		Request("user/none");
		Do("wait 0.1");
		Assert.StartsWith("Fail:", got);
		Assert.False(Request("user/none"));
		Do("wait 0.1");
		Request("user/getRanking");
		Do("wait 0.1");
		Assert.True(Request("user/getRanking"));
		RemoteRequest.Instance.ClearCaches();
		Assert.False(Request("user/getRanking"));
		Do("wait 0.1");
		Request("log/upload");
		Do("wait 0.1");
		Assert.False(Request("log/upload"));
		Do("wait 0.1");
	}

	// Job 20: the pending event log goes up through RemoteRequest and leaves the saved list.
	[Fact]
	public void EventLogUploaded()
	{
		Game.instance.logUploader.TryToUploadEventLog();
		Do("wait 0.1");
		Assert.Empty(EventLogData.LoadPending());
		Assert.Contains(ApiServer.LogLines, line => line.Contains("TGLogin") && line.Contains(SystemInfo.deviceUniqueIdentifier));
	}

	// Job 21: a score is submitted, the ranking parsed per cat, an identical reply reuses the parsed object.
	[Fact]
	public void ScoreAndRanking()
	{
		RemoteRequestNorvovex.SubmitScoreResponse submitted = null;
		RemoteRequestNorvovex.Instance.SubmitScore("rank-player", 0, "Ann", "f", 99999, "", "", RemoteRequestNorvovex.CAT_TYPE_ROBOT, (result, response) => submitted = response);
		Do("wait 0.1");
		Assert.Equal(1, submitted.isSuccess);
		Assert.Equal(1, submitted.userRank.ranking);
		RemoteRequestNorvovex.GetRankingResponse first = null, second = null;
		RemoteRequestNorvovex.Instance.GetRanking("rank-player", (result, response) => first = response);
		Do("wait 0.3");
		Assert.Equal("Ann", first.ranksRobot[0].name);
		Assert.Equal(99999, first.userRankRobot.score);
		Assert.Null(first.userRankNormal);
		Assert.NotNull(first.ranksNormal);
		RemoteRequestNorvovex.Instance.GetRanking("rank-player", (result, response) => second = response);
		Do("wait 0.1");
		Assert.Same(first, second);
	}

	// Job 21: an unreachable server answers Fail with no response.
	[Fact]
	public void RankingFailsWithoutServer()
	{
		RemoteRequest.Instance.SetServerRoot("http://127.0.0.1:1/");
		RemoteRequest.ResultCode code = RemoteRequest.ResultCode.Success;
		RemoteRequestNorvovex.GetRankingResponse response = new RemoteRequestNorvovex.GetRankingResponse();
		RemoteRequestNorvovex.Instance.GetRanking("x", (result, ranking) => { code = result; response = ranking; });
		Do("wait 0.1");
		Assert.Equal(RemoteRequest.ResultCode.Fail, code);
		Assert.Null(response);
	}

	// Job 22: init binds the device, an ad freezes time and pauses the music while shown, callbacks fire once.
	[Fact]
	public void AdsFreezeTimeAndCallOnce()
	{
		Assert.Contains(EventLogData.LoadPending(), entry => entry.type == "TGLogin" && entry.value == SystemInfo.deviceUniqueIdentifier);
		AudioManager.Instance.PlayBgm("main_theme", true, 0, 0, false);
		int shown = 0, rewarded = 0, closed = 0;
		float scaleShown = -1;
		bool musicShown = true;
		TGSDKHelper.OnShowSuccess = () => { shown++; scaleShown = Time.timeScale; musicShown = AudioManager.Instance.IsBGMChannelPlaying; };
		TGSDKHelper.OnADAwardSuccess = () => rewarded++;
		TGSDKHelper.OnADClose = () => closed++;
		TGSDKHelper.ShowAd(TGSDKHelper.SCENE_ID_VIDEO_AD_REVIVE);
		TGSDKHelper.ShowAd(TGSDKHelper.SCENE_ID_VIDEO_AD_REVIVE);
		Assert.Equal(0, scaleShown);
		Assert.False(musicShown);
		Assert.Equal(1, Time.timeScale);
		Assert.True(AudioManager.Instance.IsBGMChannelPlaying);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { shown, rewarded, closed });
	}

	// Job 23: mute bits, difficulty, cleared stages and the cat are saved and loaded again.
	[Fact]
	public void SavedSettings()
	{
		SquaishPersistence settings = SquaishPersistence.Instance;
		settings.MuteBGM(true);
		settings.MuteSFX(true);
		Assert.Equal(3, settings.AudioMute);
		settings.MuteBGM(false);
		settings.SetDifficulty(2);
		settings.ClearedStages = 4;
		settings.SetSelectCatId(3);
		Player.Reset();
		Scenes.Start();
		settings = SquaishPersistence.Instance;
		Assert.Equal(2, settings.AudioMute);
		Assert.Equal(4, settings.ClearedStages);
		Assert.Equal(3, settings.GetSelectCatId());
		Assert.Equal(2, PlayerPrefs.GetInt("difficulty"));
		PlayerPrefs.DeleteKey("difficulty");
		settings.SetDifficulty(2);
		Assert.False(PlayerPrefs.HasKey("difficulty"));
	}

	// Job 24: the atlas is loaded at start and a sprite is found by name; a reloaded title loads it again without a fault.
	[Fact]
	public void AtlasSpriteByName()
	{
		Assert.Equal("fragment_3", LoadManager.LoadFragmentSprite("fragment_3").name);
		TextWriter keep = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try {
			Player.Reset();
			Scenes.Start();
		} finally {
			Console.SetOut(keep);
		}
		Assert.DoesNotContain("Exception", printed.ToString());
	}

	// Job 25: editor-only objects are gone at run time.
	[Fact]
	public void EditorOnlyObjectsRemoved()
	{
		Game.instance.InitData(string.Empty);
		Do("call SceneManager.ChangeScene GameScene");
		Do("wait 1");
		Assert.Null(Program.Lookup("EditorOnly/Marker"));
	}
}
