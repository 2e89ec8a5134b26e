using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Analytics events: each is written to the log.
/// </summary>
public static class EventLog
{
	public enum EventType
	{
		ButtonClick,
		AdStamina,
		RefreshFragment,
		ShopBuy,
		ShopBuySuccess,
		SwitchBall,
		LoginMission,
	}

	public enum ButtonClick
	{
		HomePlay,
		Shop,
		HomeAchievement,
		ConfigSocial,
		ConfigSupport,
		ConfigStaff,
	}

	public enum AdStamina
	{
		PopupClick,
		Success,
	}

	public enum RefreshFragment
	{
		Ruby,
		Ad,
	}

	public static void Save(EventType type, string value)
	{
		Debug.Log("EventLog " + type + ": " + value);
	}

	public static void SaveWithParameters(EventType type, Dictionary<string, object> parameters)
	{
		var sb = new StringBuilder();
		foreach (KeyValuePair<string, object> kv in parameters) {
			if (sb.Length > 0) sb.Append(", ");
			sb.Append(kv.Key).Append('=').Append(kv.Value);
		}
		Save(type, sb.ToString());
	}

	/// <summary>
	/// day: the 0-based day of the seven-day login reward claimed.
	/// </summary>
	public static void FinishLoginMission(string day)
	{
		Save(EventType.LoginMission, day);
	}
}
