/*
 * The computer opponents of the tournament leaderboard, as an editor-created asset (DDDatabase
 * hands out a release and a debug copy). Each opponent has a name and a curve of how strong its
 * season score grows over the season's rounds; LeaderboardController turns the curves into points.
 * AIUpdatesEveryThisRound says how many rounds the player starts before the opponents move on one
 * step, and MaxRounds is the length of one block of the score curve. The names also serve as the
 * opponents of the league (GetRandomAIOpponentName).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "TournamentLeaderboardAIOpponents", menuName = "GameData/TournamentLeaderboardAIOpponents")]
public class TournamentLeaderboardAIOpponents : ScriptableObject
{
	[Serializable]
	public class LeaderboardAIOpponent
	{
		public string name;
		/// <summary>
		/// Score strength from 0 to 1 over the season, read at rounds / MaxRounds.
		/// </summary>
		public AnimationCurve scoreOverLifetime;

		public LeaderboardAIOpponent(string name, AnimationCurve scoreOverLifetime)
		{
			this.name = name;
			this.scoreOverLifetime = scoreOverLifetime;
		}
	}

	[SerializeField] private List<LeaderboardAIOpponent> _opponents = new List<LeaderboardAIOpponent>();
	[SerializeField] private int _aiUpdatesEveryThisRound = 3;
	[SerializeField] private int _maxRounds = 10;

	public List<LeaderboardAIOpponent> Opponents
	{
		get { return _opponents; }
		set { _opponents = value; }
	}

	public int AIUpdatesEveryThisRound
	{
		get { return _aiUpdatesEveryThisRound; }
		set { _aiUpdatesEveryThisRound = value; }
	}

	public int MaxRounds
	{
		get { return _maxRounds; }
		set { _maxRounds = value; }
	}

	/// <summary>
	/// The name of one opponent drawn at random, or an empty string when the list is empty.
	/// </summary>
	public string GetRandomAIOpponentName()
	{
		if (_opponents == null || _opponents.Count == 0)
		{
			return string.Empty;
		}
		return _opponents[UnityEngine.Random.Range(0, _opponents.Count)].name;
	}
}
