/*
 * Holds the game's texts in the current language and the fonts to draw them with. Each language's
 * texts are a plain key=value file, <Language>.txt, in the Localization folder under
 * Application.streamingAssetsPath. English is always loaded as well, so a key missing from the
 * current language shows its English text, and a key found in neither shows the key itself.
 * Init loads the language saved in the player data; LoadLanguage switches language by enum name
 * and raises LanguageChanged so labels rewrite themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LocalizationManager : SingletonBase<LocalizationManager>
{
	/// <summary>
	/// The value is what PlayerData.currentLanguage stores: 4 is English, the default of new save
	/// files, and the settings menu accepts 1 to 15, Hindi being the last. EN is the short name of
	/// English. Undefined (0) is no language and loads English.
	/// </summary>
	public enum Languages
	{
		Undefined = 0,
		English = 4,
		EN = English,
		Hindi = 15
	}

	/// <summary>
	/// Raised after every LoadLanguage, once the new texts are in place.
	/// </summary>
	public static event Action LanguageChanged;

	private const string LocalizationFolder = "Localization";
	private const string FileExtension = ".txt";

	[SerializeField]
	private Font _normalFont;

	[SerializeField]
	private Font _freshmanFont;

	/// <summary>
	/// Font with a wide set of letters, used for languages whose letters the normal and freshman
	/// fonts lack.
	/// </summary>
	[SerializeField]
	private Font _fallbackFont;

	[SerializeField]
	private Languages[] _fallbackFontLanguages = new Languages[] { Languages.Hindi };

	private Languages _currentLanguage = Languages.Undefined;
	private Dictionary<string, string> _englishStrings;
	private Dictionary<string, string> _currentStrings;

	public IEnumerator Init()
	{
		LoadEnglish();

		// -1 marks a save file whose language was never chosen; it and any unknown value load
		// English through LoadLanguage.
		int saved = (int)Languages.English;
		GameManager gameManager = SingletonBase<GameManager>.Instance;
		if (gameManager != null && gameManager.PlayerData != null && gameManager.PlayerData.currentLanguage > 0)
		{
			saved = gameManager.PlayerData.currentLanguage;
		}
		LoadLanguage(((Languages)saved).ToString());
		yield return null;
	}

	/// <summary>
	/// Takes an enum name (as Languages.ToString gives it). A name that is no language, or
	/// Undefined, is logged and loads English.
	/// </summary>
	public void LoadLanguage(string language)
	{
		LoadEnglish();

		Languages parsed;
		if (!Enum.TryParse(language, true, out parsed) || !Enum.IsDefined(typeof(Languages), parsed) || parsed == Languages.Undefined)
		{
			Debug.LogWarning("LocalizationManager: unknown language '" + language + "', using English.");
			parsed = Languages.English;
		}

		_currentLanguage = parsed;
		if (parsed == Languages.English)
		{
			_currentStrings = _englishStrings;
		}
		else
		{
			_currentStrings = ReadLanguageFile(parsed);
		}

		Action handler = LanguageChanged;
		if (handler != null)
		{
			handler();
		}
	}

	public Languages GetCurrentLanguage()
	{
		return _currentLanguage == Languages.Undefined ? Languages.English : _currentLanguage;
	}

	/// <summary>
	/// The language after the current one in value order, wrapping from the last to the first.
	/// </summary>
	public Languages GetNextLanguage()
	{
		List<Languages> languages = new List<Languages>();
		foreach (Languages language in Enum.GetValues(typeof(Languages)))
		{
			if (language != Languages.Undefined && !languages.Contains(language))
			{
				languages.Add(language);
			}
		}
		languages.Sort();

		int index = languages.IndexOf(GetCurrentLanguage());
		return languages[(index + 1) % languages.Count];
	}

	/// <summary>
	/// The text of the key in the current language, else in English, else the key itself.
	/// </summary>
	public string GetString(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}

		LoadEnglish();

		string text;
		if (_currentStrings != null && _currentStrings.TryGetValue(key, out text))
		{
			return text;
		}
		if (_englishStrings.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	/// <summary>
	/// The text of the key with {0}, {1}, ... replaced by the arguments in order.
	/// </summary>
	public string GetFormattedString(string key, params string[] args)
	{
		string text = GetString(key);
		if (args == null || args.Length == 0)
		{
			return text;
		}

		try
		{
			return string.Format(text, args);
		}
		catch (FormatException)
		{
			Debug.LogWarning("LocalizationManager: text of '" + key + "' does not fit " + args.Length + " argument(s).");
			return text;
		}
	}

	public Font GetCurrentFontFamily()
	{
		return UsesFallbackFont() && _fallbackFont != null ? _fallbackFont : _normalFont;
	}

	public Font GetNormalFont()
	{
		return _normalFont;
	}

	public Font GetFallBackFont()
	{
		return _fallbackFont;
	}

	/// <summary>
	/// The freshman font has only Latin letters, so other scripts get the current font family.
	/// </summary>
	public Font GetFreshmanFont()
	{
		return UsesFallbackFont() ? GetCurrentFontFamily() : _freshmanFont;
	}

	private bool UsesFallbackFont()
	{
		return _fallbackFontLanguages != null && Array.IndexOf(_fallbackFontLanguages, GetCurrentLanguage()) >= 0;
	}

	private void LoadEnglish()
	{
		if (_englishStrings == null)
		{
			_englishStrings = ReadLanguageFile(Languages.English);
		}
	}

	/// <summary>
	/// Reads Localization/&lt;Language&gt;.txt: one key=value per line, the first '=' splitting
	/// them; "\n" in a value is a line break; blank lines and lines starting with '#' are skipped.
	/// A missing file gives no texts, so every key falls back to English.
	/// </summary>
	private static Dictionary<string, string> ReadLanguageFile(Languages language)
	{
		Dictionary<string, string> strings = new Dictionary<string, string>();
		string path = Path.Combine(Application.streamingAssetsPath, LocalizationFolder, language.ToString() + FileExtension);
		if (!File.Exists(path))
		{
			Debug.LogWarning("LocalizationManager: no texts for " + language + " at " + path);
			return strings;
		}

		foreach (string rawLine in File.ReadAllLines(path))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}

			int split = line.IndexOf('=');
			if (split <= 0)
			{
				continue;
			}

			string key = line.Substring(0, split).Trim();
			string value = line.Substring(split + 1).Trim().Replace("\\n", "\n");
			strings[key] = value;
		}
		return strings;
	}
}
