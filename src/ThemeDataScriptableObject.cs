/*
 * A seasonal theme as an editor-made asset (the default one is built in, others come in asset
 * bundles named by the theme's Id): the seasonal event it belongs to, and the sprites, arena
 * graphics and objects it swaps in. ThemeManager looks slots up here and falls back to the default
 * theme for a slot this theme leaves out. No slot is named in code yet, so the slot lists hold no
 * names.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Theme", menuName = "GameData/Theme")]
public class ThemeDataScriptableObject : ScriptableObject
{
	public enum ThemedSprites
	{
	}

	public enum ThemedLevelGraphics
	{
	}

	public enum ThemedObjects
	{
	}

	[SerializeField] private string _id = "default";
	[SerializeField] private Utils.SpecialEventType _themeEventType = Utils.SpecialEventType.None;
	[SerializeField] private List<ThemedSprite> _allThemedSprites = new List<ThemedSprite>();
	[SerializeField] private List<ThemedLevelGraphic> _allLevelGraphics = new List<ThemedLevelGraphic>();
	[SerializeField] private List<ThemedGameObject> _allThemedObjects = new List<ThemedGameObject>();

	public string Id
	{
		get { return _id; }
		set { _id = value; }
	}

	public Utils.SpecialEventType ThemeEventType
	{
		get { return _themeEventType; }
		set { _themeEventType = value; }
	}

	public List<ThemedSprite> AllThemedSprites
	{
		get { return _allThemedSprites; }
	}

	public List<ThemedLevelGraphic> AllLevelGraphics
	{
		get { return _allLevelGraphics; }
	}

	public List<ThemedGameObject> AllThemedObjects
	{
		get { return _allThemedObjects; }
	}
}
