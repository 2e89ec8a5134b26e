using UnityEngine;
using System;

/// <summary>
/// The daily missions: a fixed list, counted in PlayerPrefs under today's date, so every count
/// starts at 0 each day.
/// </summary>
public class DailyMissionManager
{
	private static DailyMissionManager _instance;
	public static DailyMissionManager Instance {
		get {
			if (_instance == null) {
				_instance = new DailyMissionManager();
			}
			return _instance;
		}
	}

	public const int MISSION_PLAY = 0;

	private static readonly DailyMissionInfo.DailyMission[] missions = {
		new DailyMissionInfo.DailyMission("daily_mission_play", 3),
		new DailyMissionInfo.DailyMission("daily_mission_switch", 10),
		new DailyMissionInfo.DailyMission("daily_mission_coin", 500),
	};

	static string CountKey(int index)
	{
		return "daily_mission_" + DateTime.Now.ToString("yyyyMMdd") + "_" + index;
	}

	public DailyMissionInfo GetDailyMissionInfo()
	{
		DailyMissionInfo info = new DailyMissionInfo();
		info.dailyMission = missions;
		info.count = new int[missions.Length];
		for (int i = 0; i < missions.Length; i++) {
			info.count[i] = PlayerPrefs.GetInt(CountKey(i), 0);
		}
		return info;
	}

	/// <summary>
	/// Adds n to today's count of mission index.
	/// </summary>
	public void AddDailyMissionCnt(int index, int n)
	{
		PlayerPrefs.SetInt(CountKey(index), PlayerPrefs.GetInt(CountKey(index), 0) + n);
		PlayerPrefs.Save();
	}
}
