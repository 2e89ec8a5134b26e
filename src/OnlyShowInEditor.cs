using UnityEngine;

/// <summary>
/// Destroyed as soon as it wakes, so it shows only while editing a scene and never at runtime.
/// </summary>
public class OnlyShowInEditor : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Destroy(gameObject);
	}
}
