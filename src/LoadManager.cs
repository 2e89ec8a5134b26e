using UnityEngine;

public static class LoadManager
{
	/// <summary>
	/// The sprite of that name from the loaded atlas, or null when it is not there.
	/// </summary>
	public static Sprite LoadFragmentSprite(string name)
	{
		Sprite sprite;
		if (AtlasManager.dictSprites.TryGetValue(name, out sprite)) {
			return sprite;
		}
		return null;
	}
}
