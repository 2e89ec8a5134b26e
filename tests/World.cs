using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the start joins it, made new for each test: the engine reset, an empty save, the
/// title scene loaded. The save lives in a folder of the test run's own.
/// </summary>
public abstract class World : IDisposable
{
	static World()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
	}

	protected World()
	{
		Player.Reset();
		PlayerPrefs.DeleteAll();
		AtlasManager.dictSprites.Clear();
		Soomla.Store.SoomlaStore.TestPays = false;
		U8SDKInterface.TestPays = false;
		UnityEngine.Random.InitState(1);
		LocalizationManager.ReloadLanguageResource("EN");
		Scenes.Start();
	}

	public void Dispose()
	{
		Player.Reset();
	}

	/// <summary>
	/// Runs a start-program command (touch, click, call, wait, show) and returns what it said.
	/// </summary>
	protected static string Do(string command)
	{
		return Program.Run(command);
	}

	/// <summary>
	/// Saves the guest's run as the in-game code leaves it, when there is one.
	/// </summary>
	protected static void SaveRun()
	{
		if (Game.instance.stageSaveData != null && Game.instance.playerSaveData != null) {
			PlayerPrefs.SetString("StageSaveData", LitJson.JsonMapper.ToJson(Game.instance.stageSaveData));
			PlayerPrefs.SetString("PlayerSaveData", LitJson.JsonMapper.ToJson(Game.instance.playerSaveData));
		}
	}

	protected static string TextAt(string path)
	{
		return Program.Lookup(path).GetComponent<UnityEngine.UI.Text>().text;
	}
}
