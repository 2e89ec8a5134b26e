using UnityEngine;

/// <summary>
/// The cat model on the home screen: one child per cat ("Cat0".."Cat3"), only the current one shown.
/// </summary>
public class HomeCatCtrl : MonoBehaviour
{
	public const int CAT_NUM = 4;

	private Transform tr;

	private static HomeCatCtrl _instance;
	public static HomeCatCtrl Instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		tr = transform;
	}

	public void Refresh()
	{
		int catId = Game.instance.playerData.catId;
		for (int i = 0; i < CAT_NUM; i++) {
			tr.FindChild("Cat" + i).gameObject.SetActive(i == catId);
		}
	}
}
