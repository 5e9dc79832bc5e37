/*
 * Tournament tuning as an editor-created asset (DDDatabase hands out a release and a debug copy):
 * the number of rounds that win a tournament and the season's prize tiers, in ascending order of
 * required points.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "TournamentData", menuName = "GameData/TournamentData")]
public class TournamentData : ScriptableObject
{
	[SerializeField] private int _maxRounds = 5;
	[SerializeField] private List<TournamentPrizeTier> _prizeTiers = new List<TournamentPrizeTier>();

	public int MaxRounds
	{
		get { return _maxRounds; }
		set { _maxRounds = value; }
	}

	public List<TournamentPrizeTier> PrizeTiers
	{
		get { return _prizeTiers; }
		set { _prizeTiers = value; }
	}
}
