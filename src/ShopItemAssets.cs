using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// The store catalogue: coins and rubies, coin packs (rubies), ruby packs (real money), stamina and
/// revive goods and packs (rubies), the balls, their upgrades and fragments (coins).
/// </summary>
public class ShopItemAssets : IStoreAssets
{
	public const string COIN_ID = "currency_coin";
	public const string RUBY_ID = "currency_ruby";

	/// <summary> Shown before the real-money prices. </summary>
	public const string PRICE_CURRENCY = "¥";

	// Coin packs: coins got, rubies paid.
	public const int COIN_NUM_COIN_PACK_0 = 500;
	public const int COIN_NUM_COIN_PACK_1 = 1200;
	public const int COIN_NUM_COIN_PACK_2 = 6500;
	public const int COIN_NUM_COIN_PACK_3 = 14000;
	public const int PRICE_COIN_PACK_0 = 5;
	public const int PRICE_COIN_PACK_1 = 10;
	public const int PRICE_COIN_PACK_2 = 50;
	public const int PRICE_COIN_PACK_3 = 100;

	// Ruby packs: rubies got, real money paid.
	public const int RUBY_NUM_RUBY_PACK_1 = 60;
	public const int RUBY_NUM_RUBY_PACK_2 = 320;
	public const int RUBY_NUM_RUBY_PACK_3 = 700;
	public const int PRICE_RUBY_PACK_1 = 6;
	public const int PRICE_RUBY_PACK_2 = 30;
	public const int PRICE_RUBY_PACK_3 = 68;

	// Good packs: goods got, rubies paid.
	public const int STAMINA_NUM_STAMINA_PACK_1 = 5;
	public const int REVIVE_NUM_REVIVE_PACK_1 = 3;
	public const int TIME_REVIVE_NUM_REVIVE_PACK_1 = 3;
	public const int PRICE_STAMINA_PACK_1 = 10;
	public const int PRICE_REVIVE_PACK_1 = 15;
	public const int PRICE_TIME_REVIVE_PACK_1 = 15;

	/// <summary> Coins for one fragment, by ball id (ShopScript.ballFragmentIds order). </summary>
	public static readonly int[] FRAGMENT_PRICES = { 300, 500, 500, 800, 800, 1200, 1200, 1000 };
	/// <summary> Fragments a shop box holds for the day, by ball id. </summary>
	public static readonly int[] FRAGMENT_BOX_STOCK_NUMS = { 5, 5, 5, 3, 5, 3, 3, 5 };

	public static readonly VirtualCurrency COIN_CURRENCY = new VirtualCurrency("coin", "", COIN_ID);
	public static readonly VirtualCurrency RUBY_CURRENCY = new VirtualCurrency("ruby", "", RUBY_ID);

	public static readonly VirtualCurrencyPack CURRENCY_COIN_PACK_0 = CoinPack("coin_pack_0", COIN_NUM_COIN_PACK_0, PRICE_COIN_PACK_0);
	public static readonly VirtualCurrencyPack CURRENCY_COIN_PACK_1 = CoinPack("coin_pack_1", COIN_NUM_COIN_PACK_1, PRICE_COIN_PACK_1);
	public static readonly VirtualCurrencyPack CURRENCY_COIN_PACK_2 = CoinPack("coin_pack_2", COIN_NUM_COIN_PACK_2, PRICE_COIN_PACK_2);
	public static readonly VirtualCurrencyPack CURRENCY_COIN_PACK_3 = CoinPack("coin_pack_3", COIN_NUM_COIN_PACK_3, PRICE_COIN_PACK_3);

	public static readonly VirtualCurrencyPack CURRENCY_RUBY_PACK_1 = RubyPack("ruby_pack_1", RUBY_NUM_RUBY_PACK_1, PRICE_RUBY_PACK_1);
	public static readonly VirtualCurrencyPack CURRENCY_RUBY_PACK_2 = RubyPack("ruby_pack_2", RUBY_NUM_RUBY_PACK_2, PRICE_RUBY_PACK_2);
	public static readonly VirtualCurrencyPack CURRENCY_RUBY_PACK_3 = RubyPack("ruby_pack_3", RUBY_NUM_RUBY_PACK_3, PRICE_RUBY_PACK_3);

