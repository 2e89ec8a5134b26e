/*
 * Runs a three-tab achievements panel. Awake caches the tab and scroll-area transforms, and Start
 * localizes the tab labels and hides the panel. ShowPanel pauses the header coin and stamina
 * indicators, activates the panel, fills the achievement items through chained coroutines and
 * plays the show animation. HidePanel resumes and refreshes the header and plays the hide
 * animation. TabPressed switches which scroll area is visible, and RefreshContentText re-localizes
 * the tabs and every item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelAchievements : MonoBehaviour {

	/// <summary>
	/// Number of item clones GenItems creates. items needs one slot per configured achievement,
	/// since DisplayAchievement fills one slot per match.
	/// </summary>
	private const int itemsMax = 19;
	public AchievementItem[] items;
	
	public Sprite selectedTabImg, unselectedTabImg;
	private Animator panelAnimator;

	private static PanelAchievements _instance;
	public static PanelAchievements instance { get { return _instance; } }
	
	private Transform tr;
	private Transform tab1, tab2, tab3;
	private Transform content1, content2, content3;
	
	/// <summary>
	/// Next free slot in items. The three DisplayAchievement passes share it, so each pass appends
	/// after the previous one.
	/// </summary>
	private int startIndex;
	
	void Awake () {
		// Assigned in Awake, which runs before Start deactivates the object, so instance is set
		// while the panel starts hidden.
		_instance = this;
		
		tr = transform;
		tab1 = tr.FindChild("Tabs/Tab1");
		tab2 = tr.FindChild("Tabs/Tab2");
		tab3 = tr.FindChild("Tabs/Tab3");
		
		content1 = tr.FindChild("ScrollRect1");
		content2 = tr.FindChild("ScrollRect2");
		content3 = tr.FindChild("ScrollRect3");
	}

	// Use this for initialization
	void Start () {
		panelAnimator = tr.parent.GetComponent<Animator>();
		tab1.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = LocalizationManager.dictionary["mission_tab1"];
		tab2.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = LocalizationManager.dictionary["mission_tab2"];
		tab3.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = LocalizationManager.dictionary["mission_tab3"];
		DeactivePanel();
	}

	public void DeactivePanel() {
		gameObject.SetActive(false);
	}

	public void ActivePanel() {
		gameObject.SetActive(true);
	}

	IEnumerator UpdateData() {
		startIndex = 0;
		
		// Each pass is awaited before the next, so finished achievements fill the first slots,
		// then unfinished ones, then rewarded ones. Example: with 2 finished and 3 unfinished,
		// slots 0-1 get finished ids and slots 2-4 get unfinished ones.
		yield return StartCoroutine(DisplayAchievement(AchievementManager.AchieveStatus.Finished));
		yield return StartCoroutine(DisplayAchievement(AchievementManager.AchieveStatus.Unfinished));
		yield return StartCoroutine(DisplayAchievement(AchievementManager.AchieveStatus.Rewarded));
	}
	
	IEnumerator DisplayAchievement(AchievementManager.AchieveStatus status) {
		// One item is filled per frame; slots beyond the last match keep whatever id they held
		// before.
		foreach(string key in AchievementManager.Instance.dictConfig.Keys) {
			AchievementManager.Config config = AchievementManager.Instance.dictConfig[key];
			if (AchievementManager.Instance.GetAchievementStatus(key, config.condition) == status) {
				items[startIndex].AchievementId = key;
				startIndex++;
				yield return null;
			}
		}
		
		yield return null;
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	[ContextMenu("GenItems")]
	void GenItems() {
		items = new AchievementItem[itemsMax];
		Transform itemCell = tr.Find("ScrollRect3/Content/Grid/AchievementItem0");
		itemCell.gameObject.SetActive(false);
		
		for(int i = 0; i < itemsMax; i++) {
			GameObject go = Instantiate(itemCell.gameObject) as GameObject;
			go.SetActive(true);
			go.transform.SetParent(itemCell.parent);
			go.name = "AchievementItem" + i;
			go.transform.localScale = itemCell.localScale;
			go.transform.localPosition = itemCell.localPosition;
			
			items[i] = go.GetComponent<AchievementItem>();
		}
	}

	/// <summary>
	/// index selects a tab only when isAuto is true; otherwise the tab chosen last time stays.
	/// </summary>
	public void ShowPanel(bool isAuto = false, int index = 2) {
		new EventLogData().SaveEventData(EventLogData.EventType.ShowAchivements, isAuto ? "1" : "0");

		if (isAuto) {
			TabPressed(index);			
		}
		
		HeaderUIManager.instance.headerCoinIndicator.PausePlay();
		HeaderUIManager.instance.headerStaminaIndicator.PausePlay();
		ActivePanel();
		StartCoroutine(UpdateData());
		panelAnimator.SetTrigger("Trigger_show_achievements");
	}
	
	public void PopupPanel() {
		EventLog.Save(EventLog.EventType.ButtonClick, EventLog.ButtonClick.HomeAchievement.ToString());
		ShowPanel();
	}
	
	/// <summary>
	/// Does not deactivate the panel itself. It restores the header indicators paused in ShowPanel
	/// and triggers the hide animation.
	/// </summary>
	public void HidePanel() {
		
		HeaderUIManager.instance.headerCoinIndicator.ResumePlay();
		HeaderUIManager.instance.headerStaminaIndicator.ResumePlay();
		HeaderUIManager.instance.RefreshAll();
		
		HeaderConfigScript.Instance.UpdateUI();
		panelAnimator.SetTrigger("Trigger_hide_achievements");
	}
	
	/// <summary>
	/// num 0, 1 or 2 selects a tab: that tab is scaled to 1.2 and given the selected sprite, and
	/// its scroll area is the only one shown. Any other value deselects all three.
	/// </summary>
	public void TabPressed(int num) {
		Vector3 bigger = new Vector3(1.2f, 1.2f, 1.2f);
		Vector3 oneScale = Vector3.one;
		
		tab1.localScale = num == 0 ? bigger : oneScale;
		tab2.localScale = num == 1 ? bigger : oneScale;
		tab3.localScale = num == 2 ? bigger : oneScale;
		
		tab1.GetComponent<UnityEngine.UI.Image>().sprite = num == 0 ? selectedTabImg : unselectedTabImg;
		tab2.GetComponent<UnityEngine.UI.Image>().sprite = num == 1 ? selectedTabImg : unselectedTabImg;
		tab3.GetComponent<UnityEngine.UI.Image>().sprite = num == 2 ? selectedTabImg : unselectedTabImg;
		
		content1.gameObject.SetActive(num == 0);
		content2.gameObject.SetActive(num == 1);
		content3.gameObject.SetActive(num == 2);
	}

	public void RefreshContentText() {

		tab1.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = LocalizationManager.dictionary["mission_tab1"];
		tab2.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = LocalizationManager.dictionary["mission_tab2"];
		tab3.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = LocalizationManager.dictionary["mission_tab3"];

		// The true argument includes inactive items, so hidden tabs refresh too.
		LoginAchievementItem[] items1 = content1.GetComponentsInChildren<LoginAchievementItem>(true);
		foreach (LoginAchievementItem item in items1) {
			item.UpdateUI();
		}

		DailyMissionItem[] items2 = content2.GetComponentsInChildren<DailyMissionItem>(true);
		foreach (DailyMissionItem item in items2) {
			item.UpdateUI();
		}

		AchievementItem[] items3 = content3.GetComponentsInChildren<AchievementItem>(true);
		foreach (AchievementItem item in items3) {
			item.UpdateUI();
		}
	}
}
