/*
 * The old bobblehead character of the button main menu and the match-end panel. Setup finds its
 * speech bubbles (SportsBobbleHeadBubble children) and tells whether it has any to talk with; the
 * caller shows the character only then. One bubble at a time is shown: ShowBubble by its place
 * among the children, SetBubble by its layout, and HideBubble hides it while keeping it as the
 * bubble SetMissionTexts fills. SetClothes dresses the character for an arena theme, and
 * SetupLayout stretches it over the panel it was put in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SportsBobbleHeadManager : MonoBehaviour
{
	/// <summary>
	/// The outfit object shown for one arena theme.
	/// </summary>
	[Serializable]
	public class ThemeClothes
	{
		public Utils.LevelTheme Theme;
		public GameObject Clothes;
	}

	[SerializeField] private List<ThemeClothes> _clothes = new List<ThemeClothes>();

	private SportsBobbleHeadBubble[] _bubbles;
	private SportsBobbleHeadBubble _activeBubble;

	public bool Setup()
	{
		_bubbles = GetComponentsInChildren<SportsBobbleHeadBubble>(true);
		foreach (SportsBobbleHeadBubble bubble in _bubbles)
		{
			bubble.gameObject.SetActive(false);
		}
		_activeBubble = null;
		return _bubbles.Length > 0;
	}

	public void ShowBubble(int index)
	{
		EnsureSetup();
		if (index < 0 || index >= _bubbles.Length)
		{
			return;
		}
		Activate(_bubbles[index]);
	}

	public void SetBubble(SportsBobbleHeadBubble.SpeechBubble bubbleType)
	{
		EnsureSetup();
		foreach (SportsBobbleHeadBubble bubble in _bubbles)
		{
			if (bubble.BubbleType == bubbleType)
			{
				Activate(bubble);
				return;
			}
		}
	}

	public void HideBubble()
	{
		if (_activeBubble != null)
		{
			_activeBubble.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the current bubble: the title and message are localization keys, formatted with their
	/// replacements when those are given, and the suffix (a score, say) is put after the message
	/// as it is. An empty key leaves that text empty.
	/// </summary>
	public void SetMissionTexts(string titleKey, string[] titleReplacements, string messageKey, string[] messageReplacements, string messageSuffix)
	{
		if (_activeBubble == null)
		{
			return;
		}

		string title = Localize(titleKey, titleReplacements);
		string message = Localize(messageKey, messageReplacements) + (messageSuffix ?? string.Empty);
		_activeBubble.SetTexts(title, message);
	}

	/// <summary>
	/// Shows the outfit of the theme and hides the others; a theme without an outfit shows none.
	/// </summary>
	public void SetClothes(Utils.LevelTheme theme)
	{
		foreach (ThemeClothes clothes in _clothes)
		{
			if (clothes.Clothes != null)
			{
				clothes.Clothes.SetActive(clothes.Theme == theme);
			}
		}
	}

	public void SetupLayout()
	{
		RectTransform rectTransform = GetComponent<RectTransform>();
		if (rectTransform == null)
		{
			return;
		}
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.offsetMin = Vector2.zero;
		rectTransform.offsetMax = Vector2.zero;
	}

	private void EnsureSetup()
	{
		if (_bubbles == null)
		{
			Setup();
		}
	}

	private void Activate(SportsBobbleHeadBubble bubble)
	{
		foreach (SportsBobbleHeadBubble other in _bubbles)
		{
			other.gameObject.SetActive(other == bubble);
		}
		_activeBubble = bubble;
	}

	private static string Localize(string key, string[] replacements)
	{
		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}
		LocalizationManager localization = SingletonBase<LocalizationManager>.Instance;
		return replacements != null ? localization.GetFormattedString(key, replacements) : localization.GetString(key);
	}
}
