using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Home panel: the current cat's name and the player's level, the localized logo, and on start
/// the rate prompt and the pending-achievement check.
/// </summary>
public class HomeManager : MonoBehaviour
{
	private Transform tr;

	private static HomeManager _instance;
	public static HomeManager Instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		tr = transform;
	}

	void Start()
	{
		SetLocalizedSprites();
		StartCoroutine(OfferPrompts());
	}

	/// <summary>
	/// Waits one frame so the rate panel and the header have run their own Start first.
	/// </summary>
	private IEnumerator OfferPrompts()
	{
		yield return null;
		if (RateScript.instance.CanShowRatePanel()) {
			RateScript.instance.ActivePanel();
			RateScript.instance.ShowPanel();
		}
		HeaderConfigScript.Instance.CheckShowAchievement();
	}

	public void RefreshText()
	{
		tr.Find("CatName").GetComponent<Text>().text = LocalizationManager.dictionary["cat_name_" + Game.instance.playerData.catId];
		int level = Game.instance.getUserLv(Game.instance.playerData.exp);
		tr.Find("UserLevel").GetComponent<Text>().text = LocalizationManager.GetReplacableString("home_user_level", level.ToString());
	}

	/// <summary>
	/// Everything shown in the current language, the texts and the logo; ConfigScript calls it when
	/// the language changes.
	/// </summary>
	public void SetLocalizedSprites()
	{
		RefreshText();
		tr.Find("Logo").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Localized/home_logo_" + LocalizationManager.GetCurrentLanguage());
	}
}
