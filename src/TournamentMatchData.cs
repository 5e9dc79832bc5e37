/*
 * Saved form of a bracket match (PlayerData.tournamentMatchData). Matches and players refer to each
 * other by id only; -1 marks an empty slot, a missing qualifier, no next match or no winner yet.
 */
using System;

[Serializable]
public class TournamentMatchData
{
	public int MatchID;
	public int NextMatch;
	public int LeftQualifyingMatch;
	public int RightQualifyingMatch;
	public int Round;
	public int HomePlayer;
	public int AwayPlayer;
	public int Winner;

	public TournamentMatchData(int matchID, int nextMatch, int leftQualifyingMatch, int rightQualifyingMatch, int round, int homePlayer, int awayPlayer, int winner)
	{
		MatchID = matchID;
		NextMatch = nextMatch;
		LeftQualifyingMatch = leftQualifyingMatch;
		RightQualifyingMatch = rightQualifyingMatch;
		Round = round;
		HomePlayer = homePlayer;
		AwayPlayer = awayPlayer;
		Winner = winner;
	}
}
