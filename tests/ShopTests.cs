/*
 * Checks the stage-select screen's shops: the coin shop's fragment boxes, refreshes and ruby
 * packs, the ball panel's buying and upgrading, and the power-up panel. Each test gives goods
 * through Soomla's StoreInventory and drives the UI with click and call commands. It then reads
 * balances, dialog text and the player data saved in PlayerPrefs. A helper reads each dialog and
 * then dismisses it, so every success or refusal is checked by its text before the next action
 * opens another dialog.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : World
{
	const string Shop = "GameUI/Canvas/Shop/", Boxes = Shop + "ScrollRect/Content/Fragments/", Dialog = "GameUI/Canvas/Dialog/";
	const string Powerup = "GameUI/Canvas/Panel_powerup/";

	/// <summary>
	/// Runs before each test: it resets data, loads the stage-select scene and waits a second for
	/// it.
	/// </summary>
	public ShopTests()
	{
		Game.instance.InitData(string.Empty);
		Do("call SceneManager.ChangeScene StageSelectScene");
		Do("wait 1");
	}

	static void Give(string id, int amount)
	{
		StoreInventory.GiveItem(id, amount);
	}

	static int Balance(string id)
	{
		return StoreInventory.GetItemBalance(id);
	}

	/// <summary>
	/// Reads the text first and then presses OK, so the dialog is closed before the next action;
	/// call it only while a dialog is open.
	/// </summary>
	static string Said()
	{
		string content = TextAt(Dialog + "Content");
		Do("click " + Dialog + "OkButton");
		return content;
	}

	static string Text(string key)
	{
		return LocalizationManager.dictionary[key];
	}

	/// <summary>
	/// Parses the saved PlayerPrefs copy, not the live data, so a check through it shows the change
	/// was persisted.
	/// </summary>
	static PlayerData Saved()
	{
		return PlayerData.FromJson(PlayerPrefs.GetString("PlayerData"));
	}

	// Job 11: the shop opens on a tab (tapped again, it leaves later scrolling alone), sells a fragment of the day's box for coins, closes.
	[Fact]
	public void ShopOpensOnTabAndSellsFragment()
	{
		// 1300 coins leave 500 after one fragment, so a fragment costs 800.
		Give("currency_coin", 1300);
		// Opening on tab 1 marks the item tab in the header and scrolls the content to 526.
		Do("call CoinShop.ShowShopMenu 1");
		Assert.True(Program.Lookup(Shop + "Base/Header/Item/Frame").activeSelf);
		Assert.False(Program.Lookup(Shop + "Base/Header/Fragment/Frame").activeSelf);
		Do("wait 0.1");
		RectTransform content = (RectTransform)Program.Lookup(Shop + "ScrollRect/Content").transform;
		Assert.Equal(526, content.anchoredPosition.y);
		// Tapping the tab that is already chosen does not scroll again: content moved to 700 stays
		// there.
		Do("click " + Shop + "Base/Header/Item");
		Do("wait 0.1");
		content.anchoredPosition = new Vector2(0, 700);
		Do("wait 0.1");
		Assert.Equal(700, content.anchoredPosition.y);
		Assert.Equal("Rocket Ball Fragment", TextAt(Boxes + "Box1/Name"));
		Assert.Equal("fragment_4", Program.Lookup(Boxes + "Box1/Image").GetComponent<Image>().sprite.name);
		Assert.Equal("0/20", TextAt(Boxes + "Box1/CurrentAmount"));
		Assert.Equal("X5", TextAt(Shop + "ScrollRect/Content/Items/Box1/Amount"));
		// A purchase takes one from the box's stock of 5 and adds one toward the 20 needed.
		Do("click " + Boxes + "Box1");
		Assert.Equal("You got Rocket Ball Fragment x1!", Said());
		Assert.Equal("4", TextAt(Boxes + "Box1/Amount"));
		Assert.Equal("1/20", TextAt(Boxes + "Box1/CurrentAmount"));
		Assert.Equal(500, Balance("currency_coin"));
		Do("click " + Shop + "Base/CloseButton");
		Assert.Equal("Trigger_hide_shop", Program.Lookup("GameUI/Canvas").GetComponent<Animator>().lastTrigger);
	}

	// Job 11: each purchase takes one of the day's stock; sold out, too few coins and a top-level ball refuse.
	[Fact]
	public void FragmentPurchaseChecksStockCoinsAndLevel()
	{
		// 4000 coins pay for exactly five fragments at 800 each, so the box counts down from 4 to
		// 0 and the coins run out.
		Give("currency_coin", 4000);
		Do("call CoinShop.ShowShopMenu 0");
		for (int i = 4; i >= 0; i--) {
			Do("click " + Boxes + "Box1");
			Said();
			Assert.Equal(i.ToString(), TextAt(Boxes + "Box1/Amount"));
		}
		// With no stock and no coins the sold-out error is shown, so stock is checked before
		// coins.
		Do("click " + Boxes + "Box1");
		Assert.Equal(Text("error_15"), Said());
		Do("click " + Boxes + "Box2");
		Assert.Equal(Text("not_enough_coin"), Said());
		Give("currency_coin", 500);
		// With a top-level ball owned the purchase gets error_14, and the balances show that no
		// refused purchase was counted.
		Give("bomb_ball_lv_5", 1);
		Do("click " + Boxes + "Box2");
		Assert.Equal(Text("error_14"), Said());
		Assert.Equal(5, Balance("rocket_fragment"));
		Assert.Equal(0, Balance("bomb_fragment"));
	}

	// Job 11: a ruby refresh restocks and raises the next price; too few rubies refuse.
	[Fact]
	public void RefreshWithRubiesRaisesPrice()
	{
		// The coins cover one purchase, and the rubies one 10-ruby refresh but not the 20-ruby one
		// after it.
		Give("currency_coin", 800);
		Give("currency_ruby", 25);
		Do("call CoinShop.ShowShopMenu 0");
		Assert.Equal("10", TextAt(Boxes + "Refresh/Button/RubyCost"));
		Do("click " + Boxes + "Box1");
		Said();
		// A refresh restocks the box to 5, takes 10 rubies and raises the next cost to 20; the
		// second refresh is refused and keeps the rubies.
		Do("call CoinShop.RefreshFragments");
		Assert.Equal("5", TextAt(Boxes + "Box1/Amount"));
		Assert.Equal("20", TextAt(Boxes + "Refresh/Button/RubyCost"));
		Assert.Equal(15, Balance("currency_ruby"));
		Do("call CoinShop.RefreshFragments");
		Assert.Equal(Text("error_13"), Said());
		Assert.Equal(15, Balance("currency_ruby"));
	}

	// Job 11: an ad refresh stamps and saves the time; the ad button waits for the interval.
	[Fact]
	public void RefreshByAdWaitsForInterval()
	{
		Do("call CoinShop.ShowShopMenu 0");
		Do("wait 1");
		Assert.True(Program.Lookup(Boxes + "Refresh/AdButton").activeSelf);
		Do("click " + Boxes + "Refresh/AdButton");
		Do("wait 1");
		// After the ad refresh the ad button hides, the ruby button shows, and its cost has also
		// risen to 20.
		Assert.False(Program.Lookup(Boxes + "Refresh/AdButton").activeSelf);
		Assert.True(Program.Lookup(Boxes + "Refresh/Button").activeSelf);
		Assert.Equal("20", TextAt(Boxes + "Refresh/Button/RubyCost"));
		long stamp = Saved().freeFragmentRefreshAdsGotTimestamp;
		Assert.InRange(Common.GetCurrentTime() - stamp, 0, 5);
		// Moving the stamp back by one interval brings the ad button back within a second.
		Game.instance.playerData.freeFragmentRefreshAdsGotTimestamp = stamp - Config.Instance.GetAdIntervalSeconds("refresh_frag");
		Do("wait 1");
		Assert.True(Program.Lookup(Boxes + "Refresh/AdButton").activeSelf);
	}

	// Job 11: packs check rubies and the good's cap of 99, then show and save what was got.
	[Fact]
	public void GoodPacksCheckRubiesAndCap()
	{
		Do("call CoinShop.ShowShopMenu 2");
		Do("call CoinShop.Purchase 11");
		Assert.Equal(Text("error_13"), Said());
		Give("currency_ruby", 10);
		// Pack 11 trades 10 rubies for 5 stamina, saved in item slot 7.
		Do("call CoinShop.Purchase 11");
		Assert.Equal("You got 5 stamina!", Said());
		Assert.Equal(5, Balance("good_stamina"));
		Assert.Equal(0, Balance("currency_ruby"));
		Assert.Equal(5, Saved().item[7]);
		Give("currency_ruby", 100);
		// 95 stamina plus another 5 would pass 99, so the purchase is refused before any rubies
		// are taken.
		Give("good_stamina", 90);
		Do("call CoinShop.Purchase 11");
		Assert.Equal(Text("error_7"), Said());
		Assert.Equal(100, Balance("currency_ruby"));
	}

	// Job 11: a coin pack is bought with rubies and saved; coins are capped at 99999999 (error_2).
	[Fact]
	public void CoinPackAndCoinCap()
	{
		Do("call CoinShop.ShowShopMenu 2");
		Give("currency_ruby", 10);
		// Pack 1 trades 10 rubies for 1200 coins, saved in item slot 2.
		Do("call CoinShop.Purchase 1");
		Assert.Equal("You got 1200 coins!", Said());
		Assert.Equal(1200, Balance("currency_coin"));
		Assert.Equal(1200, Saved().item[2]);
		Give("currency_ruby", 10);
		// 1200 + 99997999 = 99999199 coins, and another 1200 would pass 99999999, so error_2 is
		// shown and the rubies are kept.
		Give("currency_coin", 99999999 - 2000);
		Do("call CoinShop.Purchase 1");
		Assert.Equal(Text("error_2"), Said());
		Assert.Equal(10, Balance("currency_ruby"));
	}

	// Job 11: a paid ruby pack goes through the pay service, is got and saved; rubies are capped at 999 (error_11).
	[Fact]
	public void RubyPackThroughPayService()
	{
		Do("call CoinShop.ShowShopMenu 2");
		// Test payment is switched on in both the pay interface and the store before the paid pack
		// is bought.
		U8SDKInterface.TestPays = true;
		SoomlaStore.TestPays = true;
		Do("call CoinShop.Purchase 31");
		Assert.Equal("You got 60 rubies!", Said());
		Assert.Equal(60, Balance("currency_ruby"));
		Assert.Equal(60, Saved().item[4]);
		// 960 rubies plus another 60 would make 1020, over 999, so error_11 leaves 960.
		Give("currency_ruby", 900);
		Do("call CoinShop.Purchase 31");
		Assert.Equal(Text("error_11"), Said());
		Assert.Equal(960, Balance("currency_ruby"));
	}

	// Job 12: a ball is bought from the ball panel: dialog, coins taken.
	[Fact]
	public void BuyBall()
	{
		// The first ball costs 1000 coins, leaving 500, and starts at Lv.1.
		Give("currency_coin", 1500);
		Do("click GameUI/Canvas/Panel_ball/Balls/Ball1/BuyButton");
		Assert.Equal(Text("unlock_success"), TextAt(Dialog + "Title"));
		Assert.Equal("Bomb Ball is unlocked!", Said());
		Assert.Equal(1, Balance("bomb_ball"));
		Assert.Equal(500, Balance("currency_coin"));
		Assert.Equal("Lv.1", TextAt("GameUI/Canvas/Panel_ball/Balls/Ball1/Level"));
	}

	// Job 12: owned (error_4), too few coins, upgrades to level 5 then error_5.
	[Fact]
	public void BallPurchaseAndUpgradeRefusals()
	{
		const string ball = "click GameUI/Canvas/Panel_ball/Balls/Ball1/";
		// With no coins, both upgrade and purchase are refused.
		Do(ball + "UpgradeButton");
		Assert.Equal(Text("not_enough_coin"), Said());
		Do(ball + "BuyButton");
		Assert.Equal(Text("not_enough_coin"), Said());
		Give("bomb_ball", 1);
		// Owning the ball makes Buy give error_4; the coins cover the five upgrade costs 2000,
		// 4000, 8000, 15000 and 30000 and leave 1000.
		Give("currency_coin", 2000 + 4000 + 8000 + 15000 + 30000 + 1000);
		Do(ball + "BuyButton");
		Assert.Equal(Text("error_4"), Said());
		for (int lv = 1; lv <= 5; lv++) {
			Do(ball + "UpgradeButton");
			Assert.Equal(Text("upgrade_success"), TextAt(Dialog + "Title"));
			Assert.Equal("Bomb Ball is now level " + lv + "!", Said());
		}
		// At level 5 another upgrade gives error_5 and takes no coins.
		Do(ball + "UpgradeButton");
		Assert.Equal(Text("error_5"), Said());
		Assert.Equal(5, StoreInventory.GetGoodUpgradeLevel("bomb_ball"));
		Assert.Equal(1000, Balance("currency_coin"));
	}

	// Job 12: affordability, fragments needed (unlock row 0, else the next level's row), revive split.
	[Fact]
	public void AffordabilityFragmentsAndRevive()
	{
		BallSelectShop shop = Program.Lookup("GameUI/Canvas/Panel_ball").GetComponent<BallSelectShop>();
		// 1999 coins already afford ball 1 at 1000; 2000 afford its first upgrade, but once level
		// 1 is owned the next one, at 4000, is out of reach.
		Give("currency_coin", 1999);
		Assert.True(shop.canAffordBall(1));
		Give("currency_coin", 1);
		Assert.True(shop.canAffordBallUpgrade(1));
		Give("bomb_ball_lv_1", 1);
		Assert.False(shop.canAffordBallUpgrade(1));
		// Unlocking ball 3 needs 20 fragments, ball 2's next level needs 5, and once ball 1 is at
		// level 5 its count is 30.
		Assert.Equal(20, shop.GetRequireFragmentsNum(3, true));
		Assert.Equal(5, shop.GetRequireFragmentsNum(2));
		Give("bomb_ball_lv_5", 1);
		Assert.Equal(30, shop.GetRequireFragmentsNum(1));
		// Five snow fragments are enough for ball 2's next level but not for an unlock.
		Give("snow_fragment", 5);
		Assert.True(shop.hasEnoughFragments(2));
		Assert.False(shop.hasEnoughFragments(2, true));
		// With 7 stage coins the revive returns 3 and leaves 4.
		Game.instance.stagePlayData.StageCoin = 7;
		Assert.Equal(3, shop.PurchaseRevive());
		Assert.Equal(4, Game.instance.stagePlayData.StageCoin);
	}

	// Job 13: choose a ball, hold plus and minus, see the preview, commit (exp, souls, coins).
	[Fact]
	public void PowerupByLongPress()
	{
		// Three souls and a high exp, so only the soul count limits how far plus can go.
		Give("currency_coin", 1000);
		Game.instance.playerData.item[5] = 3;
		Game.instance.playerData.exp = 10000;
		Do("click GameUI/Canvas/Footer/PowerupButton");
		Do("click " + Powerup + "Balls/Ball0");
		PlusButtonScript plus = Program.Lookup(Powerup + "Plus").GetComponent<PlusButtonScript>();
		// Holding plus for 2 s repeats the press, stops at the 3 souls owned, and shows the soul
		// error.
		plus.OnPointerDown(null);
		Do("wait 2");
		plus.OnPointerUp(null);
		Assert.Equal("3", TextAt(Powerup + "SoulNum"));
		Assert.Equal(Text("powerup_error_2"), TextAt(Powerup + "Message"));
		Assert.Equal("1 -> 2", TextAt(Powerup + "Level"));
		// Three souls cost 150 coins, 50 each, and raise level 1 to 2 and attack 10 to 12.
		Assert.Equal("1000 -> 850", TextAt(Powerup + "Coin"));
		Assert.Equal("3 -> 0", TextAt(Powerup + "Soul"));
		Assert.Equal("10 -> 12", TextAt(Powerup + "Attack"));
		MinusButtonScript minus = Program.Lookup(Powerup + "Minus").GetComponent<MinusButtonScript>();
		// A short hold on minus takes one soul away; one more plus brings the count back to 3
		// before the commit.
		minus.OnPointerDown(null);
		Do("wait 0.1");
		minus.OnPointerUp(null);
		Assert.Equal("2", TextAt(Powerup + "SoulNum"));
		Do("call PowerupUIManager.OnPlusButtonPressed 1");
		Do("click " + Powerup + "PowerupButton");
		Assert.Equal("Power-up done! The ball is now Lv.2.", TextAt(Powerup + "Message"));
		// The commit saves 3 exp on the ball, uses all the souls and takes the 150 coins.
		Assert.Equal(3, Saved().ball[0].exp);
		Assert.Equal(0, Saved().item[5]);
		Assert.Equal(850, Balance("currency_coin"));
		Assert.Equal("0", TextAt(Powerup + "SoulNum"));
		Assert.Equal("Lv.2", TextAt("GameUI/Canvas/Panel_ball/Balls/Ball0/Level"));
	}

	// Job 13: refusal codes in order: 4 no owned ball, 2 souls, 3 coins, 1 the player's level.
	[Fact]
	public void PowerupRefusals()
	{
		Do("call PowerupUIManager.ResetPowerupUI");
		Do("call PowerupUIManager.OnPlusButtonPressed 1");
		Assert.Equal(Text("powerup_error_4"), TextAt(Powerup + "Message"));
		Do("click " + Powerup + "Balls/Ball0");
		Do("call PowerupUIManager.OnPlusButtonPressed 1");
		Assert.Equal(Text("powerup_error_2"), TextAt(Powerup + "Message"));
		// Five souls but only 49 coins, one short of a soul's 50, so the coin error shows.
		Game.instance.playerData.item[5] = 5;
		Give("currency_coin", 49);
		Do("call PowerupUIManager.OnPlusButtonPressed 1");
		Assert.Equal(Text("powerup_error_3"), TextAt(Powerup + "Message"));
		Give("currency_coin", 1000);
		// With exp 100 the four presses stop at 3 souls and the player-level error shows.
		Game.instance.playerData.exp = 100;
		for (int i = 0; i < 4; i++) {
			Do("call PowerupUIManager.OnPlusButtonPressed 1");
		}
		Assert.Equal("3", TextAt(Powerup + "SoulNum"));
		Assert.Equal(Text("powerup_error_1"), TextAt(Powerup + "Message"));
	}
}
