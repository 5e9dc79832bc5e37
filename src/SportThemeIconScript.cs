/*
 * The icon beside the arena picker that shows the selected arena's sport theme. ChangeImage shows
 * the icon set for a theme; for the random entry (LevelTheme.Random) the variant picks among the
 * random icons: the picker passes 0 for "any arena" and -2 to -7 for "random arena of a theme",
 * and the icon used is the one at index -variant (wrapping round the list).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class SportThemeIconScript : MonoBehaviour
{
	[Serializable]
	public class ThemeIcon
	{
		public LevelTheme theme;
		public Sprite icon;
	}

	[SerializeField] private Image _image;
	[SerializeField] private List<ThemeIcon> _themeIcons = new List<ThemeIcon>();
	[SerializeField] private Sprite[] _randomIcons = new Sprite[0];

	public void ChangeImage(LevelTheme theme, int randomVariant = 0)
	{
		Image image = _image != null ? _image : GetComponent<Image>();
		if (image == null)
		{
			return;
		}

		if (theme == LevelTheme.Random && _randomIcons.Length > 0)
		{
			int index = Math.Abs(randomVariant) % _randomIcons.Length;
			image.sprite = _randomIcons[index];
			return;
		}

		foreach (ThemeIcon themeIcon in _themeIcons)
		{
			if (themeIcon.theme == theme)
			{
				image.sprite = themeIcon.icon;
				return;
			}
		}
	}
}
