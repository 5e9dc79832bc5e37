/*
 * Connects to Google Play Games through Unity's Social API and reports achievement progress
 * against a fixed table of achievement keys, each tagged with a type and a required amount.
 * Initialize must succeed before the two reporting methods do anything, since both return early
 * until the authentication callback sets _initialized. SetAchievementValue sends a percentage to
 * every entry of a type, while CompleteAchievementType reports completion only for the entry whose
 * required amount matches the given value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manager for the google play games achievement system
/// </summary>
public class SportsAchievementManager
{
    /// <summary>
    /// Simple collection of achievements and data
    /// </summary>
    private class Achievement
    {
        internal string achievementKey;
        internal AchievementType type;
        /// <summary>
        /// Count needed to earn the achievement; it divides progress in SetAchievementValue and
        /// must match exactly in CompleteAchievementType.
        /// </summary>
        internal int requiredAmount;

        internal Achievement(string achievementKey, AchievementType type, int requiredAmount)
        {
            this.achievementKey = achievementKey;
            this.type = type;
            this.requiredAmount = requiredAmount;
        }
    }

    /// <summary>
    /// Types of achievements, used to simplify completion calls
    /// </summary>
    public enum AchievementType
    {
        WinSoccerGames,
        PlayMultiplayerMatches,
        ShareClips,
        UnlockCharacters,
        CompleteMissions,
        UseUpgradePoints,
        LeagueReached,        
    }

    /// <summary>
    /// Mark if the connection is made to google play games
    /// </summary>
    private bool _initialized = false;

    /// <summary>
    /// List of achievements that can be set per type and required amount. These match what has been setup in Google console.
    /// </summary>
    private Achievement[] _achievements = new Achievement[]
    {
        new Achievement("YOUR_ACHIEVEMENT_ID_01", AchievementType.WinSoccerGames, 10),
        new Achievement("YOUR_ACHIEVEMENT_ID_02",AchievementType.WinSoccerGames, 200),
        new Achievement("YOUR_ACHIEVEMENT_ID_03",AchievementType.PlayMultiplayerMatches, 10),
        new Achievement("YOUR_ACHIEVEMENT_ID_04",AchievementType.ShareClips, 1),
        new Achievement("YOUR_ACHIEVEMENT_ID_05", AchievementType.UnlockCharacters, 4),
        new Achievement("YOUR_ACHIEVEMENT_ID_06",AchievementType.CompleteMissions, 5),
        new Achievement("YOUR_ACHIEVEMENT_ID_07",AchievementType.CompleteMissions, 25),
        new Achievement("YOUR_ACHIEVEMENT_ID_08",AchievementType.UseUpgradePoints, 20),
        new Achievement("YOUR_ACHIEVEMENT_ID_09",AchievementType.UseUpgradePoints, 200),
        new Achievement("YOUR_ACHIEVEMENT_ID_10",AchievementType.LeagueReached, 4),
        new Achievement("YOUR_ACHIEVEMENT_ID_11",AchievementType.LeagueReached,5),
        new Achievement("YOUR_ACHIEVEMENT_ID_12",AchievementType.LeagueReached,6)
    };

    public SportsAchievementManager()
    {
    }

    // Call this to setup the comminucation with google and get the login
    public void Initialize()
    {
        Debug.Log("Init Achievement manager");               
        if (_initialized) return;

        // The flag stays true until the authentication callback runs, whether the login succeeds
        // or fails.
        SingletonBase<GameManager>.Instance.loadingSocial = true;
        // _initialized is set only inside this callback, so a second call made before the first
        // callback returns starts another authentication.
        UnityEngine.Social.localUser.Authenticate((bool success) => {
            SingletonBase<GameManager>.Instance.loadingSocial = false;
            if (success)
            {
                Debug.Log("Social auth succesful");
                _initialized = true;
                // Activation runs only after a successful login.
                GooglePlayGames.PlayGamesPlatform.Activate();
            }
            else
            {
                Debug.Log("Social auth failed");
            }
        });
    }

    // Set how close we are to an achievement.
    public void SetAchievementValue(AchievementType type, int progress)
    {
        if (!_initialized) return;
        
        Debug.Log("Finding Achievement: " + type.ToString());      
        // Every entry of the type is updated, so one call can move several tiers at once.
        for (int a = 0; a < _achievements.Length; a++)
        {
            if (_achievements[a].type == type)  
            {                              
                // Progress becomes a truncated percentage of the required amount: for
                // WinSoccerGames with progress 5, the 10-win entry gets 50 and the 200-win entry
                // gets 2 (2.5 truncated). The value is not capped, so 300 wins against 200 gives
                // 150, and the callback result is ignored.
                UnityEngine.Social.ReportProgress(_achievements[a].achievementKey, (int)((double)progress / (double)_achievements[a].requiredAmount * 100d), (bool success) =>
                {
                });
            }
        }
    }

    // Call this to mark an achievement as completed
    public void CompleteAchievementType(AchievementType type, int value)
    {
        if (!_initialized) return;
        
        // Find the achievement in the list of allowed acheivement we can report on
        for (int a = 0; a < _achievements.Length; a++)
        {
            // Both type and exact amount must match; CompleteMissions with value 25 reports only
            // the 25-mission entry, and a value such as 10 reports nothing.
            if (_achievements[a].type == type && _achievements[a].requiredAmount == value)
            {
                // 100 percent marks the achievement complete; the callback result is ignored and
                // the log below runs regardless.
                UnityEngine.Social.ReportProgress(_achievements[a].achievementKey, 100.0f, (bool success) =>
                {
                });
                Debug.Log("Report achievement " + type + " progress: done");
            }

        }
    }    
}
