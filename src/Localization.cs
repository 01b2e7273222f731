using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// The interface texts, read from the English key=text table in Resources; a "[table]" line starts a named table.
public static class Localization
{
	static Dictionary<string, string> texts;

	/// The text for key in table (the default table when none), or the key itself when there is none.
	public static string Localize(string key, string table = null)
	{
		if (texts == null)
			Load();
		string text;
		return texts.TryGetValue(Key(table, key), out text) ? text : key;
	}

	static string Key(string table, string key)
	{
		return string.IsNullOrEmpty(table) ? key : table + "/" + key;
	}

	static void Load()
	{
		texts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("Localization/English") as TextAsset;
		if (asset == null)
			return;
		string table = null;
		using (StringReader reader = new StringReader(asset.text))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					table = line.Substring(1, line.Length - 2);
					continue;
				}
				int equals = line.IndexOf('=');
				if (equals > 0)
					texts[Key(table, line.Substring(0, equals))] = line.Substring(equals + 1);
			}
		}
	}
}
