using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Transport panel of the endless mode (start a run from a later stage): its texts.
/// </summary>
public class EndlessTransport : MonoBehaviour
{
	void Start()
	{
		InitText();
	}

	public void InitText()
	{
		transform.Find("Title").GetComponent<Text>().text = LocalizationManager.dictionary["transport_title"];
		transform.Find("Desc").GetComponent<Text>().text = LocalizationManager.dictionary["transport_desc"];
	}
}
