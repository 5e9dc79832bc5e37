/*
 * Drives the tournament menu. On Start it makes sure an opponent exists, draws the streak UI for
 * the stored round, then settles any pending match result: it awards rank and prize points, shows
 * the result dialogs, advances or resets the round, picks a fresh opponent and saves. Counters are
 * held while the points dialog is open; when it closes, EventHappened resumes them, rebuilds the
 * opponent preview and animates the streak UI to the new round. A TryToStartRound event spends
 * tournament energy and loads the game scene, after first recording a loss as the pending result.
 */
using DatabaseVariables;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DDExtensionMethods;

public class LeagueManager : MonoBehaviour, IDDEventObserver
{
    /// <summary>
    /// Shows progress through the rounds; built in Start with the round before the result is
    /// applied, then animated to the settled round by DelayedUIUpdate.
    /// </summary>
    [SerializeField]
    private WinStreakUIManager streakUiManager;
    /// <summary>
    /// Preview of the player's saved outfit, rebuilt in Start and again when skin customization
    /// closes.
    /// </summary>
    [SerializeField]
    private SkinPreview p1PreviewWindow;
    /// <summary>
    /// Preview of the current opponent's skin, rebuilt whenever a settled result picks a new
    /// opponent.
    /// </summary>
    [SerializeField]
    private SkinPreview p2PreviewWindow;

    /// <summary>
    /// Set only when the final round is won, read once by DelayedUIUpdate and cleared there, so the
    /// win state is passed to the streak UI a single time.
    /// </summary>
    private bool tournamentWon;
    /// <summary>
    /// Gate for starting a round: true while enabled, cleared once energy is spent so repeated
    /// TryToStartRound events cannot load the game twice.
    /// </summary>
    private bool listenToPlayButton;

    void Start()
    {
        // Check to see if current opponent is set, if not set a random opponent
        string s = GameManager.Instance.GetString(VariableString.OpponentName);
        if (s == null || s == string.Empty)
        {
            // Choose a random opponent against which to practice against
            GameManager.Instance.SetString(VariableString.OpponentName, DDDatabase.Instance.AILeaderboardData.GetRandomAIOpponentName());
            GameManager.Instance.SetString(VariableString.OpponentSkin, SkinManager.Instance.GetRandomSkin(CarID.formula));
            // Announces the new opponent; the same event is raised again after a settled result
            // changes the opponent.
            DDEventManager<DDSportsEventManager>.AddGenericEvent("OpponentNameChanged", null);
        }

        tournamentWon = false;

        // Uses the round as stored before HandleLastMatchResult changes it, so the later update
        // can animate from the old round to the new one.
        InitializeUI(GameManager.Instance.PlayerData.tournamentRound, DDDatabase.Instance.TournamentData.MaxRounds);

        // Forces the layout to settle now so sizes are correct this frame rather than after the
        // next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());

        // Must run after the UI is built; with no pending result it only resumes counters,
        // otherwise the points dialog opens and the rest of the update waits for PointPopupClosed.
        HandleLastMatchResult();

        SportsCustomOutfit outfitPlayer = SkinManager.Instance.GetCustomOufit(CarID.formula, true);

        // The player's outfit supplies separate helmet, car and effects skins; the x offset
        // differs from the opponent's so the two preview slots sit apart in the scene.
        p1PreviewWindow.CreateIcon(CarID.formula, true,
            outfitPlayer.SkinsetGroupToSkinsetID[SkinGroups.Helmet],
            outfitPlayer.SkinsetGroupToSkinsetID[SkinGroups.Car],
            outfitPlayer.SkinsetGroupToSkinsetID[SkinGroups.Effects], -200000);
        // The opponent has a single skin id, passed for all three outfit parts.
        p2PreviewWindow.CreateIcon(CarID.formula, false,
            GameManager.Instance.GetString(VariableString.OpponentSkin),
            GameManager.Instance.GetString(VariableString.OpponentSkin),
            GameManager.Instance.GetString(VariableString.OpponentSkin), -100000);
    }

