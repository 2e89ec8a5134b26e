/*
 * Fills each ball panel entry with its localized name and either its level, from the player's
 * saved exp, or the locked text. Awake sets the static instance, so the ball shop can refill the
 * entries after a purchase; Start fills them and loads the title sprite for the current language.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ball panel: one entry per ball ("Balls/Ball0".."Ball7", ShopScript's order) with its name and
/// level, or locked.
/// </summary>
public class BallSelectorPanelCtrl : MonoBehaviour
{
	private Transform tr;

	private static BallSelectorPanelCtrl _instance;
	public static BallSelectorPanelCtrl instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		tr = transform;
	}

	void Start()
	{
		InitBallPanels();
		SetLocalizedSprites();
	}

	public void InitBallPanels()
	{
		for (int i = 0; i < ShopScript.ballItemIds.Length; i++) {
			Transform ball = tr.Find("Balls/Ball" + i);
			ball.Find("Name").GetComponent<Text>().text = LocalizationManager.dictionary[ShopScript.ballItemIds[i]];
			string level = LocalizationManager.dictionary["ball_locked"];
			if (Game.instance.playerData.ball.ContainsKey(i)) {
				// Level comes from Config.ballLevelExp, so exp 10 passes 3 and 8 but not 15,
				// giving level 3.
				int lv = Game.instance.getBallLv(i, Game.instance.playerData.ball[i].exp);
				level = LocalizationManager.GetReplacableString("ball_level", lv.ToString());
			}
			ball.Find("Level").GetComponent<Text>().text = level;
		}
	}

	public void SetLocalizedSprites()
	{
		tr.Find("Title").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Localized/ball_title_" + LocalizationManager.GetCurrentLanguage());
	}
}
