using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One daily mission in the list (children "Title" and "Count"); index picks the mission.
/// </summary>
public class DailyMissionItem : MonoBehaviour
{
	public int index;

	void Start()
	{
		UpdateUI();
	}

	public void UpdateUI()
	{
		DailyMissionInfo info = DailyMissionManager.Instance.GetDailyMissionInfo();
		if (index < 0 || index >= info.dailyMission.Length) return;
		DailyMissionInfo.DailyMission mission = info.dailyMission[index];
		transform.Find("Title").GetComponent<Text>().text = LocalizationManager.GetReplacableString(mission.nameKey, mission.condition.ToString());
		transform.Find("Count").GetComponent<Text>().text = Mathf.Min(info.count[index], mission.condition) + "/" + mission.condition;
	}
}
