using UnityEngine;

/// <summary>
/// Base of saved-settings components: values are ints in PlayerPrefs.
/// </summary>
public class Persistence : MonoBehaviour
{
	public virtual void Awake()
	{
	}

	public virtual void Load()
	{
	}

	protected int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	protected void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
