/*
 * One colour set for a bracket player: the material of a path the player is still on and the one
 * of a path they were knocked out of. BracketPath paints the bracket lines with these.
 */
using System;
using UnityEngine;

[Serializable]
public class TournamentPlayerColors
{
	[SerializeField] private Material _playerActiveColor;
	[SerializeField] private Material _playerInactiveColor;

	public TournamentPlayerColors(Material activeColor, Material inactiveColor)
	{
		_playerActiveColor = activeColor;
		_playerInactiveColor = inactiveColor;
	}

	public Material PlayerActiveColor
	{
		get { return _playerActiveColor; }
	}

	public Material PlayerInactiveColor
	{
		get { return _playerInactiveColor; }
	}
}
