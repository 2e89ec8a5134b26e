using UnityEngine;
using System.Collections.Generic;

public class AtlasManager : MonoBehaviour
{
	public static Dictionary<string, Sprite> dictSprites = new Dictionary<string, Sprite> ();

	// Use this for initialization
	void Start ()
	{
		// The map is static and shared: a second instance or a reloaded scene sets the same names again.
		Sprite[] sprites = Resources.LoadAll<Sprite> ("Sprite/Atlas/DynamicSprite");
		foreach (Sprite s in sprites) {
			dictSprites [s.name] = s;
		}
	}
}
