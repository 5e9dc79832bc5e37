/*
 * One match of the single-elimination bracket. It knows its round, the match its winner moves on
 * to (NextMatch) and the two matches that qualify its players (LeftQualifyingMatch gives the home
 * player, RightQualifyingMatch the away player), all by id; -1 means none. The owning
 * TournamentController resolves the ids, so UpdateMatchPlayers can pull the winners of the
 * qualifying matches in.
 */
using System;
using UnityEngine;

[Serializable]
public class TournamentMatch
{
	[SerializeField] private int _matchID;
	[SerializeField] private int _round;
	[SerializeField] private int _nextMatch;
	[SerializeField] private int _leftQualifyingMatch;
	[SerializeField] private int _rightQualifyingMatch;
	[SerializeField] private int _homePlayer;
	[SerializeField] private int _awayPlayer;
	[SerializeField] private int _winner;

	[NonSerialized] private TournamentController _tournament;

	public TournamentMatch(int matchID, int round, int nextMatch, int leftQualifyingMatch, int rightQualifyingMatch, int homePlayer, int awayPlayer, int winner, TournamentController tournament)
	{
		_matchID = matchID;
		_round = round;
		_nextMatch = nextMatch;
		_leftQualifyingMatch = leftQualifyingMatch;
		_rightQualifyingMatch = rightQualifyingMatch;
		_homePlayer = homePlayer;
		_awayPlayer = awayPlayer;
		_winner = winner;
		_tournament = tournament;
	}

	public int MatchID
	{
		get { return _matchID; }
	}

	public int Round
	{
		get { return _round; }
	}

	public int NextMatch
	{
		get { return _nextMatch; }
	}

	public int LeftQualifyingMatch
	{
		get { return _leftQualifyingMatch; }
		set { _leftQualifyingMatch = value; }
	}

	public int RightQualifyingMatch
	{
		get { return _rightQualifyingMatch; }
		set { _rightQualifyingMatch = value; }
	}

	public int HomePlayer
	{
		get { return _homePlayer; }
		set { _homePlayer = value; }
	}

	public int AwayPlayer
	{
		get { return _awayPlayer; }
		set { _awayPlayer = value; }
	}

	public int Winner
	{
		get { return _winner; }
		set { _winner = value; }
	}

	/// <summary>
	/// The winner's player id, or -1 while the match is undecided.
	/// </summary>
	public int GetWinner()
	{
		return _winner;
	}

	/// <summary>
	/// The id of the player who did not win, or -1 while the match is undecided (or the winner was
	/// not one of its two players).
	/// </summary>
	public int GetLoser()
	{
		if (_winner < 0)
		{
			return -1;
		}
		if (_winner == _homePlayer)
		{
			return _awayPlayer;
		}
		if (_winner == _awayPlayer)
		{
			return _homePlayer;
		}
		return -1;
	}

	/// <summary>
	/// Takes the winner of the left qualifying match as home player and the winner of the right one
	/// as away player. A qualifier that is missing or still undecided leaves its slot as it is.
	/// </summary>
	public void UpdateMatchPlayers()
	{
		if (_tournament == null)
		{
			return;
		}

		TournamentMatch left = _tournament.GetMatch(_leftQualifyingMatch);
		if (left != null && left.GetWinner() > -1)
		{
			_homePlayer = left.GetWinner();
		}

		TournamentMatch right = _tournament.GetMatch(_rightQualifyingMatch);
		if (right != null && right.GetWinner() > -1)
		{
			_awayPlayer = right.GetWinner();
		}
	}

	public override string ToString()
	{
		return "Match " + _matchID + " (round " + _round + "): " + _homePlayer + " vs " + _awayPlayer
			+ ", winner " + _winner + ", next " + _nextMatch
			+ ", qualifiers " + _leftQualifyingMatch + "/" + _rightQualifyingMatch;
	}
}