    private void OnEnable()
    {
        // Registration is paired with removal in OnDisable, so tournament events are handled only
        // while this screen is enabled; enabling also reopens the play gate.
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.PointPopupClosed);
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.TryToStartRound);
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.SkinCustomizationClosed);

        listenToPlayButton = true;
    }

    private void OnDisable()
    {
        DDSportsEventManager.RemoveObserver(this, DDSportsTournamentEvents.PointPopupClosed);
        DDSportsEventManager.RemoveObserver(this, DDSportsTournamentEvents.TryToStartRound);
        DDSportsEventManager.RemoveObserver(this, DDSportsTournamentEvents.SkinCustomizationClosed);

        listenToPlayButton = false;
    }

    private void InitializeUI(int currentMatchNumber, int maxMatches)
    {
        streakUiManager.Initialize(currentMatchNumber, maxMatches);
    }

    /// <summary>
    /// Returns to round 1 and clears the pending result; used after both a tournament win and a
    /// loss.
    /// </summary>
    private void ResetStreak()
    {
        GameManager.Instance.PlayerData.pendingTournamentMatchResult = (int) TournamentMatchResult.None;    // Reset
        GameManager.Instance.PlayerData.tournamentRound = 1;
    }

    /// <summary>
    /// Settles the stored pending result, then clears it and saves, so coming back to this screen
    /// does not award the same match twice. Returns false when nothing was pending and true
    /// otherwise.
    /// </summary>
    private bool HandleLastMatchResult()
    {
        // Snapshots prize points and round before this result changes them.
        GameManager.Instance.SetInt("oldPrizeAmount", TournamentPrizeManager.Instance.GetPrizePoints());
        GameManager.Instance.SetInt("oldTournamentRound", GameManager.Instance.PlayerData.tournamentRound);

        // Counters stay held until the points dialog closes and EventHappened resumes them; the
        // None case resumes them immediately.
        DDSportsEventManager.AddSportsEvent(DDSportsEvents.HoldCounters);

        Serializer.PlayerDataObject playerDataObj = GameManager.Instance.PlayerData;
        // The result is stored as an int and cast back. StartRound sets it to P2Won before every
        // match, so a match whose result is not changed afterwards is settled here as a loss.
        TournamentMatchResult result = (TournamentMatchResult) GameManager.Instance.PlayerData.pendingTournamentMatchResult;
        int currentRound = GameManager.Instance.PlayerData.tournamentRound;
        int maxRounds = DDDatabase.Instance.TournamentData.MaxRounds;
        Dictionary<string, int> breakdown = null;

        switch (result)
        {
            case TournamentMatchResult.None:
                {
                    DDSportsEventManager.AddSportsEvent(DDSportsEvents.ResumeCounters);
                    return false;
                }
            case TournamentMatchResult.P1Won:
                {
                    // Update wins
                    TournamentRankManager.Instance.UpdateWins(1);

                    // A win when the round has reached MaxRounds ends the tournament; any earlier
                    // win moves on to the next round.
                    TournamentPointsGainedDialog pointDialog = null;

                    // Check to see if tournament is won
                    if (currentRound >= maxRounds)
                    {
                        DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RoundWon, currentRound);   // Send analytics event

                        // Player won tournament
                        // Update Tournament trophies and rank points
                        TournamentRankManager.Instance.UpdateTrophies(1);
                        // The final win gives a flat 200 rank points and 1000 prize points,
                        // whatever the round.
                        TournamentRankManager.Instance.UpdateRankPoints(200);
                        TournamentPrizeManager.Instance.UpdatePoints(1000);

                        TournamentWonDialog twonDialog = DialogManager.Instance.GetDialog<TournamentWonDialog>();
                        twonDialog.Show(LocalizationManager.Instance.GetString("tournament_won_1"), LocalizationManager.Instance.GetString("tournament_won_2"));

                        // Show point count
                        pointDialog = DialogManager.Instance.GetDialog<TournamentPointsGainedDialog>();

                        breakdown = new Dictionary<string, int>();

                        // The four breakdown lines sum to exactly the 1000 awarded: the tournament
                        // bonus is what remains after the three per-round lines, which is 1000 -
                        // 10 - currentRound * 100. With currentRound 5: base 10, round 50, victory
                        // 450, leaving 490, total 1000.
                        int totalPrize = 1000;

                        // Base Win amount
                        totalPrize -= 10;

                        // Round Increment
                        totalPrize -= currentRound * 10;

                        // Final win amount
                        totalPrize -= ((currentRound * 100) - (currentRound * 10));

                        breakdown.Add(LocalizationManager.Instance.GetString("base_points"), 10);
                        breakdown.Add(LocalizationManager.Instance.GetString("round_bonus"), currentRound * 10);
                        breakdown.Add(LocalizationManager.Instance.GetString("victory_bonus"), (currentRound * 100) - (currentRound * 10));

                        // Bonus reward for clearing the tournament
                        breakdown.Add(LocalizationManager.Instance.GetString("tournament_cleared"), totalPrize);

                        // The last argument is the rank points shown, matching the 200 awarded
                        // above.
                        pointDialog.Show(LocalizationManager.Instance.GetString("star_points_gained"), breakdown, 200);

                        DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.TournamentWon, TournamentRankManager.Instance.GetLifetimeTrophies());  // Send analytics event

                        playerDataObj.pendingTournamentMatchResult = (int) TournamentMatchResult.None;
                        // ResetStreak then sets round 1, so this flag is how DelayedUIUpdate still
                        // learns that the tournament was won.
                        tournamentWon = true;

                        ResetStreak();
                    }
                    else
                    {
                        DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RoundWon, currentRound);   // Send analytics event

                        // A non-final win gives currentRound * 20 rank points and 10 +
                        // currentRound * 100 prize points, and the breakdown lines sum to the same
                        // amount. Round 3: 60 rank points and 310 prize points, shown as 10 + 30 +
                        // 270.
                        TournamentRankManager.Instance.UpdateRankPoints(currentRound * 10 * 2);
                        TournamentPrizeManager.Instance.UpdatePoints(10 + (currentRound * 100));
                        
                        pointDialog = DialogManager.Instance.GetDialog<TournamentPointsGainedDialog>();

                        breakdown = new Dictionary<string, int>();
                        breakdown.Add(LocalizationManager.Instance.GetString("base_points"), 10);
                        breakdown.Add(LocalizationManager.Instance.GetString("round_bonus"), currentRound * 10);
                        breakdown.Add(LocalizationManager.Instance.GetString("victory_bonus"), (currentRound * 100) - (currentRound * 10));

                        pointDialog.Show(LocalizationManager.Instance.GetString("star_points_gained"), breakdown, currentRound * 10 * 2);

                        DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RoundStarted, currentRound + 1);   // Send analytics event

                        currentRound++;

                        playerDataObj.pendingTournamentMatchResult = (int) TournamentMatchResult.None;
                        // The stored round is what the streak UI animates to once the points popup
                        // closes.
                        playerDataObj.tournamentRound++;
                    }

                    // Choose a new opponent for the next match
                    GameManager.Instance.SetString(VariableString.OpponentName, DDDatabase.Instance.AILeaderboardData.GetRandomAIOpponentName());
                    GameManager.Instance.SetString(VariableString.OpponentSkin, SkinManager.Instance.GetRandomSkin(CarID.formula));

                    break;
                }
            case TournamentMatchResult.P2Won:
                {
                    // Reset streak
                    DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RoundLost, currentRound);   // Send analytics event
                    
                    // A loss gives no rank points.
                    TournamentRankManager.Instance.UpdateRankPoints(0);

                    // A loss still gives 10 + currentRound * 10 prize points, 40 in round 3,
                    // listed as base and round lines only, with 0 rank points shown.
                    TournamentPrizeManager.Instance.UpdatePoints(10 + (currentRound * 10));
                    
                    TournamentPointsGainedDialog pointDialog = DialogManager.Instance.GetDialog<TournamentPointsGainedDialog>();
                    breakdown = new Dictionary<string, int>();
                    breakdown.Add(LocalizationManager.Instance.GetString("base_points"), 10);
                    breakdown.Add(LocalizationManager.Instance.GetString("round_bonus"), (currentRound * 10));

                    pointDialog.Show(LocalizationManager.Instance.GetString("star_points_gained"), breakdown, 0);

                    // A loss restarts the tournament from round 1.
                    ResetStreak();

                    // Choose a new opponent for the next match
                    GameManager.Instance.SetString(VariableString.OpponentName, DDDatabase.Instance.AILeaderboardData.GetRandomAIOpponentName());
                    GameManager.Instance.SetString(VariableString.OpponentSkin, SkinManager.Instance.GetRandomSkin(CarID.formula));
                    break;
                }
        }

        // Reached only when a result was settled; the None case has already returned.
        GameManager.Instance.SaveGame();

        return true;
    }

    /// <summary>
    /// Waits delay seconds (skipped when zero or less), then starts the streak UI's coroutine with
    /// the settled round and the win flag, rebuilds the layout and clears the flag.
    /// </summary>
    private IEnumerator DelayedUIUpdate(float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        StartCoroutine(streakUiManager.UpdateUI(GameManager.Instance.PlayerData.tournamentRound, DDDatabase.Instance.TournamentData.MaxRounds, tournamentWon));

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());

        tournamentWon = false;
    }

    /// <summary>
    /// Handles the three events registered in OnEnable by comparing event names with the enum names
    /// as strings.
    /// </summary>
    public void EventHappened(DDEvent se)
    {
        if (se.EventName == DDSportsTournamentEvents.PointPopupClosed.ToString())
        {
            // Resumes the counters held in HandleLastMatchResult and announces the leaderboard and
            // opponent changes made while settling.
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.ResumeCounters);
            DDEventManager<DDSportsEventManager>.AddGenericEvent(DDLeaderboardEvents.LeaderboardUpdated, null);
            DDEventManager<DDSportsEventManager>.AddGenericEvent("OpponentNameChanged", null);

            // Settling a result picked a new opponent skin, so the preview is rebuilt.
            p2PreviewWindow.CreateIcon(CarID.formula, false, GameManager.Instance.GetString(VariableString.OpponentSkin),
                GameManager.Instance.GetString(VariableString.OpponentSkin),
                GameManager.Instance.GetString(VariableString.OpponentSkin), -100000);

            // Half a second later the streak UI animates to the new round.
            StartCoroutine(DelayedUIUpdate(0.5f));
        }
        else if (se.EventName == DDSportsTournamentEvents.TryToStartRound.ToString())
        {
            OnClickPlay();
        }
        else if (se.EventName == DDSportsTournamentEvents.SkinCustomizationClosed.ToString())
        {
            SportsCustomOutfit outfitPlayer = SkinManager.Instance.GetCustomOufit(CarID.formula, true);
            p1PreviewWindow.CreateIcon(CarID.formula, true,
                outfitPlayer.SkinsetGroupToSkinsetID[SkinGroups.Helmet],
                outfitPlayer.SkinsetGroupToSkinsetID[SkinGroups.Car],
                outfitPlayer.SkinsetGroupToSkinsetID[SkinGroups.Effects], -200000);
        }
    }

    public string ObserverId()
    {
        return "LeagueManager";
    }

    /// <summary>
    /// Ignored once a round has started or while disabled; otherwise tries to spend tournament
    /// energy and, if that fails, opens the energy purchase dialog.
    /// </summary>
    private void OnClickPlay()
    {
        if (!listenToPlayButton)
        {
            return;
        }

        if (ResourceManager.Instance.TryToUseTournamentEnergy())
        {
            // Closed before loading so another play request in the meantime is ignored.
            listenToPlayButton = false;
            StartRound();
        }
        else
        {
            EnergyIAPDialog dialog = DialogManager.Instance.GetDialog<EnergyIAPDialog>();
            dialog.Show("Tournament Menu");
        }
    }

    /// <summary>
    /// Fills the shared match settings for a one-player tournament match against the AI opponent,
    /// then loads the game scene.
    /// </summary>
    private void StartRound()
    {
        int currentRound = GameManager.Instance.PlayerData.tournamentRound;

        LevelID[] difficultLevels = new LevelID[]
        {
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

        GameManager.Instance.selectedGameMode = Utils.GameMode.Tournament;
        GameManager.MatchSettings gameSettings = GameManager.Instance.matchSettings;

        gameSettings.gameMode = Utils.GameMode.Tournament;
        gameSettings.level = (int)difficultLevels[Random.Range(0, difficultLevels.Length - 1)];
        gameSettings.p1Car = 5;
        gameSettings.p2Car = 5;
        // The opponent's single skin id is used for body, tyres and helmet.
        gameSettings.aiSkinBody = GameManager.Instance.GetString(VariableString.OpponentSkin);
        gameSettings.aiSkinTyre = GameManager.Instance.GetString(VariableString.OpponentSkin);
        gameSettings.aiSkinHelmet = GameManager.Instance.GetString(VariableString.OpponentSkin);
        gameSettings.ballScale = 1;
        // Player one is human and player two is the AI.
        gameSettings.p1AIOn = false;
        gameSettings.p2AIOn = true;

        // The level is set by round: 1 soccerfield, 2 gap, 3 pinball, 4 bumperfields, 5 tunnel;
        // any other round gets soccerfield.
        switch (currentRound)
        {
            case 1:
                gameSettings.level = (int)LevelID.soccerfield;
                break;
            case 2:
                gameSettings.level = (int)LevelID.gap;
                break;
            case 3:
                gameSettings.level = (int)LevelID.pinball;
                break;
            case 4:
                gameSettings.level = (int)LevelID.bumperfields;
                break;
            case 5:
                gameSettings.level = (int)LevelID.tunnel;
                break;
            default:
                gameSettings.level = (int)LevelID.soccerfield;
                break;
        }

        // Disable anything that might influence the game: Random objects, special balls etc.
        if (PlayerPrefs.GetInt("RandomObjectsEnabled") > 0)
        {
            // These settings use positive for on and negative for off: random objects and special
            // balls are switched off and continuous matches on. A key never set reads as 0 and is
            // left as it is.
            PlayerPrefs.SetInt("RandomObjectsEnabled", MiscBoolean.False);
        }
        if (PlayerPrefs.GetInt("ContinousMatchesEnabled") < 0)
        {
            PlayerPrefs.SetInt("ContinousMatchesEnabled", MiscBoolean.True);
        }
        if (PlayerPrefs.GetInt("SpecialBallsEnabled") > 0)
        {
            PlayerPrefs.SetInt("SpecialBallsEnabled", MiscBoolean.False);
        }

        // Logs the chosen level with the tournament start event.
        AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartSuperSoccerTournament1P, new Dictionary<string, string>
                {
                    { "level", gameSettings.level.ToString()}
                });

        // Recorded as a loss before the scene loads, so on the next visit HandleLastMatchResult
        // settles a loss unless the value has been changed to a win by then.
        GameManager.Instance.PlayerData.pendingTournamentMatchResult = (int)TournamentMatchResult.P2Won;
        SceneController.Instance.LoadScene("Game");
    }
}
