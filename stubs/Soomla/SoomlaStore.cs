// Stand-in for the Soomla Store service (SoomlaStore, StoreEvents, StoreInfo, StoreInventory):
// a small working replacement of the store's virtual economy, balances kept in PlayerPrefs.
// Its market is a billing stand-in: it answers unpaid (OnMarketPurchaseCancelled) unless a test
// sets SoomlaStore.TestPays. Not the real Soomla.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		public static bool Initialized;
		// Set only by tests: the market then pays instead of answering unpaid.
		public static bool TestPays;

		public static void Initialize(IStoreAssets assets)
		{
			StoreInfo.items.Clear();
			StoreInfo.items.AddRange(assets.GetCurrencies());
			StoreInfo.items.AddRange(assets.GetGoods());
			StoreInfo.items.AddRange(assets.GetCurrencyPacks());
			Initialized = true;
		}

		public static void RefreshMarketItemsDetails()
		{
			var list = StoreInfo.items.OfType<PurchasableVirtualItem>().Select(p => p.PurchaseType).OfType<PurchaseWithMarket>().Select(m => m.MarketItem).ToList();
			StoreEvents.OnMarketItemsRefreshFinished(list);
		}
	}

	public static class StoreEvents
	{
		public static Action<int> OnUnexpectedStoreError = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
	}

	public static class StoreInfo
	{
		internal static readonly List<VirtualItem> items = new List<VirtualItem>();

		internal static VirtualItem Get(string itemId)
		{
			return items.FirstOrDefault(i => i.ItemId == itemId);
		}

		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
		{
			return items.OfType<PurchasableVirtualItem>().FirstOrDefault(p => p.PurchaseType is PurchaseWithMarket m && m.MarketItem.ProductId == productId);
		}

		// The good's upgrades in order: level n is chain[n - 1].
		internal static List<UpgradeVG> UpgradeChain(string goodId)
		{
			var ups = items.OfType<UpgradeVG>().Where(u => u.GoodItemId == goodId).ToList();
			var chain = new List<UpgradeVG>();
			var cur = ups.FirstOrDefault(u => string.IsNullOrEmpty(u.PrevItemId));
			while (cur != null && !chain.Contains(cur)) {
				chain.Add(cur);
				cur = ups.FirstOrDefault(u => u.PrevItemId == cur.ItemId);
			}
			return chain;
		}
	}

	public static class StoreInventory
	{
		const string BalanceKey = "soomla.balance.";
		const string UpgradeKey = "soomla.upgrade.";

		public static int GetItemBalance(string itemId)
		{
			return PlayerPrefs.GetInt(BalanceKey + itemId, 0);
		}

		public static void GiveItem(string itemId, int amount)
		{
			var item = StoreInfo.Get(itemId);
			var pack = item as VirtualCurrencyPack;
			var goodPack = item as SingleUsePackVG;
			var upgrade = item as UpgradeVG;
			if (pack != null)
				GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
			else if (goodPack != null)
				GiveItem(goodPack.GoodItemId, goodPack.GoodAmount * amount);
			else if (item is LifetimeVG)
				PlayerPrefs.SetInt(BalanceKey + itemId, 1);
			else if (upgrade != null)
				PlayerPrefs.SetInt(UpgradeKey + upgrade.GoodItemId, StoreInfo.UpgradeChain(upgrade.GoodItemId).IndexOf(upgrade) + 1);
			else
				PlayerPrefs.SetInt(BalanceKey + itemId, GetItemBalance(itemId) + amount);
		}

		public static void TakeItem(string itemId, int amount)
		{
			PlayerPrefs.SetInt(BalanceKey + itemId, Math.Max(0, GetItemBalance(itemId) - amount));
		}

		public static bool CanAfford(string itemId)
		{
			var pvi = StoreInfo.Get(itemId) as PurchasableVirtualItem;
			if (pvi == null)
				return false;
			var price = pvi.PurchaseType as PurchaseWithVirtualItem;
			return price == null || price.Amount <= GetItemBalance(price.TargetItemId);
		}

		public static void BuyItem(string itemId)
		{
			var pvi = StoreInfo.Get(itemId) as PurchasableVirtualItem;
			if (pvi == null)
				throw new ArgumentException("Unknown store item: " + itemId);
			var price = pvi.PurchaseType as PurchaseWithVirtualItem;
			if (price != null) {
				if (GetItemBalance(price.TargetItemId) < price.Amount)
					throw new InsufficientFundsException(itemId);
				TakeItem(price.TargetItemId, price.Amount);
				GiveItem(itemId, 1);
				StoreEvents.OnItemPurchased(pvi, "");
				return;
			}
			// Market: the billing stand-in answers unpaid.
			if (!SoomlaStore.TestPays) {
				StoreEvents.OnMarketPurchaseCancelled(pvi);
				return;
			}
			GiveItem(itemId, 1);
			StoreEvents.OnMarketPurchase(pvi, "", new Dictionary<string, string>());
		}

		public static int GetGoodUpgradeLevel(string goodItemId)
		{
			return PlayerPrefs.GetInt(UpgradeKey + goodItemId, 0);
		}

		// "" before any upgrade; the current upgrade once at the top.
		public static string GetGoodNextUpgrade(string goodItemId)
		{
			int level = GetGoodUpgradeLevel(goodItemId);
			var chain = StoreInfo.UpgradeChain(goodItemId);
			if (level == 0 || chain.Count == 0)
				return "";
			return chain[Math.Min(level, chain.Count - 1)].ItemId;
		}

		// Buys the good's next upgrade; throws InsufficientFundsException when short. Nothing at the top.
		public static void UpgradeGood(string goodItemId)
		{
			int level = GetGoodUpgradeLevel(goodItemId);
			var chain = StoreInfo.UpgradeChain(goodItemId);
			if (level < chain.Count)
				BuyItem(chain[level].ItemId);
		}
	}
}
