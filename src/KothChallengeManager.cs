/*
 * The daily challenge (King of the Hill). Fourteen challenges, ids 0 to 13, take turns one per day;
 * what each one scores follows how the football scene sets it up: item counts, time in hundredths
 * of a second, or distance in centimetres. Survival times and counts and distances are better when
 * higher, the race-against-the-clock times (finish the task quickly) when lower. Three score
 * thresholds give the stars. The player's challenge, its best score of the day, the time it was
 * picked and the three daily rewards (tickets, coins, upgrade points) live in PlayerData;
 * UpdateDaily moves on to the day's challenge and resets those. The Award flags say which rewards
 * the last run earned, for the reward popup to hand out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class KothChallengeManager
{
	private const int ChallengeCount = 14;

	/// <summary>
	/// Challenges scored by time where a lower time is better: collect the trophies, or score,
	/// as fast as possible.
	/// </summary>
	private static readonly int[] FastestTimeChallenges = { 4, 6, 8, 11, 13 };
	/// <summary>
	/// Challenges scored by time where a longer time is better: survive.
	/// </summary>
	private static readonly int[] LongestTimeChallenges = { 0, 5, 10 };
	private static readonly int[] LengthChallenges = { 7, 12 };

	private List<DailyKothChallenge> _challenges;

	public bool AwardTickets { get; set; }
	public bool AwardCoins { get; set; }
	public bool AwardUpgradePoints { get; set; }

	/// <summary>
	/// Builds the challenge table on the first call; later calls do nothing, so the GameManager
	/// property can call it on every access.
	/// </summary>
	public void Initialize()
	{
		if (_challenges != null)
		{
			return;
		}

		_challenges = new List<DailyKothChallenge>();
		for (int id = 0; id < ChallengeCount; id++)
		{
			_challenges.Add(CreateChallenge(id));
		}
	}

	private static DailyKothChallenge CreateChallenge(int id)
	{
		DailyKothChallenge challenge = new DailyKothChallenge(id);
		// Daily challenge levels are numbered from 301, one per challenge.
		challenge.level = new int[] { 301 + id };
		challenge.leaderboardIdAndroid = "koth_" + id;
		challenge.leaderboardIdiOS = "koth_" + id;
		challenge.descriptionKey = "koth_description_" + id;
		challenge.descriptionReplaceStrings = new string[0];

		bool lowerIsBetter = Array.IndexOf(FastestTimeChallenges, id) >= 0;
		challenge.scoreIsTime = lowerIsBetter || Array.IndexOf(LongestTimeChallenges, id) >= 0;
		challenge.scoreIsLength = Array.IndexOf(LengthChallenges, id) >= 0;

		if (lowerIsBetter)
		{
			// 30 s, 20 s and 10 s.
			challenge.star1 = 3000;
			challenge.star2 = 2000;
			challenge.star3 = 1000;
		}
		else if (challenge.scoreIsTime)
		{
			// 10 s, 20 s and 30 s.
			challenge.star1 = 1000;
			challenge.star2 = 2000;
			challenge.star3 = 3000;
		}
		else if (challenge.scoreIsLength)
		{
			// 10 m, 20 m and 30 m.
			challenge.star1 = 1000;
			challenge.star2 = 2000;
			challenge.star3 = 3000;
		}
		else
		{
			challenge.star1 = 5;
			challenge.star2 = 10;
			challenge.star3 = 15;
		}

		// A negative score means no score yet: it earns no star and anything beats it.
		if (lowerIsBetter)
		{
			challenge.getStars = score =>
			{
				if (score < 0) return 0;
				int stars = 0;
				if (score <= challenge.star1) stars++;
				if (score <= challenge.star2) stars++;
				if (score <= challenge.star3) stars++;
				return stars;
			};
			challenge.isBetterThan = (score, other) => score >= 0 && (other < 0 || score < other);
		}
		else
		{
			challenge.getStars = score =>
			{
				if (score < 0) return 0;
				int stars = 0;
				if (score >= challenge.star1) stars++;
				if (score >= challenge.star2) stars++;
				if (score >= challenge.star3) stars++;
				return stars;
			};
			challenge.isBetterThan = (score, other) => score >= 0 && (other < 0 || score > other);
		}

		return challenge;
	}

	/// <summary>
	/// The player's current challenge; picks the day's challenge first when none is set.
	/// </summary>
	public DailyKothChallenge GetKothChallenge()
	{
		Initialize();
		var playerData = SingletonBase<GameManager>.Instance.PlayerData;
		if (playerData.currentKoth < 0 || playerData.currentKoth >= _challenges.Count)
		{
			UpdateDaily(false);
		}
		return _challenges[playerData.currentKoth];
	}

	/// <summary>
	/// On a new day (or when forced, which steps to the next challenge at once) the day's challenge
	/// becomes current, its score starts empty and the three daily rewards can be earned again. The
	/// day's challenge is the day number since 2000-01-01 modulo the number of challenges.
	/// </summary>
	public void UpdateDaily(bool force)
	{
		Initialize();
		var playerData = SingletonBase<GameManager>.Instance.PlayerData;
		DateTime now = DateTime.Now;

		bool hasChallenge = playerData.currentKoth >= 0 && playerData.currentKoth < _challenges.Count;
		if (!force && hasChallenge && playerData.currentKothTime.Date == now.Date)
		{
			return;
		}

		if (force && hasChallenge)
		{
			playerData.currentKoth = (playerData.currentKoth + 1) % _challenges.Count;
		}
		else
		{
			int day = (int)(now.Date - new DateTime(2000, 1, 1)).TotalDays;
			playerData.currentKoth = day % _challenges.Count;
		}

		playerData.currentKothTime = now;
		playerData.currentKothScore = -1;
		playerData.kothTickets = false;
		playerData.kothCoins = false;
		playerData.kothUpgradePoints = false;
		if (playerData.kothHighScores == null)
		{
			playerData.kothHighScores = new SerializableDictionary<int, int>();
		}

		AwardTickets = false;
		AwardCoins = false;
		AwardUpgradePoints = false;

		SingletonBase<GameManager>.Instance.SaveGame();
	}

	/// <summary>
	/// Completes the match settings for a run of the current challenge: items count as score only
	/// in challenges scored by neither time nor distance, and the run has no awards yet.
	/// </summary>
	public void SetupKothParameters()
	{
		DailyKothChallenge challenge = GetKothChallenge();
		GameManager.MatchSettings settings = SingletonBase<GameManager>.Instance.matchSettings;
		settings.gameMode = GameMode.FootballKoth;
		settings.scoreIsCollectable = !challenge.scoreIsTime && !challenge.scoreIsLength;

		AwardTickets = false;
		AwardCoins = false;
		AwardUpgradePoints = false;
	}

	/// <summary>
	/// The day's best score as the challenge shows it: seconds or metres with two decimals, or the
	/// plain count.
	/// </summary>
	public string CurrentKothScoreToText()
	{
		DailyKothChallenge challenge = GetKothChallenge();
		int score = SingletonBase<GameManager>.Instance.PlayerData.currentKothScore;
		if (challenge.scoreIsTime)
		{
			return (score / 100f).ToString("n2") + " s";
		}
		if (challenge.scoreIsLength)
		{
			return (score / 100f).ToString("n2") + " m";
		}
		return score.ToString();
	}
}
