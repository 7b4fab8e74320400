/*
 * Maps keys to localized strings read from a text asset; an unknown key is returned unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
	// Loaded from Resources/Localization.txt: one key=value a line.
	Dictionary<string, string> strings = new Dictionary<string, string>();

	public void Init()
	{
		Debug.Log("LocalizationManager+===========Init");

		strings.Clear();

		TextAsset asset = Resources.Load("Localization") as TextAsset;
		foreach (string rawLine in asset.text.Split('\n'))
		{
			string line = rawLine.TrimEnd('\r');
			int eq = line.IndexOf('=');
			// eq <= 0 skips lines with no '=' and lines that start with it. Keys are trimmed but
			// values are kept as written, and a later duplicate key wins.
			if (eq <= 0)
				continue;

			strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
		}
	}

	public string GetLocalizedString(string key)
	{
		string value;
		return strings.TryGetValue(key, out value) ? value : key;
	}
}
