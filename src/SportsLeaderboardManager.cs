/*
 * The daily challenge (King of the Hill) leaderboards. No platform leaderboard service is signed in
 * here, so the board is the device's own: ReportScore keeps the best score reported to each
 * leaderboard id (better as the current challenge judges it) in PlayerPrefs, and
 * LoadScoresFromLeaderboard reads the current challenge's best back as the high score. GetHighScore
 * is -1 while nothing is known.
 */
using System.Collections;
using UnityEngine;

public class SportsLeaderboardManager : MonoBehaviour
{
	private const string ScoreKeyPrefix = "Leaderboard_";

	private int _highScore = -1;

	public IEnumerator Init()
	{
		_highScore = -1;
		yield return null;
	}

	/// <summary>
	/// Keeps the score when the leaderboard has none yet or the current challenge rates it better.
	/// </summary>
	public void ReportScore(int score, string leaderboardId)
	{
		if (string.IsNullOrEmpty(leaderboardId))
		{
			return;
		}

		string key = ScoreKeyPrefix + leaderboardId;
		bool hasScore = PlayerPrefs.HasKey(key);
		int best = PlayerPrefs.GetInt(key, -1);

		if (!hasScore || best < 0 || IsBetter(score, best))
		{
			PlayerPrefs.SetInt(key, score);
			PlayerPrefs.Save();
			Debug.Log("Leaderboard " + leaderboardId + ": new best " + score);
		}
	}

	/// <summary>
	/// Reads the best score of the current daily challenge's leaderboard into GetHighScore.
	/// </summary>
	public void LoadScoresFromLeaderboard()
	{
		DailyKothChallenge challenge = GetCurrentChallenge();
		if (challenge == null || string.IsNullOrEmpty(challenge.leaderboardIdAndroid))
		{
			_highScore = -1;
			return;
		}
		_highScore = PlayerPrefs.GetInt(ScoreKeyPrefix + challenge.leaderboardIdAndroid, -1);
	}

	public int GetHighScore()
	{
		return _highScore;
	}

	/// <summary>
	/// The high score as the challenge shows scores: hundredths of a second as seconds, centimetres
	/// as metres, anything else as the plain number; "-" while none is known.
	/// </summary>
	public string GetHighScoreToString()
	{
		if (_highScore < 0)
		{
			return "-";
		}

		DailyKothChallenge challenge = GetCurrentChallenge();
		if (challenge != null && challenge.scoreIsTime)
		{
			return (_highScore / 100f).ToString("n2") + " s";
		}
		if (challenge != null && challenge.scoreIsLength)
		{
			return (_highScore / 100f).ToString("n2") + " m";
		}
		return _highScore.ToString();
	}

	/// <summary>
	/// Lists this device's best score for the current challenge in the log, as no leaderboard screen
	/// of a platform service is available.
	/// </summary>
	public void ShowLeaderboard()
	{
		LoadScoresFromLeaderboard();
		DailyKothChallenge challenge = GetCurrentChallenge();
		string name = challenge != null ? challenge.leaderboardIdAndroid : "-";
		Debug.Log("Leaderboard " + name + ": " + GetHighScoreToString());
	}

	private bool IsBetter(int score, int best)
	{
		DailyKothChallenge challenge = GetCurrentChallenge();
		if (challenge != null && challenge.isBetterThan != null)
		{
			return challenge.isBetterThan(score, best);
		}
		return score > best;
	}

	private DailyKothChallenge GetCurrentChallenge()
	{
		return SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge();
	}
}
