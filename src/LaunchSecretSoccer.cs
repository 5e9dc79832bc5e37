/*
 * Spends coins when a secret soccer button is pressed, then starts a match against the computer or
 * a second local player. The click handler checks and deducts the cost and saves. It then writes
 * fixed match settings into the shared GameManager, adjusts three PlayerPrefs flags, raises a
 * capped streak counter, logs an analytics event and loads the game scene. Nothing happens when
 * the player cannot afford the cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DDExtensionMethods;

/// <summary>
/// A simple class to act as the listener when you press the Secret Soccer button for a mode.
/// </summary>
public class LaunchSecretSoccer : MonoBehaviour
{
    /// <summary>
    /// An enum to organize the different types of Secret Soccer modes.
    /// </summary>
    private enum SecretSoccerMode
    {
        OnePlayer,
        TwoPlayer
    }

    /// <summary>
    /// The current Secret Soccer mode.
    /// </summary>
    [SerializeField] private SecretSoccerMode _secretSoccerMode;

    /// <summary>
    /// The cost of the Secret Soccer mode.
    /// </summary>
    [SerializeField] private int cost;

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Start()
    {
        // The listener is added in Start, so this component must sit on an object that also has a
        // Button.
        GetComponent<Button>().onClick.AddListener(() => OnSecretSoccerButtonOnClick());
    }

    /// <summary>
    /// Invoked when a Secret Soccer button is clicked.
    /// </summary>
    private void OnSecretSoccerButtonOnClick()
    {
        Serializer.PlayerDataObject playerData = SingletonBase<GameManager>.Instance.PlayerData;
        // Coins equal to the cost are enough and leave a balance of 0. With fewer coins the click
        // is ignored and gives no feedback.
        if (playerData.coins >= cost)
        {
            playerData.coins -= cost;
            // Saving right after the deduction stores the spent coins before any of the match
            // setup runs.
            SingletonBase<GameManager>.Instance.SaveGame();
            LevelID[] levelIds = {
                LevelID.soccerfield, LevelID.gap, LevelID.playfield, LevelID.pinball,
                LevelID.bumperfields, LevelID.goggles, LevelID.tunnel,
                LevelID.infinity, LevelID.platform
            };

            SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.SecretSoccer;
            GameManager.MatchSettings matchSettings = SingletonBase<GameManager>.Instance.matchSettings;
            matchSettings.gameMode = Utils.GameMode.SecretSoccer;
            matchSettings.p1Car = 5;
            matchSettings.p2Car = 5;
            matchSettings.ballScale = 1f;
            // The mode sets the stored AI difficulty, which player is AI and the level. OnePlayer
            // puts the computer on player 2, and TwoPlayer leaves both players human.
            switch (_secretSoccerMode)
            {
                case SecretSoccerMode.OnePlayer:
                    SingletonBase<GameManager>.Instance.PlayerData.AIDifficultyTournament = 2000;
                    matchSettings.p1AIOn = false;
                    matchSettings.p2AIOn = true;
                    matchSettings.level = 51;
                    break;
                case SecretSoccerMode.TwoPlayer:
                    SingletonBase<GameManager>.Instance.PlayerData.AIDifficultyTournament = 800;
                    matchSettings.p1AIOn = false;
                    matchSettings.p2AIOn = false;
                    matchSettings.level = -2;
                    break;
            }

            // These flags keep on or off in their sign: positive is on and negative is off. Random
            // objects and special balls are forced off and continuous matches on. A stored 0,
            // which is also what a missing key reads as, passes neither test and is left as it is.
            if (PlayerPrefs.GetInt("RandomObjectsEnabled") > 0)
              PlayerPrefs.SetInt("RandomObjectsEnabled", MiscBoolean.False);

            if (PlayerPrefs.GetInt("ContinousMatchesEnabled") < 0)
              PlayerPrefs.SetInt("ContinousMatchesEnabled", MiscBoolean.True);

            if (PlayerPrefs.GetInt("SpecialBallsEnabled") > 0)
              PlayerPrefs.SetInt("SpecialBallsEnabled", MiscBoolean.False);

            int superSoccerCounter = SingletonBase<GameManager>.Instance.PlayerData.superSoccerStreak;
                superSoccerCounter++;
                // Each paid start adds one to the streak, kept within 0..10, so a streak of 10
                // stays at 10.
                superSoccerCounter = Mathf.Clamp(superSoccerCounter, 0, 10);    
                SingletonBase<GameManager>.Instance.PlayerData.superSoccerStreak = superSoccerCounter;

                // A second save stores the updated streak.
                SingletonBase<GameManager>.Instance.SaveGame();

            // The event follows p2AIOn, so OnePlayer logs StartSuperSoccer1P and TwoPlayer logs
            // StartSuperSoccer2P. The level parameter is always "Random".
            if (!SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
            {
              SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartSuperSoccer2P, new Dictionary<string, string>
              {
                {
                  "level",
                  "Random"
                }
              });
            }
            else
            {
              SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartSuperSoccer1P, new Dictionary<string, string>
              {
                {
                  "level",
                  "Random"
                }
              });
            }

            SingletonBase<SceneController>.Instance.LoadScene("Game");
        }
    }
}
