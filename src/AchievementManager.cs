using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// Achievements: each counts one counter (kept in PlayerPrefs) up to its condition, then can be
/// claimed once for its coin reward.
/// </summary>
public class AchievementManager
{
	private static AchievementManager _instance;
	public static AchievementManager Instance {
		get {
			if (_instance == null) {
				_instance = new AchievementManager();
			}
			return _instance;
		}
	}

	public enum AchieveStatus
	{
		Unfinished,
		Finished,
		Rewarded,
	}

	public class Config
	{
		/// <summary> The counter it reads. </summary>
		public string counter;
		public int condition;
		/// <summary> Coins given on claiming. </summary>
		public int reward;
		/// <summary> Localization key of its title; {0} is the condition. </summary>
		public string nameKey;

		public Config(string counter, int condition, int reward, string nameKey)
		{
			this.counter = counter;
			this.condition = condition;
			this.reward = reward;
			this.nameKey = nameKey;
		}
	}

	/// <summary> Achievement id to its config, in display order. </summary>
	public Dictionary<string, Config> dictConfig = new Dictionary<string, Config> {
		{ "coin_all_1", new Config("coin_all", 1000, 200, "achieve_coin_all") },
		{ "coin_all_2", new Config("coin_all", 10000, 1000, "achieve_coin_all") },
		{ "coin_all_3", new Config("coin_all", 50000, 3000, "achieve_coin_all") },
		{ "coin_all_4", new Config("coin_all", 200000, 10000, "achieve_coin_all") },
	};

	const string CountKeyPrefix = "achieve_cnt_";
	const string RewardedKeyPrefix = "achieve_rewarded_";

	string CounterOf(string key)
	{
		Config config;
		return dictConfig.TryGetValue(key, out config) ? config.counter : key;
	}

	public int GetAchiveCnt(string counter)
	{
		return PlayerPrefs.GetInt(CountKeyPrefix + counter, 0);
	}

	public void AddAchiveCnt(string counter, int n, bool save)
	{
		PlayerPrefs.SetInt(CountKeyPrefix + counter, GetAchiveCnt(counter) + n);
		if (save) {
			PlayerPrefs.Save();
		}
	}

	public AchieveStatus GetAchievementStatus(string key, int condition)
	{
		if (PlayerPrefs.GetInt(RewardedKeyPrefix + key, 0) == 1) {
			return AchieveStatus.Rewarded;
		}
		return GetAchiveCnt(CounterOf(key)) >= condition ? AchieveStatus.Finished : AchieveStatus.Unfinished;
	}

	/// <summary>
	/// Gives a finished achievement's coins and marks it rewarded; false when it is not finished.
	/// </summary>
	public bool GetAchievementReward(string key)
	{
		Config config;
		if (!dictConfig.TryGetValue(key, out config) || GetAchievementStatus(key, config.condition) != AchieveStatus.Finished) {
			return false;
		}
		PlayerPrefs.SetInt(RewardedKeyPrefix + key, 1);
		PlayerPrefs.Save();
		StoreInventory.GiveItem("currency_coin", config.reward);
		new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, key);
		return true;
	}
}
