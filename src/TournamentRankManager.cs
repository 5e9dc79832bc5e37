/*
 * Keeps the player's tournament record: round wins, trophies (tournaments won) and rank points,
 * each per season in PlayerData.SportsStatistics under the season's name. The season values feed
 * the tournament info panel and the leaderboard; the lifetime values add up every season. Each
 * update raises the matching tournament event so the counters on screen follow. Saving is left to
 * the caller, which saves once the whole match result is settled.
 */
using System.Collections;
using Utils;

public class TournamentRankManager : SingletonBase<TournamentRankManager>
{
	public IEnumerator Init()
	{
		EnsureStatistics();
		yield return null;
	}

	public void UpdateWins(int wins)
	{
		int total = Add(Statistics.seasonWins, wins);
		DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.TournamentRoundWinsUpdated, total);
	}

	public void UpdateTrophies(int trophies)
	{
		int total = Add(Statistics.seasonTrophies, trophies);
		DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.TournamentTrophiesUpdated, total);
	}

	public void UpdateRankPoints(int rankPoints)
	{
		int total = Add(Statistics.seasonRank, rankPoints);
		DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RankPointsUpdated, total);
	}

	public int GetSeasonWins()
	{
		return GetSeason(Statistics.seasonWins);
	}

	public int GetSeasonTrophies()
	{
		return GetSeason(Statistics.seasonTrophies);
	}

	public int GetSeasonRankPoints()
	{
		return GetSeason(Statistics.seasonRank);
	}

	public int GetLifetimeWins()
	{
		return Sum(Statistics.seasonWins);
	}

	public int GetLifetimeTrophies()
	{
		return Sum(Statistics.seasonTrophies);
	}

	private SportsStatistics Statistics
	{
		get
		{
			EnsureStatistics();
			return SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics;
		}
	}

	/// <summary>
	/// Saves older than the tournament, or made while it was added, may lack the statistics or
	/// their season dictionaries.
	/// </summary>
	private void EnsureStatistics()
	{
		var playerData = SingletonBase<GameManager>.Instance.PlayerData;
		if (playerData.SportsStatistics == null)
		{
			playerData.SportsStatistics = new SportsStatistics();
		}
		if (playerData.SportsStatistics.seasonWins == null)
		{
			playerData.SportsStatistics.seasonWins = new SerializableDictionary<string, int>();
		}
		if (playerData.SportsStatistics.seasonTrophies == null)
		{
			playerData.SportsStatistics.seasonTrophies = new SerializableDictionary<string, int>();
		}
		if (playerData.SportsStatistics.seasonRank == null)
		{
			playerData.SportsStatistics.seasonRank = new SerializableDictionary<string, int>();
		}
	}

	private static int Add(SerializableDictionary<string, int> perSeason, int amount)
	{
		string season = TournamentSeasonManager.CurrentSeasonName;
		if (perSeason.ContainsKey(season))
		{
			perSeason[season] += amount;
		}
		else
		{
			perSeason.Add(season, amount);
		}
		return perSeason[season];
	}

	private static int GetSeason(SerializableDictionary<string, int> perSeason)
	{
		string season = TournamentSeasonManager.CurrentSeasonName;
		return perSeason.ContainsKey(season) ? perSeason[season] : 0;
	}

	private static int Sum(SerializableDictionary<string, int> perSeason)
	{
		int total = 0;
		foreach (int value in perSeason.Values)
		{
			total += value;
		}
		return total;
	}
}
