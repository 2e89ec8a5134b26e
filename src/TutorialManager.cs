using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// In-game tutorial: a "Tutorial" child with a text and a finger pointing at a screen position.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	private Transform tr;

	public bool IsShowingTutorial { get; private set; }

	private static TutorialManager _instance;
	public static TutorialManager Instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		tr = transform;
	}

	/// <summary>
	/// Points at screenPos (the finger's parent sits at the screen centre) and marks the tutorial done.
	/// </summary>
	public void ShowTutorial(Vector2 screenPos, int index)
	{
		Vector3 offset = (Vector3)screenPos - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		offset.z = 0;
		tr.Find("Tutorial/Finger").localPosition = offset;
		tr.Find("Tutorial/Finger").gameObject.SetActive(true);
		Show(index);
		Game.instance.playerData.tutorialDone[index] = true;
		Game.instance.saveLocalUserData();
	}

	/// <summary>
	/// After waitSeconds shows tutorial text index with no finger; markDone also records it as done.
	/// </summary>
	public IEnumerator ShowTutorialWithoutTargetLater(int waitSeconds, int index, bool markDone)
	{
		yield return new WaitForSeconds(waitSeconds);
		tr.Find("Tutorial/Finger").gameObject.SetActive(false);
		Show(index);
		if (markDone) {
			Game.instance.playerData.tutorialDone[index] = true;
			Game.instance.saveLocalUserData();
		}
	}

	/// <summary>
	/// Button handler of the tutorial: hides it.
	/// </summary>
	public void OnTutorialClosed()
	{
		tr.Find("Tutorial").gameObject.SetActive(false);
		IsShowingTutorial = false;
	}

	private void Show(int index)
	{
		tr.Find("Tutorial/Text").GetComponent<Text>().text = LocalizationManager.dictionary["tutorial_" + index];
		tr.Find("Tutorial").gameObject.SetActive(true);
		IsShowingTutorial = true;
	}
}
