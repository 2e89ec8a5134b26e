using UnityEngine;
using Soomla.Store;

/// <summary>
/// The ball panel's store: its buy and upgrade buttons make it take the store's purchase and error
/// events (the coin shop takes them when it opens, through UnregistShop).
/// </summary>
public class BallSelectShop : ShopScript
{
	public void RegistShop()
	{
		StoreEvents.OnItemPurchased = OnStoreItemPurchased;
		StoreEvents.OnUnexpectedStoreError = OnStoreUnexpectedStoreError;
	}

	public void UnregistShop()
	{
		StoreEvents.OnItemPurchased = delegate {};
		StoreEvents.OnUnexpectedStoreError = delegate {};
	}

	/// <summary>
	/// A bought ball joins the player's balls, those the power-up can feed.
	/// </summary>
	public override void OnStoreItemPurchased(PurchasableVirtualItem pvi, string payload)
	{
		int ballId = System.Array.IndexOf(ballItemIds, pvi.ItemId);
		if (ballId >= 0 && !Game.instance.playerData.ball.ContainsKey(ballId)) {
			Game.instance.playerData.ball[ballId] = new BallData();
			Game.instance.saveLocalUserData();
			BallSelectorPanelCtrl.instance.InitBallPanels();
		}
		base.OnStoreItemPurchased(pvi, payload);
	}

	public void OnBuyBallButtonPressed(int ballId)
	{
		RegistShop();
		PurchaseBall(ballId);
	}

	public void OnUpgradeBallButtonPressed(int ballId)
	{
		RegistShop();
		PurchaseBallLevelup(ballId);
	}
}
