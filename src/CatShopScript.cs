using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cat shop panel: each cat's name ("Cat0".."Cat3") with a mark on the current one.
/// </summary>
public class CatShopScript : MonoBehaviour
{
	void Start()
	{
		RefreshCatShopUI();
	}

	public void RefreshCatShopUI()
	{
		Transform tr = transform;
		tr.Find("Title").GetComponent<Text>().text = LocalizationManager.dictionary["catshop_title"];
		for (int i = 0; i < HomeCatCtrl.CAT_NUM; i++) {
			Transform cat = tr.Find("Cat" + i);
			cat.Find("Name").GetComponent<Text>().text = LocalizationManager.dictionary["cat_name_" + i];
			cat.Find("Selected").gameObject.SetActive(i == Game.instance.playerData.catId);
		}
	}
}
