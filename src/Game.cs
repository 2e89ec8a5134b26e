using UnityEngine;
using LitJson;
using Soomla.Store;

/// <summary>
/// The game's data and rules, kept across scenes: the player's saved data, the current and the
/// saved run, ball and level tables.
/// </summary>
public class Game : MonoBehaviour
{
	private static Game _instance;
	public static Game instance { get { return _instance; } }

	public PlayerData playerData;
	public StagePlayData stagePlayData;
	/// <summary> The saved run; both null when there is none. </summary>
	public StageSaveData stageSaveData;
	public PlayerSaveData playerSaveData;
	/// <summary>
	/// One row a ball, in ShopScript.ballItemIds order: item id, cost type (a key of
	/// Config._catballCosts), base attack, attack added per level.
	/// </summary>
	public string[,] masterBallData = {
		{ "ninja_ball",   "A", "10", "2" },
		{ "bomb_ball",    "A", "12", "2" },
		{ "snow_ball",    "A", "8",  "2" },
		{ "drill_ball",   "B", "14", "3" },
		{ "rocket_ball",  "B", "16", "3" },
		{ "fairy_ball",   "C", "10", "4" },
		{ "magnet_ball",  "C", "12", "4" },
		{ "fighter_ball", "B", "15", "3" },
	};

	public PowerupCtrl powerupCtrl;
	public EventLogUploader logUploader;
	public int ActiveStageId;
	public bool isFirstTime;
	/// <summary> Per cat. </summary>
	public int[] jumpLevel;

	private string openId = string.Empty;

	void Awake()
	{
		// A second copy (the title scene loaded again) removes its object.
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		_instance = this;

		powerupCtrl = new PowerupCtrl();
		logUploader = new EventLogUploader();
		jumpLevel = new int[4];
		// Stands until InitData loads the player's own.
		playerData = new PlayerData();
		stagePlayData = new StagePlayData();

		TGSDKHelper.Init();
	}

	string PlayerDataKey { get { return "PlayerData" + openId; } }
	string StageSaveDataKey { get { return "StageSaveData" + openId; } }
	string PlayerSaveDataKey { get { return "PlayerSaveData" + openId; } }

	/// <summary>
	/// Loads the user's data, or makes and saves a new player (isFirstTime), loads the saved run,
	/// and applies the saved language and sound settings.
	/// </summary>
	public void InitData(string openId)
	{
		this.openId = openId ?? string.Empty;

		playerData = null;
		string json = PlayerPrefs.GetString(PlayerDataKey, string.Empty);
		if (!string.IsNullOrEmpty(json)) {
			playerData = PlayerData.FromJson(json);
		}

		isFirstTime = playerData == null;
		if (isFirstTime) {
			playerData = new PlayerData();
			// The first ball is owned from the start.
			if (StoreInventory.GetItemBalance(ShopScript.ballItemIds[0]) == 0) {
				StoreInventory.GiveItem(ShopScript.ballItemIds[0], 1);
			}
			saveLocalUserData();
		}

		stageSaveData = LoadJson<StageSaveData>(StageSaveDataKey);
		playerSaveData = LoadJson<PlayerSaveData>(PlayerSaveDataKey);
		stagePlayData = new StagePlayData();

		LocalizationManager.ReloadLanguageResource(playerData.settingLanguage);
		if (AudioManager.Instance != null) {
			AudioManager.Instance.MuteBgm(!playerData.settingBgmOn);
			AudioManager.Instance.MuteSfx(!playerData.settingSfxOn);
		}
	}

	static T LoadJson<T>(string key) where T : class
	{
		string json = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(json)) return null;
		return JsonMapper.ToObject<T>(json);
	}

	public void saveLocalUserData()
	{
		PlayerPrefs.SetString(PlayerDataKey, playerData.ToJson());
		PlayerPrefs.Save();
	}

	public void RemoveTempData()
	{
		stageSaveData = null;
		playerSaveData = null;
		PlayerPrefs.DeleteKey(StageSaveDataKey);
		PlayerPrefs.DeleteKey(PlayerSaveDataKey);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A new run: fresh play data and one more play.
	/// </summary>
	public void InitOnePlayData()
	{
		stagePlayData = new StagePlayData();
		playerData.playCount++;
		saveLocalUserData();
		DailyMissionManager.Instance.AddDailyMissionCnt(DailyMissionManager.MISSION_PLAY, 1);
	}

	/// <summary>
	/// Play data to go on with the saved run.
	/// </summary>
	public void LoadOnePlayData()
	{
		stagePlayData = new StagePlayData();
		if (stageSaveData != null) {
			stagePlayData.StageCoin = stageSaveData.coin;
		}
	}

	/// <summary>
	/// A player whose current cat has cleared no stage gets the tutorials again.
	/// </summary>
	public void CheckIfNeedResetTutorial()
	{
		if (playerData.stageCleared[playerData.catId] == 0) {
			playerData.tutorialDone = new bool[playerData.tutorialDone.Length];
			saveLocalUserData();
		}
	}

	public int GetHighestUnlocked()
	{
		int highest = 0;
		foreach (int n in playerData.stageUnlocked) {
			highest = Mathf.Max(highest, n);
		}
		return highest;
	}

	public bool IsStaffUnlocked()
	{
		foreach (int n in playerData.stageCleared) {
			if (n >= Config.staffUnlockStage) return true;
		}
		return false;
	}

	/// <summary>
	/// No dialog and no processing overlay showing.
	/// </summary>
	public bool IsHomeInteractive()
	{
		if (DialogIndicator.instance != null && DialogIndicator.instance.IsShowing) return false;
		if (ProcessingPanel.instance != null && ProcessingPanel.instance.gameObject.activeInHierarchy) return false;
		return true;
	}

	public int getUserCoin()
	{
		return StoreInventory.GetItemBalance("currency_coin");
	}

	public int getUserRuby()
	{
		return StoreInventory.GetItemBalance("currency_ruby");
	}

	public int getRealStamina()
	{
		return StoreInventory.GetItemBalance("good_stamina");
	}

	public void GiveFreeRealStamina(int n)
	{
		StoreInventory.GiveItem("good_stamina", n);
	}

	/// <summary>
	/// Takes n coins; false, and nothing taken, when the player has fewer.
	/// </summary>
	public bool spendCoin(int n)
	{
		if (getUserCoin() < n) return false;
		StoreInventory.TakeItem("currency_coin", n);
		return true;
	}

	public int getBallLv(int ballId, int exp)
	{
		return Config.LevelOf(Config.ballLevelExp, exp);
	}

	/// <summary>
	/// How far exp is into its level, 0..1; 1 at the top level.
	/// </summary>
	public float getBallLvPercentage(int ballId, int exp)
	{
		int[] table = Config.ballLevelExp;
		int lv = getBallLv(ballId, exp);
		if (lv >= table.Length) return 1f;
		return (exp - table[lv - 1]) / (float)(table[lv] - table[lv - 1]);
	}

	public int getBallAtkByLv(int ballId, int lv)
	{
		return int.Parse(masterBallData[ballId, 2]) + int.Parse(masterBallData[ballId, 3]) * (lv - 1);
	}

	public int getUserLv(int exp)
	{
		return Config.LevelOf(Config.userLevelExp, exp);
	}
}
