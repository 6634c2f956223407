// Plain stand-in for the localisation plug-in's LanguageManager, written from the project's
// callers: only Instance and GetTextValue. It reads the game's English texts from
// Resources/Language.txt beside the game's code (one KEY=text a line); an unknown key comes back as is.
using System;
using System.Collections.Generic;
using System.IO;

public class LanguageManager
{
	static LanguageManager instance;
	Dictionary<string, string> texts = new Dictionary<string, string>();

	public static LanguageManager Instance
	{
		get
		{
			if (instance == null)
				instance = new LanguageManager();
			return instance;
		}
	}

	LanguageManager()
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Language.txt");
		if (!File.Exists(path))
			return;
		foreach (string line in File.ReadAllLines(path))
		{
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("#"))
				continue;
			texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
	}

	public string GetTextValue(string key)
	{
		string value;
		if (key != null && texts.TryGetValue(key, out value))
			return value;
		return key;
	}
}
