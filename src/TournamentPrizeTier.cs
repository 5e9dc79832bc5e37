/*
 * One step of the season's tournament prize bar: the prize points needed to reach it, the icon the
 * bar shows for it (a Custom icon names its own sprite) and the prize it gives when opened. Tiers
 * are listed in ascending RequiredPoints in TournamentData.
 */
using System;
using UnityEngine;

[Serializable]
public class TournamentPrizeTier
{
	[SerializeField] private int _requiredPoints;
	[SerializeField] private PrizeIcon _icon;
	[SerializeField] private string _customIconName = string.Empty;
	[SerializeField] private TournamentPrize _prize;

	public TournamentPrizeTier(int requiredPoints, PrizeIcon icon, TournamentPrize prize, string customIconName = "")
	{
		_requiredPoints = requiredPoints;
		_icon = icon;
		_prize = prize;
		_customIconName = customIconName;
	}

	public int RequiredPoints
	{
		get { return _requiredPoints; }
	}

	public PrizeIcon Icon
	{
		get { return _icon; }
	}

	public string CustomIconName
	{
		get { return _customIconName; }
	}

	public TournamentPrize Prize
	{
		get { return _prize; }
	}
}
