/*
 * One menu background set, chosen by sport (sType) or by seasonal event (eType): the full-screen
 * background and the arena strip drawn over it (left end, right end and the piece repeated
 * between them). MenuBackgroundScript lists these and shows the one that matches.
 */
using System;
using UnityEngine;

[Serializable]
public class SportsBackground
{
	public Utils.SportsType sType;
	public Utils.SpecialEventType eType = Utils.SpecialEventType.None;
	public Sprite Background;
	public Sprite ArenaLeft;
	public Sprite ArenaRight;
	public Sprite ArenaRepeatable;
}
