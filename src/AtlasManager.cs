using UnityEngine;
using System.Collections.Generic;

public class AtlasManager : MonoBehaviour
{
	public static Dictionary<string, Sprite> dictSprites = new Dictionary<string, Sprite> ();

	// Use this for initialization
	void Start ()
	{
		// Dictionary.Add throws on a duplicate sprite name, and calling Start on a second instance
		// would re-add every name into this shared static map.
		Sprite[] sprites = Resources.LoadAll<Sprite> ("Sprite/Atlas/DynamicSprite");
		foreach (Sprite s in sprites) {
			dictSprites.Add (s.name, s);
		}
	}
}
