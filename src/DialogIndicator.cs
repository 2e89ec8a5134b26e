using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message dialog: title, content and the buttons each form needs (OK, Cancel, Shop, Ad),
/// and the reward icon and number for a reward. Hidden until shown; a button press hides it, then
/// calls that button's delegate.
/// </summary>
public class DialogIndicator : MonoBehaviour
{
	public delegate void DialogCloseDelegate();

	private static DialogIndicator _instance;
	public static DialogIndicator instance { get { return _instance; } }

	public bool IsShowing;

	private Transform tr;
	private Text titleText;
	private Text contentText;
	private GameObject okButton, cancelButton, shopButton, adButton;
	private Image rewardIcon;
	private Text rewardNum;

	private DialogCloseDelegate onOk, onCancel, onShop, onAd;

	void Awake()
	{
		_instance = this;
		tr = transform;
		titleText = tr.Find("Title").GetComponent<Text>();
		contentText = tr.Find("Content").GetComponent<Text>();
		okButton = tr.Find("OkButton").gameObject;
		cancelButton = tr.Find("CancelButton").gameObject;
		shopButton = tr.Find("ShopButton").gameObject;
		adButton = tr.Find("AdButton").gameObject;
		rewardIcon = tr.Find("RewardIcon").GetComponent<Image>();
		rewardNum = tr.Find("RewardNum").GetComponent<Text>();
		Hide();
	}

	public void SetDialogTitle(string title)
	{
		titleText.text = title;
	}

	public void SetContent(string content)
	{
		contentText.text = content;
	}

	/// <summary>
	/// OK only. animated: the show animation is triggered.
	/// </summary>
	public void ShowDialog(DialogCloseDelegate onOk, bool animated = true)
	{
		Show(onOk, null, null, null, false, animated);
	}

	/// <summary>
	/// OK and Cancel.
	/// </summary>
	public void ShowDialog(DialogCloseDelegate onOk, DialogCloseDelegate onCancel, bool animated)
	{
		Show(onOk, onCancel, null, null, false, animated);
	}

	public void ShowSimpleDialog(string title, string content)
	{
		SetDialogTitle(title);
		SetContent(content);
		ShowDialog(null);
	}

	public void ShowNoEnoughCoinDialog()
	{
		SetDialogTitle(LocalizationManager.dictionary["error_title"]);
		SetContent(LocalizationManager.dictionary["not_enough_coin"]);
		ShowDialog(null);
	}

	/// <summary>
	/// OK closes, Shop goes shopping; the Ad button shows only while the stamina ad is on and its
	/// interval has passed since the last free stamina.
	/// </summary>
	public void ShowNoEnoughStaminaDialog(DialogCloseDelegate onClose, DialogCloseDelegate onShop, DialogCloseDelegate onAd)
	{
		SetDialogTitle(LocalizationManager.dictionary["no_stamina_title"]);
		SetContent(LocalizationManager.dictionary["no_stamina_content"]);
		bool adReady = Config.Instance.IsAdOn(Config.AD_STAMINA)
			&& Common.GetCurrentTime() - Game.instance.playerData.freeStaminaAdsGotTimestamp >= Config.Instance.GetAdIntervalSeconds(Config.AD_STAMINA);
		Show(onClose, null, onShop, adReady ? onAd : null, false, true);
	}

	public void ShowRewardDialog(DialogCloseDelegate onClose, Sprite icon, int num, string name, string title)
	{
		SetDialogTitle(title);
		SetContent(name);
		rewardIcon.sprite = icon;
		rewardNum.text = "x" + num;
		Show(onClose, null, null, null, true, true);
	}

	void Show(DialogCloseDelegate ok, DialogCloseDelegate cancel, DialogCloseDelegate shop, DialogCloseDelegate ad, bool reward, bool animated)
	{
		onOk = ok;
		onCancel = cancel;
		onShop = shop;
		onAd = ad;

		okButton.SetActive(true);
		cancelButton.SetActive(cancel != null);
		shopButton.SetActive(shop != null);
		adButton.SetActive(ad != null);
		rewardIcon.gameObject.SetActive(reward);
		rewardNum.gameObject.SetActive(reward);

		SetButtonText(okButton, "dialog_ok");
		SetButtonText(cancelButton, "dialog_cancel");
		SetButtonText(shopButton, "dialog_shop");
		SetButtonText(adButton, "dialog_ad");

		IsShowing = true;
		gameObject.SetActive(true);
		if (animated) {
			GetComponent<Animator>().SetTrigger("Trigger_show");
		}
	}

	void SetButtonText(GameObject button, string key)
	{
		if (button.activeSelf) {
			button.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.dictionary[key];
		}
	}

	void Hide()
	{
		IsShowing = false;
		gameObject.SetActive(false);
	}

	public void OnOkButtonPressed()
	{
		Press(onOk);
	}

	public void OnCancelButtonPressed()
	{
		Press(onCancel);
	}

	public void OnShopButtonPressed()
	{
		Press(onShop);
	}

	public void OnAdButtonPressed()
	{
		Press(onAd);
	}

	/// <summary>
	/// Hides the dialog, then calls the pressed button's delegate, if any.
	/// </summary>
	void Press(DialogCloseDelegate pressed)
	{
		onOk = onCancel = onShop = onAd = null;
		Hide();
		if (pressed != null) pressed();
	}
}
