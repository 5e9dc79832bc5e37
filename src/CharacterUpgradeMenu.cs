/*
 * The character upgrade screen: a portrait carousel of the characters, and CharacterData, the
 * panel (with its ShowHideUpgrade) that shows the selected character's upgrades.
 */
using UnityEngine;

public class CharacterUpgradeMenu : MenuScreenBase
{
	public GameObject CharacterData;
}