	// A single good costs the pack price per good, rounded up.
	public static readonly SingleUseVG GOOD_STAMINA = Good("good_stamina", PRICE_STAMINA_PACK_1, STAMINA_NUM_STAMINA_PACK_1);
	public static readonly SingleUseVG GOOD_REVIVE = Good("good_revive", PRICE_REVIVE_PACK_1, REVIVE_NUM_REVIVE_PACK_1);
	public static readonly SingleUseVG GOOD_TIME_REVIVE = Good("good_time_revive", PRICE_TIME_REVIVE_PACK_1, TIME_REVIVE_NUM_REVIVE_PACK_1);

	public static readonly SingleUsePackVG GOOD_STAMINA_PACK_1 = new SingleUsePackVG("good_stamina", STAMINA_NUM_STAMINA_PACK_1,
		"stamina_pack_1", "", "stamina_pack_1", new PurchaseWithVirtualItem(RUBY_ID, PRICE_STAMINA_PACK_1));
	public static readonly SingleUsePackVG GOOD_REVIVE_PACK_1 = new SingleUsePackVG("good_revive", REVIVE_NUM_REVIVE_PACK_1,
		"revive_pack_1", "", "revive_pack_1", new PurchaseWithVirtualItem(RUBY_ID, PRICE_REVIVE_PACK_1));
	public static readonly SingleUsePackVG GOOD_TIME_REVIVE_PACK_1 = new SingleUsePackVG("good_time_revive", TIME_REVIVE_NUM_REVIVE_PACK_1,
		"time_revive_pack_1", "", "time_revive_pack_1", new PurchaseWithVirtualItem(RUBY_ID, PRICE_TIME_REVIVE_PACK_1));

	static VirtualCurrencyPack CoinPack(string id, int coins, int rubies)
	{
		return new VirtualCurrencyPack(id, "", id, coins, COIN_ID, new PurchaseWithVirtualItem(RUBY_ID, rubies));
	}

	static VirtualCurrencyPack RubyPack(string id, int rubies, int price)
	{
		return new VirtualCurrencyPack(id, "", id, rubies, RUBY_ID, new PurchaseWithMarket(id, price));
	}

	static SingleUseVG Good(string id, int packPrice, int packNum)
	{
		return new SingleUseVG(id, "", id, new PurchaseWithVirtualItem(RUBY_ID, (packPrice + packNum - 1) / packNum));
	}

	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[] { COIN_CURRENCY, RUBY_CURRENCY };
	}

	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return new VirtualCurrencyPack[] {
			CURRENCY_COIN_PACK_0, CURRENCY_COIN_PACK_1, CURRENCY_COIN_PACK_2, CURRENCY_COIN_PACK_3,
			CURRENCY_RUBY_PACK_1, CURRENCY_RUBY_PACK_2, CURRENCY_RUBY_PACK_3,
		};
	}

	/// <summary>
	/// Goods and good packs; each ball (Name = its id, a localization key; coins from row 0 of its
	/// cost type) with upgrades "&lt;ball&gt;_lv_1".."_lv_5" (Name = the ball id, Description = the
	/// level; coins from rows 1..5); each ball's fragment.
	/// </summary>
	public VirtualGood[] GetGoods()
	{
		var goods = new List<VirtualGood> {
			GOOD_STAMINA, GOOD_REVIVE, GOOD_TIME_REVIVE,
			GOOD_STAMINA_PACK_1, GOOD_REVIVE_PACK_1, GOOD_TIME_REVIVE_PACK_1,
		};
		for (int i = 0; i < ShopScript.ballItemIds.Length; i++) {
			string ballId = ShopScript.ballItemIds[i];
			Config.CatballCosts[] costs = Config.Instance._catballCosts[Game.instance.masterBallData[i, 1]];
			goods.Add(new LifetimeVG(ballId, "", ballId, new PurchaseWithVirtualItem(COIN_ID, costs[0].coin)));
			for (int lv = 1; lv <= 5; lv++) {
				string prev = lv == 1 ? "" : ballId + "_lv_" + (lv - 1);
				string next = lv == 5 ? "" : ballId + "_lv_" + (lv + 1);
				goods.Add(new UpgradeVG(ballId, next, prev, ballId, lv.ToString(), ballId + "_lv_" + lv,
					new PurchaseWithVirtualItem(COIN_ID, costs[lv].coin)));
			}
		}
		for (int i = 0; i < ShopScript.ballFragmentIds.Length; i++) {
			string fragmentId = ShopScript.ballFragmentIds[i];
			goods.Add(new SingleUseVG(fragmentId, "", fragmentId, new PurchaseWithVirtualItem(COIN_ID, FRAGMENT_PRICES[i])));
		}
		return goods.ToArray();
	}
}
