/*
 * Keeps the header's badges current and opens the achievements panel when something is waiting.
 * Awake sets the staff notify badge, shows or hides the community items and disables the
 * leaderboard button. UpdateUI recomputes three flags and shows the AchievementNotify badge if any
 * is set. CheckShowAchievement reads those flags, so it reflects the last UpdateUI call.
 */
using UnityEngine;
using System.Collections;

public class HeaderConfigScript : MonoBehaviour {
	private Transform tr;
	private bool hasNewAchieve;
	private bool hasNewLoginReward;
	private bool hasNewDailyReward;

	private static HeaderConfigScript _instance = null;
	public static HeaderConfigScript Instance {
		get {
			return _instance;
		}
	}

	void Awake() {
		_instance = this;
		tr = transform;
		tr.FindChild("Notify").gameObject.SetActive(!Game.instance.playerData.staffFinished && Game.instance.IsStaffUnlocked());

		bool isCommunityOn = Config.Instance.IsCommunityOn();
		tr.FindChild("CommunityBase").gameObject.SetActive(isCommunityOn);
		tr.FindChild("Community").gameObject.SetActive(isCommunityOn);	
		tr.FindChild("leadboard").GetComponent<UnityEngine.UI.Button>().interactable = false;
	}

	void Start() {
		UpdateUI();
	}

	public void CheckShowAchievement() {
		StartCoroutine(WaitToShowAchievement());
	}

	/// <summary>
	/// After a 0.3 s wait, and only if home is interactive, opens the panel on a single tab chosen
	/// by priority: achievements (2), then daily missions (1), then login reward (0).
	/// </summary>
	private IEnumerator WaitToShowAchievement() {
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.3f));
		if (Game.instance.IsHomeInteractive()) {
			if (hasNewAchieve) {
				PanelAchievements.instance.ShowPanel(true, 2);
			} else if (hasNewDailyReward) {
				PanelAchievements.instance.ShowPanel(true, 1);
			} else if (hasNewLoginReward) {
				PanelAchievements.instance.ShowPanel(true, 0);
			}
		}
		yield break;
	}

	public void ShowCommunityPanel() {
	}
		
	public void UpdateUI() {
		// All three flags are cleared first, so a reward that has since been claimed no longer
		// lights the badge.
		hasNewAchieve = false;
		hasNewDailyReward = false;
		hasNewLoginReward = false;

		// Stops at the first achievement whose status is Finished, since one is enough to set the
		// flag.
		foreach (string key in AchievementManager.Instance.dictConfig.Keys) {
			AchievementManager.Config config = AchievementManager.Instance.dictConfig[key];
			if(AchievementManager.Instance.GetAchievementStatus(key, config.condition) == AchievementManager.AchieveStatus.Finished) {
				hasNewAchieve = true;
				break;
			}
		}

		DailyMissionInfo missionInfo = DailyMissionManager.Instance.GetDailyMissionInfo();
		// A daily reward counts as pending when any mission's count meets its condition, for
		// example count 5 with condition 5.
		for (int i = 0; i < missionInfo.count.Length; i++) {
			int currentCount = missionInfo.count[i];
			int conditionCount = missionInfo.dailyMission[i].condition;
			if (currentCount >= conditionCount) {
				hasNewDailyReward = true;
				break;
			}
		}

		if (LoginAchievementItem.CanGetLoginReward()) {
			hasNewLoginReward = true;
		}

		tr.FindChild("AchievementNotify").gameObject.SetActive(hasNewAchieve || hasNewDailyReward || hasNewLoginReward);
	}

}
