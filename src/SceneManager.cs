using UnityEngine;
using System.Collections;

/// <summary>
/// Scene changes behind the fade, kept across scenes (on the Game object).
/// </summary>
public class SceneManager : MonoBehaviour
{
	private static SceneManager _instance = null;
	public static SceneManager Instance { get { return _instance; } }

	void Awake()
	{
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		_instance = this;
	}

	/// <summary>
	/// Fades to black, then loads the scene (PanelFading fades back on load).
	/// </summary>
	public void ChangeScene(string name)
	{
		StartCoroutine(ChangeSceneCoroutine(name));
	}

	IEnumerator ChangeSceneCoroutine(string name)
	{
		if (PanelFading.Instance != null) {
			float t = PanelFading.Instance.BeginFade(1);
			yield return new WaitForSeconds(t);
		}
		Application.LoadLevel(name);
	}
}
