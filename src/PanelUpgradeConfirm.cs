/*
 * Sets the upgrade confirmation panel's title and OK and Cancel labels from
 * LocalizationManager.dictionary at Start; calling the public InitPanel again relabels them in the
 * language then loaded, and a missing key throws KeyNotFoundException.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation panel for a ball upgrade: its texts.
/// </summary>
public class PanelUpgradeConfirm : MonoBehaviour
{
	private static PanelUpgradeConfirm _instance;
	public static PanelUpgradeConfirm Instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		InitPanel();
	}

	public void InitPanel()
	{
		Transform tr = transform;
		tr.Find("Title").GetComponent<Text>().text = LocalizationManager.dictionary["upgrade_confirm_title"];
		tr.Find("OkButton/Text").GetComponent<Text>().text = LocalizationManager.dictionary["dialog_ok"];
		tr.Find("CancelButton/Text").GetComponent<Text>().text = LocalizationManager.dictionary["dialog_cancel"];
	}
}
