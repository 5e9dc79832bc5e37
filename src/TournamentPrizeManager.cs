/*
 * The season's tournament prize points and the prize tiers they open. Points are kept per season
 * in PlayerData.seasonPrizePoints; the tiers come from DDDatabase's TournamentData. A tier is
 * Unreached below its required points, Pending once reached, and Locked once opened this season
 * (PlayerData.tiersOpened holds the season in which each tier was last opened). OpenTier gives a
 * pending tier's prize, records it in PlayerData.prizesGiven and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class TournamentPrizeManager : SingletonBase<TournamentPrizeManager>
{
	public enum TierState
	{
		Unreached,
		Pending,
		Locked
	}

	public IEnumerator Init()
	{
		EnsureData();
		yield return null;
	}

	public List<TournamentPrizeTier> GetPrizeTiers()
	{
		TournamentData data = SingletonBase<DDDatabase>.Instance.TournamentData;
		return data != null ? data.PrizeTiers : null;
	}

	public int GetPrizePoints()
	{
		EnsureData();
		string season = TournamentSeasonManager.CurrentSeasonName;
		var points = SingletonBase<GameManager>.Instance.PlayerData.seasonPrizePoints;
		return points.ContainsKey(season) ? points[season] : 0;
	}

	/// <summary>
	/// Adds the points to this season's total and tells the prize bars; when the new total reaches a
	/// tier that is not open yet, TiersUnopened follows.
	/// </summary>
	public void UpdatePoints(int points)
	{
		EnsureData();
		string season = TournamentSeasonManager.CurrentSeasonName;
		var seasonPoints = SingletonBase<GameManager>.Instance.PlayerData.seasonPrizePoints;
		if (seasonPoints.ContainsKey(season))
		{
			seasonPoints[season] += points;
		}
		else
		{
			seasonPoints.Add(season, points);
		}

		DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.PrizePointsUpdated, seasonPoints[season]);

		if (HasPendingTiers())
		{
			DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.TiersUnopened, null);
		}
	}

	/// <summary>
	/// The points of the last tier, or 0 without tiers.
	/// </summary>
	public int GetMaxPrizePoints()
	{
		int max = 0;
		List<TournamentPrizeTier> tiers = GetPrizeTiers();
		if (tiers != null)
		{
			foreach (TournamentPrizeTier tier in tiers)
			{
				max = System.Math.Max(max, tier.RequiredPoints);
			}
		}
		return max;
	}

	/// <summary>
	/// The points of the first tier above this season's total; past the last tier, the last tier's.
	/// </summary>
	public int GetNextPrizePoints()
	{
		int points = GetPrizePoints();
		List<TournamentPrizeTier> tiers = GetPrizeTiers();
		if (tiers != null)
		{
			foreach (TournamentPrizeTier tier in tiers)
			{
				if (tier.RequiredPoints > points)
				{
					return tier.RequiredPoints;
				}
			}
		}
		return GetMaxPrizePoints();
	}

	/// <summary>
	/// The points of the highest tier already reached with the given total (a negative total means
	/// this season's), or 0 when none is reached; the prize bar fills from there.
	/// </summary>
	public int GetLastPrizePoints(int points)
	{
		if (points < 0)
		{
			points = GetPrizePoints();
		}

		int last = 0;
		List<TournamentPrizeTier> tiers = GetPrizeTiers();
		if (tiers != null)
		{
			foreach (TournamentPrizeTier tier in tiers)
			{
				if (tier.RequiredPoints <= points && tier.RequiredPoints > last)
				{
					last = tier.RequiredPoints;
				}
			}
		}
		return last;
	}

	/// <summary>
	/// How many tiers the total reaches, e.g. 2 for 250 points with tiers at 100, 250 and 500.
	/// </summary>
	public int GetCurrentTierNumber(int points)
	{
		int reached = 0;
		List<TournamentPrizeTier> tiers = GetPrizeTiers();
		if (tiers != null)
		{
			foreach (TournamentPrizeTier tier in tiers)
			{
				if (tier.RequiredPoints <= points)
				{
					reached++;
				}
			}
		}
		return reached;
	}

	/// <summary>
	/// The number of the tier being worked towards, never past the last tier.
	/// </summary>
	public int GetNextTierNumber(int points)
	{
		List<TournamentPrizeTier> tiers = GetPrizeTiers();
		int count = tiers != null ? tiers.Count : 0;
		return System.Math.Min(GetCurrentTierNumber(points) + 1, count);
	}

	public TierState GetTierState(int requiredPoints)
	{
		EnsureData();
		var opened = SingletonBase<GameManager>.Instance.PlayerData.tiersOpened;
		if (opened.ContainsKey(requiredPoints) && opened[requiredPoints] == TournamentSeasonManager.CurrentSeasonName)
		{
			return TierState.Locked;
		}
		if (FindTier(requiredPoints) != null && GetPrizePoints() >= requiredPoints)
		{
			return TierState.Pending;
		}
		return TierState.Unreached;
	}

	/// <summary>
	/// Opens the tier with these required points if it is pending: marks it opened for this season,
	/// gives its prize, logs the claim and saves. Returns false for an unknown, unreached or already
	/// opened tier.
	/// </summary>
	public bool OpenTier(int requiredPoints)
	{
		if (GetTierState(requiredPoints) != TierState.Pending)
		{
			return false;
		}

		TournamentPrizeTier tier = FindTier(requiredPoints);
		string season = TournamentSeasonManager.CurrentSeasonName;
		var playerData = SingletonBase<GameManager>.Instance.PlayerData;

		playerData.tiersOpened[requiredPoints] = season;

		string given = tier.Prize != null ? tier.Prize.Give() : string.Empty;
		playerData.prizesGiven[season + ":" + requiredPoints] = given;

		SingletonBase<AnalyticsManager>.Instance.LogEventTournamentPrize(AnalyticsManager.TournamentPrizeAnalytics.PrizeClaimed,
			season, GetCurrentTierNumber(requiredPoints).ToString(), TournamentSeasonManager.IsNewPlayer());

		SingletonBase<GameManager>.Instance.SaveGame();
		return true;
	}

	private TournamentPrizeTier FindTier(int requiredPoints)
	{
		List<TournamentPrizeTier> tiers = GetPrizeTiers();
		if (tiers != null)
		{
			foreach (TournamentPrizeTier tier in tiers)
			{
				if (tier.RequiredPoints == requiredPoints)
				{
					return tier;
				}
			}
		}
		return null;
	}

	private bool HasPendingTiers()
	{
		List<TournamentPrizeTier> tiers = GetPrizeTiers();
		if (tiers != null)
		{
			foreach (TournamentPrizeTier tier in tiers)
			{
				if (GetTierState(tier.RequiredPoints) == TierState.Pending)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Saves from before the prize bar have none of its dictionaries.
	/// </summary>
	private void EnsureData()
	{
		var playerData = SingletonBase<GameManager>.Instance.PlayerData;
		if (playerData.seasonPrizePoints == null)
		{
			playerData.seasonPrizePoints = new SerializableDictionary<string, int>();
		}
		if (playerData.tiersOpened == null)
		{
			playerData.tiersOpened = new SerializableDictionary<int, string>();
		}
		if (playerData.prizesGiven == null)
		{
			playerData.prizesGiven = new SerializableDictionary<string, string>();
		}
	}
}
