/*
 * Shows one day of a seven-day login reward track and grants that day's reward on click. Progress
 * lives in PlayerPrefs under two keys that GenLoginRewardKey makes per account: a count of claimed
 * days, and the yyyyMMdd day of the last claim. UpdateUI compares this item's index with the count
 * to pick the claimed, claimable or unfinished look. GetLoginReward writes both keys, hands out
 * the item and then calls UpdateUI again.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class LoginAchievementItem : MonoBehaviour {

	/// <summary>
	/// Zero-based day slot. It indexes the seven-entry reward arrays below and is compared with the
	/// stored claim count, so it has to stay within 0 to 6.
	/// </summary>
	public int index;

	public Sprite[] fragmentsSprite = new Sprite[4];
	public Sprite coinSprite, reviveSprite, timeSprite, staminaSprite;
	public Sprite[] iconSprite;
	public Sprite iconUnfinished, iconFinished, iconRewarded;

	/// <summary>
	/// Filled in Start in the same order as the type and amount arrays, so entry i names the reward
	/// of day i.
	/// </summary>
	private string[] loginRewardName;
	/// <summary> 0 = Coin, 1 = stamina, 2 = revive, 3 = time, 1000 + x = fragment x </summary>
	private int[] loginRewardType = new int[] {0, 2, 1007, 0, 3, 0, 1001};

	/// <summary>
	/// Amount handed out for each day, read at the same index as the type array; for day 0 this is
	/// 2000 coins.
	/// </summary>
	private int[] loginRewardNum = new int[]{2000, 	3, 5, 	3000, 3, 5000,	5};
	private float progressBarMaxWidth = 2016f;

	public Color unfinishedColor = Color.grey, normalColor = Color.white;
	public Color normalTextColor = Color.blue, rewardedTextColor = Color.yellow;

	public Color myBlue = new Color(0.11372549f, 0.9098039f, 0.99607843f);
	public Color myGreen = new Color(0.3647059f, 0.98039216f, 0.34901962f);
	public Color myYellow = new Color(1f, 0.95686275f, 0.39215687f);
		
	// Use this for initialization
	void Start () {
		// The order must match loginRewardType: the third entry names the fragment for type 1007
		// and the last names the fragment for type 1001.
		loginRewardName = new string[] {LocalizationManager.dictionary ["item_coin_name"], 
			LocalizationManager.dictionary ["item_revive_name"],
			LocalizationManager.dictionary ["fighter_fragment"],
			LocalizationManager.dictionary ["item_coin_name"],
			LocalizationManager.dictionary ["item_time_name"],
			LocalizationManager.dictionary ["item_coin_name"],
			LocalizationManager.dictionary ["bomb_fragment"],
		};

		// Clicks on this object's Button go to GetLoginReward, so the object needs a Button
		// component.
		gameObject.GetComponent<Button>().onClick.AddListener(GetLoginReward);
		
		UpdateUI();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void UpdateUI() {

		string loginRewardTime_key = GenLoginRewardKey ("LoginRewardTime");
		// times is how many days this account has claimed. Example with times 2: items 0 and 1
		// show as got, item 2 shows as get if no claim was made today, and items 3 to 6 show as
		// unfinished.
		int times = PlayerPrefs.GetInt(loginRewardTime_key, 0);
		bool canGetReward = CanGetLoginReward ();

		transform.FindChild("Desc").GetComponent<Text>().text = string.Empty;
		transform.FindChild("Title").GetComponent<Text>().text = LocalizationManager.GetReplacableString("login_day_cnt", (index + 1).ToString());

		if (index < times) {
			transform.Find ("GetText").GetComponent<Text> ().text = LocalizationManager.dictionary ["achievement_got"];
			SetColorOfChildren (myYellow, normalTextColor);
			SetRewardActive ();

		} else if (index == times && canGetReward) {
			transform.Find ("GetText").GetComponent<Text> ().text = LocalizationManager.dictionary ["achievement_get"];
			SetColorOfChildren (myGreen, normalTextColor);
			SetRewardActive ();

		} else {

			transform.Find ("GetText").GetComponent<Text> ().text = LocalizationManager.dictionary ["achievement_unfinished"];
			SetColorOfChildren (myBlue, normalTextColor);
			SetRewardActive ();
		}
	}

	private void SetRewardActive() {
		// Runs in every state, so the amount and reward icon show whether or not the day is
		// claimed. Types 0 to 3 map to fixed sprites. Any other type is read as 1000 plus a
		// fragment slot: 1007 gives slot 7, which is clamped to 0..8 before it indexes
		// fragmentsSprite.
		transform.Find ("Reward").GetComponent<Text> ().text = loginRewardNum [index].ToString ();

		// set icons
		Sprite rewardIcon;
		switch (loginRewardType [index]) {
		case 0: 
			rewardIcon = coinSprite; 
			break;
		case 1: 
			rewardIcon = staminaSprite; 
			break;
		case 3: 
			rewardIcon = timeSprite; 
			break;
		case 2:
			rewardIcon = reviveSprite;
			break;
		default: 
			int fragmentIndex = loginRewardType [index] - 1000;
			fragmentIndex = Mathf.Clamp (fragmentIndex, 0, 8);
			rewardIcon = fragmentsSprite [fragmentIndex];
			break;
		}
		// The frame icon uses the fourth entry of iconSprite in all three states, so iconSprite
		// needs at least four entries.
		transform.FindChild("Icon").GetComponent<Image>().sprite = iconSprite[3];
		transform.FindChild("Reward/Icon").GetComponent<Image>().sprite = rewardIcon;
	}

	/// <summary>
	/// When a user is logged in, appends a dot and the account openId, so LoginRewardTime becomes
	/// LoginRewardTime.openId and each account keeps its own progress. With no login the bare key
	/// is used and shared.
	/// </summary>
	private static string GenLoginRewardKey(string key = "LastLoginReward") {
		// use userid!
		if (U8Controller.hasLogined && (U8Controller.Instance.UserInfo != null)) {
			key = key + "." + U8Controller.Instance.UserInfo.openId;
		}
		return key;
	}


	public static bool CanGetLoginReward() {

		string lastLoginReward_key = GenLoginRewardKey ("LastLoginReward");

		// A missing key reads as 0, which is below any current day number, so a player who has
		// never claimed can claim.
		string lastLoginTime = PlayerPrefs.GetString(lastLoginReward_key, "0");
		string curTime = DateTime.Now.ToString("yyyyMMdd");

		// Both values are yyyyMMdd strings parsed as integers, so a numeric less-than compares
		// calendar days in local time. A second claim on the same day compares equal and returns
		// false.
		int lastLoginTime_i = Convert.ToInt32(lastLoginTime);
		int curTime_i = Convert.ToInt32(curTime);

		if (lastLoginTime_i < curTime_i) {
			return true;
		}

		return false;
	}

	#region When player click
	void GetLoginReward() {

		string loginRewardTime_key = GenLoginRewardKey ("LoginRewardTime");

		int times = PlayerPrefs.GetInt(loginRewardTime_key, 0);

		// Only the item whose index equals the claim count reacts, and only once per local day;
		// clicks on other days' items do nothing.
		if ((!CanGetLoginReward()) || (times != index)) {
			return;
		}

		// After the guard, times equals index, so idx is this item's index; the modulo keeps it
		// inside the seven-entry arrays.
		int idx = times % 7;

		EventLog.FinishLoginMission(idx.ToString());

		// The dialog reuses the icon that SetRewardActive placed on Reward/Icon, so
		// SetRewardActive must have run for this index first.
		DialogIndicator.instance.ShowRewardDialog(null, transform.FindChild("Reward/Icon").GetComponent<Image>().sprite, loginRewardNum[idx], loginRewardName[idx], LocalizationManager.dictionary["login_award"]);
		// The claim day is stored before the item is granted and the count is raised; all of them
		// are flushed together by the later PlayerPrefs.Save.
		PlayerPrefs.SetString (GenLoginRewardKey("LastLoginReward"), DateTime.Now.ToString ("yyyyMMdd"));

		if (loginRewardType[idx] == 0) {
			new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + times);
			new EventLogData().SaveEventData(EventLogData.EventType.GetGiftCoin, loginRewardNum[idx].ToString());

			Soomla.Store.StoreInventory.GiveItem("currency_coin", loginRewardNum[idx]);
		}
		else if (loginRewardType[idx] == 1) {
			new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + times);
			new EventLogData().SaveEventData(EventLogData.EventType.GetGiftStamina, loginRewardNum[idx].ToString());

			Soomla.Store.StoreInventory.GiveItem("good_stamina", loginRewardNum[idx]);
		}
		else if (loginRewardType[idx] == 2) {
			new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + times);
			new EventLogData().SaveEventData(EventLogData.EventType.GetGiftRevive, loginRewardNum[idx].ToString());

			Soomla.Store.StoreInventory.GiveItem("good_revive", loginRewardNum[idx]);
		}
		else if (loginRewardType[idx] == 3) {
			new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + times);
			new EventLogData().SaveEventData(EventLogData.EventType.GetGiftTime, loginRewardNum[idx].ToString());

			Soomla.Store.StoreInventory.GiveItem("good_time_revive", loginRewardNum[idx]);
		}
		else if (loginRewardType [idx] >= 1000) {
			new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "login times:" + times);
			new EventLogData().SaveEventData(EventLogData.EventType.GetGiftFragment, loginRewardNum[idx].ToString());

			// Type 1001 gives slot 1, which picks the store item id from
			// ShopScript.ballFragmentIds.
			int fragmentIndex = loginRewardType[idx] - 1000;
			Soomla.Store.StoreInventory.GiveItem(ShopScript.ballFragmentIds[fragmentIndex], loginRewardNum[idx]);
		}

		// Raising the count makes the next item the claimable one; UpdateUI then redraws this item
		// as got.
		times += 1;
		PlayerPrefs.SetInt(loginRewardTime_key, times);

		PlayerPrefs.Save ();
		UpdateUI ();
	}

	#endregion

	/// <summary>
	/// Expects children named IconBorder, Title, Desc, GetFrame and GetText. color tints the
	/// background images and textColor tints the texts.
	/// </summary>
	void SetColorOfChildren(Color color, Color textColor) {
		GetComponent<Image>().color = color;
		transform.FindChild("IconBorder").GetComponent<Image>().color = color;
		transform.FindChild("Title").GetComponent<Text>().color = textColor;
		transform.FindChild("Desc").GetComponent<Text>().color = textColor;
		transform.FindChild("GetFrame").GetComponent<Image>().color = color;
		transform.FindChild("GetText").GetComponent<Text>().color = textColor;
	}
}
