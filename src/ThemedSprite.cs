/*
 * One sprite of a theme: which themed sprite slot it fills and the sprite for it.
 */
using System;
using UnityEngine;

[Serializable]
public class ThemedSprite
{
	public ThemeDataScriptableObject.ThemedSprites SpriteType;
	public Sprite Sprite;
}
