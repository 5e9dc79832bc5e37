/*
 * Tournament seasons. Seasons follow the league calendar on GameManager: SeasonLength days each,
 * counted from LeagueSystemStartDate, so the current season's name ("Season<number>") follows from
 * the date alone. Wins, trophies, rank and prize points are kept per season name. Init notices a
 * season change since the last session and starts the new season's "current" tournament counters
 * from zero; it also remembers the player's first season, which makes them a new player for as
 * long as that season lasts.
 */
using System;
using System.Collections;
using UnityEngine;

public class TournamentSeasonManager : SingletonBase<TournamentSeasonManager>
{
	/// <summary>
	/// Keys in the player's string variables.
	/// </summary>
	private const string LastSeasonKey = "TournamentSeason";
	private const string FirstSeasonKey = "TournamentFirstSeason";

	/// <summary>
	/// The season the device clock falls in, e.g. "Season3" in the third week after the league
	/// start date.
	/// </summary>
	public static string CurrentSeasonName
	{
		get { return GetSeasonName(DateTime.Now); }
	}

	public static string GetSeasonName(DateTime date)
	{
		GameManager gameManager = SingletonBase<GameManager>.Instance;
		int seasonLength = Mathf.Max(1, gameManager.SeasonLength);
		double days = (date - gameManager.LeagueSystemStartDate).TotalDays;
		int season = (int)Math.Floor(days / seasonLength) + 1;
		return "Season" + season;
	}

	/// <summary>
	/// True while the player is in the season in which they first met the tournament (and before
	/// Init has recorded one).
	/// </summary>
	public static bool IsNewPlayer()
	{
		string firstSeason = SingletonBase<GameManager>.Instance.GetString(FirstSeasonKey);
		return string.IsNullOrEmpty(firstSeason) || firstSeason == CurrentSeasonName;
	}

	public IEnumerator Init()
	{
		GameManager gameManager = SingletonBase<GameManager>.Instance;
		string currentSeason = CurrentSeasonName;
		string lastSeason = gameManager.GetString(LastSeasonKey);

		if (string.IsNullOrEmpty(gameManager.GetString(FirstSeasonKey)))
		{
			gameManager.SetString(FirstSeasonKey, currentSeason);
		}

		if (!string.IsNullOrEmpty(lastSeason) && lastSeason != currentSeason)
		{
			StartNewSeason(lastSeason, currentSeason);
		}

		if (lastSeason != currentSeason)
		{
			gameManager.SetString(LastSeasonKey, currentSeason);
		}

		yield return null;
	}

	/// <summary>
	/// The per-season dictionaries keep the old season under its own name; only the counters that
	/// stand for "this season" are emptied, and the prize bar forgets the total it last showed.
	/// </summary>
	private void StartNewSeason(string lastSeason, string currentSeason)
	{
		Debug.Log("Tournament season changed: " + lastSeason + " -> " + currentSeason);

		GameManager gameManager = SingletonBase<GameManager>.Instance;
		SportsStatistics statistics = gameManager.PlayerData.SportsStatistics;
		if (statistics != null)
		{
			statistics.CurrentTournamentRoundsWon = new Utils.SerializableDictionary<int, int>();
			statistics.CurrentTournamentRoundsLost = new Utils.SerializableDictionary<int, int>();
			statistics.CurrentTournamentRoundsStarted = new Utils.SerializableDictionary<int, int>();
			statistics.CurrentTournamentsWon = 0;
		}

		gameManager.SetInt("oldPrizeAmount", 0);
	}
}
