/*
 * One row of a character's pictures: its big portrait and its small thumbnail.
 */
using System;
using UnityEngine;

[Serializable]
public class PotraitEntry
{
	public CarID CharcterID;
	public Sprite Potrait;
	public Sprite Thumb;
}
