using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shown texts by key, read from Resources/Localization/&lt;language&gt;.txt (key=value lines).
/// Staff.txt holds the staff roll's titles and names.
/// </summary>
public static class LocalizationManager
{
	public static readonly string[] supportedLanguages = { "EN", "ZH", "ZH_T" };

	public static Dictionary<string, string> dictionary = new Dictionary<string, string>();
	public static Dictionary<string, string> staffDictionary = new Dictionary<string, string>();

	private static string currentLanguage;

	static LocalizationManager()
	{
		staffDictionary = Read("Staff");
		ReloadLanguageResource(supportedLanguages[0]);
	}

	public static string GetCurrentLanguage()
	{
		return currentLanguage;
	}

	/// <summary>
	/// Switches every text to lang; an unknown language falls back to the first one.
	/// </summary>
	public static void ReloadLanguageResource(string lang)
	{
		if (System.Array.IndexOf(supportedLanguages, lang) < 0) {
			lang = supportedLanguages[0];
		}
		dictionary = Read(lang);
		currentLanguage = lang;
	}

	/// <summary>
	/// The text of key with {0}, {1}... replaced by the values in order.
	/// </summary>
	public static string GetReplacableString(string key, params string[] values)
	{
		string text = dictionary[key];
		for (int i = 0; values != null && i < values.Length; i++) {
			text = text.Replace("{" + i + "}", values[i]);
		}
		return text;
	}

	static Dictionary<string, string> Read(string name)
	{
		var result = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Localization/" + name);
		if (asset == null) {
			Debug.LogError("Localization file missing: " + name);
			return result;
		}
		foreach (string raw in asset.text.Split('\n')) {
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
		}
		return result;
	}
}
