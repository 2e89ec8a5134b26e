using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's saved data (LitJson, in PlayerPrefs; keep every field public and non-static). A
/// new one is a first-time player's.
/// </summary>
public class PlayerData
{
	/// <summary> Owned balls by ball id. Saved through balls, as LitJson cannot read int keys back. </summary>
	public Dictionary<int, BallData> ball = new Dictionary<int, BallData> { { 0, new BallData() } };
	/// <summary> The JSON form of ball, filled only while saving and loading. </summary>
	public Dictionary<string, BallData> balls;

	/// <summary> 0 normal, 1 punk, 2 robot, 3 dog. </summary>
	public int catId;
	public int exp;
	public int freeCoinCount;
	public long freeFragmentRefreshAdsGotTimestamp;
	public long freeStaminaAdsGotTimestamp;
	/// <summary> 2 coin, 4 ruby, 5 soul, 7 stamina, 8 revive. </summary>
	public int[] item = new int[10];
	public int playCount;
	public int rateFlag;
	/// <summary> -1: no second ball. </summary>
	public int secondBallId = -1;
	public bool settingBgmOn = true;
	public bool settingSfxOn = true;
	public bool settingPushOn = true;
	public string settingLanguage = "EN";
	public bool staffFinished;
	/// <summary> Per cat. </summary>
	public int[] stageCleared = new int[4];
	public int[] stageUnlocked = new int[] { 1, 1, 1, 1 };
	public bool[] tutorialDone = new bool[20];

	public string ToJson()
	{
		Dictionary<int, BallData> keep = ball;
		balls = new Dictionary<string, BallData>();
		foreach (KeyValuePair<int, BallData> kv in ball) {
			balls[kv.Key.ToString()] = kv.Value;
		}
		ball = null;
		try {
			return JsonMapper.ToJson(this);
		} finally {
			ball = keep;
			balls = null;
		}
	}

	public static PlayerData FromJson(string json)
	{
		PlayerData data = JsonMapper.ToObject<PlayerData>(json);
		data.ball = new Dictionary<int, BallData>();
		if (data.balls != null) {
			foreach (KeyValuePair<string, BallData> kv in data.balls) {
				data.ball[int.Parse(kv.Key)] = kv.Value;
			}
		}
		data.balls = null;
		return data;
	}
}
