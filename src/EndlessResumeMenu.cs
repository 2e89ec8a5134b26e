using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers to resume a saved endless run: its wave and coins.
/// </summary>
public class EndlessResumeMenu : MonoBehaviour
{
	public void UpdateUI()
	{
		Transform tr = transform;
		StageSaveData save = Game.instance.stageSaveData;
		tr.Find("Title").GetComponent<Text>().text = LocalizationManager.dictionary["resume_title"];
		tr.Find("Wave").GetComponent<Text>().text = save == null ? "" : LocalizationManager.GetReplacableString("resume_wave", save.waveCnt.ToString());
		tr.Find("Coin").GetComponent<Text>().text = save == null ? "" : LocalizationManager.GetReplacableString("resume_coin", save.coin.ToString());
	}
}
