using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Power-up panel: pick a ball, choose souls with the plus/minus buttons, see the preview (level,
/// coins, souls and attack, before -> after) and commit.
/// </summary>
public class PowerupUIManager : MonoBehaviour
{
	public Transform root3d;

	private Transform tr;

	private static PowerupUIManager _instance;
	public static PowerupUIManager instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		tr = transform;
	}

	public void ResetPowerupUI()
	{
		Game.instance.powerupCtrl.powerupTargetBallId = -1;
		Game.instance.powerupCtrl.powerupSoulNum = 0;
		SetText("Message", "");
		RefreshUI();
	}

	public void RefreshUI()
	{
		PowerupCtrl ctrl = Game.instance.powerupCtrl;
		int ballId = ctrl.powerupTargetBallId;
		SetText("BallName", ballId >= 0 ? LocalizationManager.dictionary[ShopScript.ballItemIds[ballId]] : "");
		SetText("SoulNum", ctrl.powerupSoulNum.ToString());

		object[] r = ctrl.TryProcessPowerup(false);
		tr.Find("PowerupButton").GetComponent<Button>().interactable = r != null;
		if (r == null) {
			SetText("Level", "");
			SetText("Coin", "");
			SetText("Soul", "");
			SetText("Attack", "");
			tr.Find("Gauge").GetComponent<Image>().fillAmount = 0;
			return;
		}
		SetText("Level", r[0] + " -> " + r[1]);
		SetText("Coin", r[4] + " -> " + r[5]);
		SetText("Soul", r[6] + " -> " + r[7]);
		SetText("Attack", r[8] + " -> " + r[9]);
		tr.Find("Gauge").GetComponent<Image>().fillAmount = System.Convert.ToSingle(r[3]);
	}

	/// <summary>
	/// Refusal codes of IncreasePowerupSoul: 1 user level reached, 2 no souls, 3 no coins, 4 no ball.
	/// </summary>
	public void OnPlusButtonPressed(int step)
	{
		int code = Game.instance.powerupCtrl.IncreasePowerupSoul(step);
		SetText("Message", code == 0 ? "" : LocalizationManager.dictionary["powerup_error_" + code]);
		RefreshUI();
	}

	/// <summary>
	/// Choosing a ball starts again from 0 souls; IncreasePowerupSoul refuses a ball the player does
	/// not own (code 4).
	/// </summary>
	public void OnBallSelected(int ballId)
	{
		Game.instance.powerupCtrl.powerupTargetBallId = ballId;
		Game.instance.powerupCtrl.powerupSoulNum = 0;
		SetText("Message", "");
		RefreshUI();
	}

	public void OnPowerupButtonPressed()
	{
		object[] r = Game.instance.powerupCtrl.TryProcessPowerup(true);
		if (r == null) return;
		Game.instance.powerupCtrl.powerupSoulNum = 0;
		SetText("Message", LocalizationManager.GetReplacableString("powerup_done", r[1].ToString()));
		HeaderUIManager.instance.Refresh();
		BallSelectorPanelCtrl.instance.InitBallPanels();
		RefreshUI();
	}

	private void SetText(string path, string text)
	{
		tr.Find(path).GetComponent<Text>().text = text;
	}
}
