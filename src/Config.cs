using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game tables kept in code: ball costs, level exp, ad places and prices.
/// </summary>
public class Config
{
	private static Config _instance;
	public static Config Instance {
		get {
			if (_instance == null) {
				_instance = new Config();
			}
			return _instance;
		}
	}

	/// <summary> Coins per soul fed to a ball. </summary>
	public const int powerupCost = 50;
	/// <summary> Stages a cat must clear to unlock the staff roll. </summary>
	public const int staffUnlockStage = 30;

	/// <summary> Ad places: the coin shop's fragment refresh and the free stamina. </summary>
	public const string AD_REFRESH_FRAGMENT = "refresh_frag";
	public const string AD_STAMINA = "stamina";

	public class CatballCosts
	{
		public int coin;
		public int fragment;

		public CatballCosts(int coin, int fragment)
		{
			this.coin = coin;
			this.fragment = fragment;
		}
	}

	/// <summary>
	/// Cost type (Game.masterBallData column 1) to 6 rows: row 0 unlocks the ball, rows 1..5 buy
	/// upgrade levels 1..5.
	/// </summary>
	public Dictionary<string, CatballCosts[]> _catballCosts = new Dictionary<string, CatballCosts[]> {
		{ "A", new CatballCosts[] {
			new CatballCosts(1000, 10), new CatballCosts(2000, 5), new CatballCosts(4000, 10),
			new CatballCosts(8000, 15), new CatballCosts(15000, 20), new CatballCosts(30000, 30) } },
		{ "B", new CatballCosts[] {
			new CatballCosts(3000, 20), new CatballCosts(3000, 8), new CatballCosts(6000, 12),
			new CatballCosts(12000, 18), new CatballCosts(24000, 25), new CatballCosts(45000, 35) } },
		{ "C", new CatballCosts[] {
			new CatballCosts(5000, 30), new CatballCosts(5000, 10), new CatballCosts(10000, 15),
			new CatballCosts(20000, 20), new CatballCosts(40000, 30), new CatballCosts(60000, 40) } },
	};

	/// <summary>
	/// Total exp (souls fed) at which a ball reaches level index + 1; level 1 at 0.
	/// </summary>
	public static readonly int[] ballLevelExp = { 0, 3, 8, 15, 25, 40, 60, 85, 115, 150 };

	/// <summary>
	/// Total exp at which the player reaches level index + 1; level 1 at 0.
	/// </summary>
	public static readonly int[] userLevelExp = { 0, 100, 250, 450, 700, 1000, 1400, 1900, 2500, 3200 };

	/// <summary> Rubies for the n-th fragment refresh of the day (0-based); the last repeats. </summary>
	private static readonly int[] fragmentRefreshPrices = { 10, 20, 30, 50 };

	/// <summary> Ad places that are on, with the seconds between two free rewards. </summary>
	private static readonly Dictionary<string, int> adIntervals = new Dictionary<string, int> {
		{ AD_REFRESH_FRAGMENT, 4 * 3600 },
		{ AD_STAMINA, 30 * 60 },
	};

	public int GetCoinShopFragmentRefreshPrice(int refreshCount)
	{
		return fragmentRefreshPrices[Mathf.Clamp(refreshCount, 0, fragmentRefreshPrices.Length - 1)];
	}

	public bool IsAdOn(string key)
	{
		return adIntervals.ContainsKey(key);
	}

	public int GetAdIntervalSeconds(string key)
	{
		int seconds;
		return adIntervals.TryGetValue(key, out seconds) ? seconds : 0;
	}

	public bool IsCommunityOn()
	{
		return false;
	}

	/// <summary>
	/// The level (1..table length) that total exp gives in a table above.
	/// </summary>
	public static int LevelOf(int[] table, int exp)
	{
		int lv = 1;
		for (int i = 1; i < table.Length; i++) {
			if (exp >= table[i]) lv = i + 1;
		}
		return lv;
	}
}
