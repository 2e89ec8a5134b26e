using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Events kept for the server: each is added to a pending list saved in PlayerPrefs, which
/// EventLogUploader sends.
/// </summary>
public class EventLogData
{
	public enum EventType
	{
		BuyCoin,
		BuyRuby,
		BuyStamina,
		BuyRevive,
		BuyTimeRevive,
		BuyFragment,
		GetAchieveReward,
		GetGiftCoin,
		GetGiftStamina,
		GetGiftRevive,
		GetGiftTime,
		GetGiftFragment,
		RateUs,
		ShowAchivements,
		TGLogin,
	}

	/// <summary> One kept event; id tells apart the events sent from those added since. </summary>
	public class Entry
	{
		public int id;
		public string type;
		public string value;
		public long time;
	}

	const string PendingKey = "EventLogPending";
	const string NextIdKey = "EventLogNextId";

	public void SaveEventData(EventType type, string value)
	{
		List<Entry> list = LoadPending();
		int id = PlayerPrefs.GetInt(NextIdKey, 1);
		PlayerPrefs.SetInt(NextIdKey, id + 1);
		list.Add(new Entry { id = id, type = type.ToString(), value = value, time = Common.GetCurrentTime() });
		SavePending(list);
	}

	public static List<Entry> LoadPending()
	{
		string json = PlayerPrefs.GetString(PendingKey, string.Empty);
		if (string.IsNullOrEmpty(json)) return new List<Entry>();
		return JsonMapper.ToObject<List<Entry>>(json);
	}

	public static void SavePending(List<Entry> list)
	{
		PlayerPrefs.SetString(PendingKey, JsonMapper.ToJson(list));
		PlayerPrefs.Save();
	}
}
