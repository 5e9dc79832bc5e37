/*
 * The player's tournament statistics, saved with PlayerDataObject. Rank points, round wins and
 * trophies are kept per season name (TournamentRankManager). Rounds started, won and lost are
 * counted per difficulty key (the round, see Pribevik.Sports.TournamentLevel) both for the
 * current season and in total, beside the number of tournaments won (StatisticsManager). Boosters
 * gained are counted per booster name (BoosterManager).
 */
using System;
using Utils;

[Serializable]
public class SportsStatistics
{
	public SerializableDictionary<string, int> seasonRank = new SerializableDictionary<string, int>();
	public SerializableDictionary<string, int> seasonWins = new SerializableDictionary<string, int>();
	public SerializableDictionary<string, int> seasonTrophies = new SerializableDictionary<string, int>();

	public SerializableDictionary<int, int> CurrentTournamentRoundsWon = new SerializableDictionary<int, int>();
	public SerializableDictionary<int, int> CurrentTournamentRoundsLost = new SerializableDictionary<int, int>();
	public SerializableDictionary<int, int> CurrentTournamentRoundsStarted = new SerializableDictionary<int, int>();
	public int CurrentTournamentsWon;

	public SerializableDictionary<int, int> TotalTournamentRoundsWon = new SerializableDictionary<int, int>();
	public SerializableDictionary<int, int> TotalTournamentRoundsLost = new SerializableDictionary<int, int>();
	public SerializableDictionary<int, int> TotalTournamentRoundsStarted = new SerializableDictionary<int, int>();
	public int TotalTournamentsWon;

	public SerializableDictionary<string, int> BoostersGained = new SerializableDictionary<string, int>();
}
