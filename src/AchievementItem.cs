/*
 * Shows one achievement from AchievementManager in the Title, Desc and GetText child texts.
 * Setting AchievementId, and Start, refresh the texts; a click tries to claim the reward and, on
 * success, refreshes this item and the header's scripts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement in the list (children "Title", "Desc", "GetText"); a click claims it when
/// finished.
/// </summary>
public class AchievementItem : MonoBehaviour
{
	/// <summary>
	/// Null until set from outside; UpdateUI and clicks do nothing while it is null or not a key of
	/// dictConfig.
	/// </summary>
	private string achievementId;

	public string AchievementId {
		get { return achievementId; }
		set {
			achievementId = value;
			UpdateUI();
		}
	}

	void Start()
	{
		// Needs a Button on the same object.
		GetComponent<Button>().onClick.AddListener(OnClicked);
		UpdateUI();
	}

	public void UpdateUI()
	{
		AchievementManager.Config config;
		if (achievementId == null || !AchievementManager.Instance.dictConfig.TryGetValue(achievementId, out config)) {
			return;
		}
		Transform tr = transform;
		// The count is capped at the condition, so a counter of 1500 against 1000 shows
		// "1000/1000".
		int count = Mathf.Min(AchievementManager.Instance.GetAchiveCnt(config.counter), config.condition);
		tr.Find("Title").GetComponent<Text>().text = LocalizationManager.GetReplacableString(config.nameKey, config.condition.ToString());
		tr.Find("Desc").GetComponent<Text>().text = LocalizationManager.GetReplacableString("achievement_reward", config.reward.ToString())
			+ "  " + count + "/" + config.condition;

		string key;
		switch (AchievementManager.Instance.GetAchievementStatus(achievementId, config.condition)) {
		case AchievementManager.AchieveStatus.Finished: key = "achievement_get"; break;
		case AchievementManager.AchieveStatus.Rewarded: key = "achievement_got"; break;
		default: key = "achievement_unfinished"; break;
		}
		tr.Find("GetText").GetComponent<Text>().text = LocalizationManager.dictionary[key];
	}

	void OnClicked()
	{
		// A claim that fails, because the achievement is unfinished or already rewarded, leaves
		// the UI unchanged.
		if (achievementId == null || !AchievementManager.Instance.GetAchievementReward(achievementId)) {
			return;
		}
		UpdateUI();
		// The coin reward changes what the header shows, so the header is refreshed whenever it
		// exists.
		if (HeaderUIManager.instance != null) {
			HeaderUIManager.instance.Refresh();
		}
		if (HeaderConfigScript.Instance != null) {
			HeaderConfigScript.Instance.UpdateUI();
		}
	}
}
