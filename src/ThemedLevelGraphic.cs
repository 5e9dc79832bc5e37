/*
 * One arena graphic of a theme: which themed arena graphic it replaces and the sprite for it.
 */
using System;
using UnityEngine;

[Serializable]
public class ThemedLevelGraphic
{
	public ThemeDataScriptableObject.ThemedLevelGraphics LevelGraphicType;
	public Sprite LevelGraphic;
}
