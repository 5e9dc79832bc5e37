/*
 * Button handler that sets up and starts a tournament match. It writes a random field, car 5 for
 * both sides, normal ball scale and a human-versus-computer line-up into the GameManager match
 * settings, and adjusts three PlayerPrefs options. It then raises and saves the play streak, logs
 * an analytics start event, saves the tournament and loads the Game scene, saving before the load
 * so the bracket state is stored first.
 */
using UnityEngine;
using UnityEngine.UI;
using DDExtensionMethods;

public class LaunchTournamentMatchButton : MonoBehaviour
{
    [SerializeField]
    private TournamentController _tournamentController;

	// Use this for initialization
	void Start ()
    {
        GetComponent<Button>().onClick.AddListener(() => { LaunchTournamentMatchOnClick(); });
	}

    /// <summary>
    /// This method is for launching Tournament match, called from UI.
    /// Reference "StartRoundButton.cs" for detail.
    /// </summary>
    private void LaunchTournamentMatchOnClick()
    {
        // Super Soccer selects random level for tournaments
        LevelID[] possibleLevels = {
            LevelID.soccerfield,
            LevelID.gap,
            LevelID.playfield,
            LevelID.pinball,
            LevelID.bumperfields,
            LevelID.goggles,
            LevelID.tunnel,
            LevelID.infinity,
            LevelID.platform
        };

        SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.Tournament;

        // Game configuration
        GameManager.MatchSettings matchSettings = SingletonBase<GameManager>.Instance.matchSettings;

        matchSettings.gameMode = Utils.GameMode.Tournament;
        // Random.Range with int bounds excludes the upper bound, so each of the nine fields can be
        // picked, indices 0 to 8.
        matchSettings.level = (int)possibleLevels[Random.Range(0, possibleLevels.Length)];
        matchSettings.p1Car   = 5;                      // Nitro Car
        matchSettings.p2Car   = 5;                      // Nitro Car

        matchSettings.ballScale = 1f;
        matchSettings.p1AIOn = false;
        matchSettings.p2AIOn = true;

        // Turn off the random enabled
        if (PlayerPrefs.GetInt("RandomObjectsEnabled") > 0)
        {
            // These options use 1 for on and -1 for off; an unset key reads 0 and is left
            // untouched by these checks.
            PlayerPrefs.SetInt("RandomObjectsEnabled", MiscBoolean.False);
        }

        // Turn the continueous matches on
        if (PlayerPrefs.GetInt("ContinousMatchesEnabled") < 0)
        {
            PlayerPrefs.SetInt("ContinousMatchesEnabled", MiscBoolean.True);
        }

        // Turn the special balls enabled off
        if (PlayerPrefs.GetInt("SpecialBallsEnabled") > 0)
        {
            PlayerPrefs.SetInt("SpecialBallsEnabled", MiscBoolean.False);
        }

        int streak = SingletonBase<GameManager>.Instance.PlayerData.superSoccerStreak;
        streak++;
        // The streak counts up by one per launch and stays at 10 once reached.
        streak = Mathf.Clamp(streak, 0, 10);
        SingletonBase<GameManager>.Instance.PlayerData.superSoccerStreak = streak;
        SingletonBase<GameManager>.Instance.SaveGame();

        if (!SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
        {
            SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartSuperSoccer2P, new System.Collections.Generic.Dictionary<string, string>()
            {
                {"level", "Random" }
            });
        }
        else
        {
            SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartSuperSoccer1P, new System.Collections.Generic.Dictionary<string, string>()
            {
                {"level", "Random" }
            });
        }
        // save these
        _tournamentController.SaveTournament();

        // load the game
        SingletonBase<SceneController>.Instance.LoadScene("Game");
    }
}
