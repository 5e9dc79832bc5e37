/*
 * Data holder for one daily challenge: its levels, leaderboard ids, three star thresholds and the
 * text key. Scoring delegates for star counts and comparison are assigned by whoever builds it.
 */
using UnityEngine;

public class DailyKothChallenge
{
    #region Fields

    public int id;

    public int[] level;
    public string leaderboardIdAndroid;
    public string leaderboardIdiOS;
    public int star1;
    public int star2;
    public int star3;

    public string descriptionKey;
    public string[] descriptionReplaceStrings;

    public bool scoreIsTime;
    public bool scoreIsLength;

    /// <summary>
    /// Both delegates stay null unless they are assigned.
    /// </summary>
    public System.Func<int, int> getStars;

    public System.Func<int, int, bool> isBetterThan;
    #endregion

    #region Methods
    public DailyKothChallenge(int id)
    {
        this.id = id;
    }

    /// <summary>
    /// Returns the description key, not the numeric id.
    /// </summary>
    public string IdKey()
    {
        return descriptionKey;
    }
    #endregion
}
