using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

/// <summary>
/// The home header's coin, stamina and ruby numbers (children "Coin", "Stamina", "Ruby", each with
/// a HeaderNumberIndicator) and the revive count (child "Revive/Text").
/// </summary>
public class HeaderUIManager : MonoBehaviour
{
	private static HeaderUIManager _instance;
	public static HeaderUIManager instance { get { return _instance; } }

	public HeaderNumberIndicator headerCoinIndicator;
	public HeaderNumberIndicator headerStaminaIndicator;
	public HeaderNumberIndicator headerRubyIndicator;

	private Transform tr;

	void Awake()
	{
		_instance = this;
		tr = transform;
		headerCoinIndicator = tr.Find("Coin").GetComponent<HeaderNumberIndicator>();
		headerStaminaIndicator = tr.Find("Stamina").GetComponent<HeaderNumberIndicator>();
		headerRubyIndicator = tr.Find("Ruby").GetComponent<HeaderNumberIndicator>();
	}

	void Start()
	{
		headerCoinIndicator.SetNumber(Game.instance.getUserCoin());
		headerRubyIndicator.SetNumber(Game.instance.getUserRuby());
		headerStaminaIndicator.SetNumber(Game.instance.getRealStamina());
		RefreshRevive();
	}

	/// <summary>
	/// Coin and ruby numbers count to the balances.
	/// </summary>
	public void Refresh()
	{
		headerCoinIndicator.SetTarget(Game.instance.getUserCoin());
		headerRubyIndicator.SetTarget(Game.instance.getUserRuby());
	}

	public void RefreshStamina()
	{
		headerStaminaIndicator.SetTarget(Game.instance.getRealStamina());
	}

	public void RefreshRevive()
	{
		tr.Find("Revive/Text").GetComponent<Text>().text = StoreInventory.GetItemBalance("good_revive").ToString();
	}

	public void RefreshAll()
	{
		Refresh();
		RefreshStamina();
		RefreshRevive();
	}
}
