using UnityEngine;
using System.Collections.Generic;

// The game's texts, by key, from Resources/strings (one key=value a line).
public class TextManager {

	static TextManager _translate;

	public static TextManager translate
	{
		get
		{
			if (_translate == null)
				_translate = new TextManager();
			return _translate;
		}
	}

	/* The language of the texts: the strings shipped are English */
	public SystemLanguage systemLanguage = SystemLanguage.English;

	Dictionary<string, string> texts = new Dictionary<string, string>();

	TextManager()
	{
		string data = Resources.Load<TextAsset>("strings").text;
		foreach (string line in data.Split('\n'))
		{
			int equal = line.IndexOf('=');
			if (equal > 0)
				texts[line.Substring(0, equal)] = line.Substring(equal + 1).TrimEnd('\r');
		}
	}

	public string this[string key]
	{
		get { return texts[key]; }
	}
}
