/*
 * Drives the soccer match overlay. It listens to the scene's static score and game-state events,
 * lights filled stars over gray placeholder stars, flashes localized score or win text and fades a
 * spinner behind the newest star. Awake picks text keys per game mode and saves the star rows'
 * anchors, Start caches the managers and scene script, and SetCorrectStarAmount trims the rows to
 * the match length. On GameEnded the mode picks the path: regular, secret, tournament and mission
 * matches get analytics plus the delayed reward coroutine, while KOTH gets a delayed ending that
 * compares old and new challenge stars and builds the bobble head. Blue stars fill left to right
 * and red stars right to left, and the two directions swap on a pure network client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DDExtensionMethods;

public partial class FootballModeUI : MonoBehaviour
{
    public GameObject sliderPanel;

    /// <summary>
    /// Gray placeholder star for each goal slot of player 1. It is indexed in parallel with
    /// p1ScoreStars, so both arrays need the same length.
    /// </summary>
    public GameObject[] p1BlancStars;
    /// <summary>
    /// Filled star for each goal of player 1. All stars of one side share a parent, which
    /// HideOwnStars and the GameStarted reset reach through element 0.
    /// </summary>
    public GameObject[] p1ScoreStars;
    /// <summary>
    /// Gray placeholders for player 2, indexed in parallel with p2ScoreStars.
    /// </summary>
    public GameObject[] p2BlancStars;
    /// <summary>
    /// Filled stars for player 2. On host and offline play they fill from the end of the array.
    /// </summary>
    public GameObject[] p2ScoreStars;

    /// <summary>
    /// Short goal message. Each goal hides it again 2.25 s later.
    /// </summary>
    public GameObject scoreText;
    /// <summary>
    /// Match-winner message, switched on by PlayerScored when a goal wins the match.
    /// </summary>
    public GameObject winText;

    /// <summary>
    /// Spinner effects placed over the newest star and faded in Update. Both are switched off at
    /// RoundStarted.
    /// </summary>
    public GameObject redSpinner;
    public GameObject blueSpinner;

    /// <summary>
    /// Shown at GameEnded, hidden at RoundStarted and GameStarted.
    /// </summary>
    public GameObject fadeScreen;
    public GameObject coinMeter;

    /// <summary>
    /// Drives the MoveStars bool, which is set at GameEnded and cleared at GameStarted.
    /// </summary>
    Animator _myAnimator;

    LocalizationManager _lman;
    BaseScene           _sceneScript;
    GameManager         _gman;
    /// <summary>
    /// The state shared between ShowSpinnerAtPosition, which sets these two fields, and Update,
    /// which fades the spinner until alpha reaches zero.
    /// </summary>
    GameObject _activeSpinner;
    bool _fadeOutSpinner = false;
    /// <summary>
    /// These are localization keys, not display text. Awake chooses them per mode and each goal
    /// resolves them through LocalizationManager.
    /// </summary>
    private string blueWinsText;
    private string blueScoresText;
    private string redWinsText;
    private string redScoresText;
    /// <summary>
    /// Message colors for player 1 and player 2, assigned in Awake.
    /// </summary>
    private Color p1Color;
    private Color p2Color;

    /// <summary>
    /// Subscribes to the static scene events. It is paired with OnDisable because a static event
    /// would otherwise keep calling this instance after it is disabled or destroyed.
    /// </summary>
    private void OnEnable()
    {
        BaseScene.PlayerScored += PlayerScored;
        BaseScene.GameStateChanged += GameStateChanged;
    }

    private void OnDisable()
    {
        BaseScene.PlayerScored -= PlayerScored;
        BaseScene.GameStateChanged -= GameStateChanged;
    }

    /// <summary>
    /// Reads the game mode from the GameManager singleton before Start has cached _gman, so the
    /// singleton must already exist when this object wakes.
    /// </summary>
    private void Awake()
    {       
        // Mission mode reports the end of the match as challenge completed or failed instead of
        // naming a winning side.
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            blueWinsText = "challenge_completed";
            blueScoresText = "blue_scores";
            redWinsText = "challenge_failed";
            redScoresText = "red_scores";
        }
        else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth)
        {
            // KOTH sets only the finish key and leaves the other three empty.
            blueWinsText = "finished";
            blueScoresText = string.Empty;
            redWinsText = string.Empty;
            redScoresText = string.Empty;
        }
        else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
        {
            // Tournament reports victory or defeat but keeps the normal per-side score keys.
            blueWinsText = "victory";
            blueScoresText = "blue_scores";
            redWinsText = "defeat";
            redScoresText = "red_scores";
        }
        else
        {
            blueWinsText = "blue_wins";
            blueScoresText = "blue_scores";
            redWinsText = "red_wins";
            redScoresText = "red_scores";
        }
        // Player 1 messages use the first color and player 2 messages use the second.
        p1Color = new Color32(67, 167, 248, 255);
        p2Color = new Color32(255, 44, 51, 255);
        _myAnimator = GetComponent<Animator>();
        // Both messages start hidden and ResetScores clears the filled stars, so a fresh scene
        // shows only the gray rows.
        scoreText.SetActive(false);
        winText.SetActive(false);
        ResetScores();
        // Saves the gray rows' anchored positions so that GameStarted can restore them after the
        // MoveStars animation moved them at the previous GameEnded. GameObject.Find only finds
        // active objects, so P1GrayStars and P2GrayStars must be active when this runs.
        blueStarOrigAnchors = GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition;
        redStarOrigAnchors = GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition;
    }
    /// <summary>
    /// Fits the star rows to GameManager.matchLength. Player 1 keeps the first matchLength slots
    /// and player 2 keeps the last matchLength slots. Extra slots are hidden together with their
    /// gray stars, and filled stars in the kept slots are left as they are.
    /// </summary>
    public void SetCorrectStarAmount()
    {
        // _gman may still be null if this runs before Start, so it is fetched here on demand.
        if (_gman == null)
        {
            _gman = SingletonBase<GameManager>.Instance;
        }
        
            // Example: with 5 slots and matchLength 3, indices 3 and 4 are hidden and gray stars 0
            // to 2 are shown. When matchLength is at least the slot count, this block is skipped
            // and nothing is re-shown for player 1.
            if (p1ScoreStars.Length > SingletonBase<GameManager>.Instance.matchLength)
            {
                for (int i = 0; i < p1ScoreStars.Length; i++)
                {
                    if(i>SingletonBase<GameManager>.Instance.matchLength-1)
                    {
                        p1ScoreStars[i].SetActive(false);
                        p1BlancStars[i].SetActive(false);
                    }
                    else
                    {
                        p1BlancStars[i].SetActive(true);
                    }
                    
                }
            }
        
        // When foundFlawless is set in mission mode, every red slot is hidden except the last one,
        // whose gray star stays visible as a single slot.
        if (_gman.foundFlawless && SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            for (int i = 0; i < p2ScoreStars.Length - 1; i++)
            {
                p2ScoreStars[i].SetActive(false);
                p2BlancStars[i].SetActive(false);
            }
            p2ScoreStars[p2ScoreStars.Length - 1].SetActive(false);
            p2BlancStars[p2ScoreStars.Length - 1].SetActive(true);
        }
        else
        {

            // The count of leading red slots to hide comes from the player 1 array length, so both
            // rows must be equal. Example: with 5 slots and matchLength 3, red indices 0 and 1 are
            // hidden and 2 to 4 are shown, which matches the right-to-left fill in PlayerScored.
            for (int i = 0; i < p2ScoreStars.Length; i++)
            {
                if(i<p1ScoreStars.Length-SingletonBase<GameManager>.Instance.matchLength)
                {
                    p2ScoreStars[i].SetActive(false);
                    p2BlancStars[i].SetActive(false); 
                }
                else
                {
                    p2BlancStars[i].SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Caches the managers and the scene script. The scene object is found by
    /// Loader.SCENE_MANAGER_NAME and is cast to FootballScene at GameEnded, so this UI needs a
    /// scene whose manager is a FootballScene.
    /// </summary>
    private void Start()
    {
        _lman = SingletonBase<LocalizationManager>.Instance;
        _gman = SingletonBase<GameManager>.Instance;
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
    }

    /// <summary>
    /// Hides every drone menu item, resets the layout to index 0, sets the casino drone to leave
    /// toward the right and then brings it in with index 0.
    /// </summary>
    public void hideRewardDronesAndShowEndGameMenu()
    {
        DroneMenuHandler dh = FindObjectOfType<DroneMenuHandler>();
        dh.HideAllMenuItems();
        dh.SetLayoutIndex(0);
        DroneMenuItem d = dh.GetDroneObject(DroneMenuHandler.DroneType.Casino).GetComponent<DroneMenuItem>();
        d.hideDirection = DroneMenuItem.Direction.Right;
        dh.EnterMenuItem(DroneMenuHandler.DroneType.Casino, 0);
    }
    /// <summary>
    /// Brings in the same casino drone as above, but with index 1 and without resetting the layout.
    /// </summary>
    public void OnIAP()
    {
        DroneMenuHandler dh = FindObjectOfType<DroneMenuHandler>();
        dh.HideAllMenuItems();
        DroneMenuItem d = dh.GetDroneObject(DroneMenuHandler.DroneType.Casino).GetComponent<DroneMenuItem>();
        d.hideDirection = DroneMenuItem.Direction.Right;
        dh.EnterMenuItem(DroneMenuHandler.DroneType.Casino, 1);
    }
    /// <summary>
    /// Reacts to the scene's game-state event. Round and game starts clear the end-of-match
    /// visuals. GameEnded starts the mode-specific analytics and the reward or ending flow.
    /// </summary>
    private void GameStateChanged(GameStateEvent gameStateEvent)
    {
        switch (gameStateEvent)
        {
            // Each round start clears the end fade and any spinner left from the last goal.
            case GameStateEvent.RoundStarted:
                fadeScreen.SetActive(false);
                redSpinner.SetActive(false);
                blueSpinner.SetActive(false);
                break;
            case GameStateEvent.RoundEnded:
                break;
            // A new game destroys the previous bobble head, clears the filled stars, drops the
            // MoveStars animation, restores the saved row anchors and restarts the match timer.
            case GameStateEvent.GameStarted:
                if (_BobbleHead != null) Destroy(_BobbleHead);
                ResetScores();
                fadeScreen.SetActive(false);
                _myAnimator.SetBool("MoveStars", false);
                // The gray stars' parents are the rows that MoveStars animates, so their anchors
                // from Awake are written back here.
                p1BlancStars[0].transform.parent.GetComponent<RectTransform>().anchoredPosition = blueStarOrigAnchors;
                p2BlancStars[0].transform.parent.GetComponent<RectTransform>().anchoredPosition = redStarOrigAnchors;
                matchTim = 0f;
                break;
            case GameStateEvent.GameEnded:
                // GameEnded fades the screen and plays MoveStars, then branches by mode.
                fadeScreen.SetActive(true);
                _myAnimator.SetBool("MoveStars", true);
                if (Debug.isDebugBuild) Debug.Log(("END SCORE: P1: " +SingletonBase<GameManager>.Instance.footballScore1+" - P2: " + SingletonBase<GameManager>.Instance.footballScore2 + " Time: "+matchTim).ToColored("Green"));
                // Regular, secret and tournament matches share the delayed reward coroutine, and
                // their analytics differ only in the result string. player1Won is read from the
                // scene cast to FootballScene.
                if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Football || SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer || SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
                {
                    StartCoroutine(ShowChestDronesWithDelay(1f));
                    if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Football)
                    {
                        // Against the AI, the result also goes to the sports event manager. Local
                        // two-player results go only to analytics.
                        if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
                        {
                            if (((FootballScene)_sceneScript).player1Won)
                            {
                                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "SinglePlayer Won" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                                DDSportsEventManager.AddSportsEvent(DDSportsEvents.Game_Won_Against_AI);
                            }
                            else
                            {
                                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "SinglePlayer Lost" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                                DDSportsEventManager.AddSportsEvent(DDSportsEvents.Game_Lost_Against_AI);
                            }
                        }
                        else
                        {
                            if (((FootballScene)_sceneScript).player1Won)
                            {
                                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "P1 Won" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                            }
                            else
                            {
                                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "P2 Won" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                            }
                        }
                    }
                    else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer)
                    {
                        // Secret soccer follows the regular branch but uses result strings
                        // prefixed with SuperSoccer.
                        if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
                        {
                            if (((FootballScene)_sceneScript).player1Won)
                            {
                                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "SuperSoccer SinglePlayer Won" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                                DDSportsEventManager.AddSportsEvent(DDSportsEvents.Game_Won_Against_AI);
                            }
                            else
                            {
                                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "SuperSoccer SinglePlayer Lost" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                                DDSportsEventManager.AddSportsEvent(DDSportsEvents.Game_Lost_Against_AI);
                            }
                        }
                        else
                        {
                            if (((FootballScene)_sceneScript).player1Won)
                            {
                                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "SuperSoccer P1 Won" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                            }
                            else
                            {
                                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "SuperSoccer P2 Won" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                            }
                        }
                    }
                    else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
                    {
                        // Tournament results are always recorded as won or lost against the AI.
                        if (((FootballScene)_sceneScript).player1Won)
                        {
                            SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "SuperSoccer Tournament Match Won" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Game_Won_Against_AI);
                        }
                        else
                        {
                            SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string> { { "Result", "SuperSoccer Tournament Match Lost" }, { "Level", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
                            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Game_Lost_Against_AI);
                        }
                    }
                }
                else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission)
                {
                    // Time scale is restored to 1 before the mission reward coroutine starts.
                    // Mission results go to AnalyticsController with the challenge id and pass
                    // flag, and to AnalyticsManager with the mission name as key.
                    Time.timeScale = 1;
                    StartCoroutine(ShowChestDronesWithDelay(1f));
                    if (((FootballScene)_sceneScript).player1Won)
                    {
                        AnalyticsController.Event("Challenge ended", new[] { "Challenge name: " + SingletonBase<NewSportsMissionManager>.Instance.CurrentMission.MissionName },
                                     new Dictionary<string, string> { { "Challenge id", SingletonBase<NewSportsMissionManager>.Instance.CurrentMission.MissionID.ToString() }, { "Passed", "true" } });
                        SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.MissionResult, new Dictionary<string, string> { { "Result", "Won" }, { SingletonBase<NewSportsMissionManager>.Instance.CurrentMission.MissionName, SingletonBase<NewSportsMissionManager>.Instance.CurrentMission.MissionID.ToString() } });
                    }
                    else
                    {
                        AnalyticsController.Event("Challenge ended", new[] { "Challenge name: " + SingletonBase<NewSportsMissionManager>.Instance.CurrentMission.MissionName },
                                     new Dictionary<string, string> { { "Challenge id", SingletonBase<NewSportsMissionManager>.Instance.CurrentMission.MissionID.ToString() }, { "Passed", "false" } });
                        SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.MissionResult, new Dictionary<string, string> { { "Result", "Lost" }, { SingletonBase<NewSportsMissionManager>.Instance.CurrentMission.MissionName, SingletonBase<NewSportsMissionManager>.Instance.CurrentMission.MissionID.ToString() } });
                    }
                }
                else if(SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth)
                {
                    // KOTH defers its ending by one second through Invoke, which counts scaled
                    // time. ShowKothEnding then sets the time scale itself.
                    Invoke("ShowKothEnding", 1f);
                }
                Popup.BtnDelegate closeDelSave = _sceneScript.PlayReplay;
                break;
        }
    }

    /// <summary>
    /// Waits delay seconds of scaled time, restores the time scale, brings in the league status
    /// drone and hides the stars.
    /// </summary>
    private IEnumerator ShowLeagueStausWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Time.timeScale = 1;
        DroneMenuHandler dh = FindObjectOfType<DroneMenuHandler>();
        dh.EnterMenuItem(DroneMenuHandler.DroneType.LeagueStatus, 0);
        HideStars();

    }
    /// <summary>
    /// Ends a KOTH run. It compares the stars earned by the previous best (oldKothScore) with those
    /// earned by this run's score, builds the bobble head with the matching outcome, logs per-star
    /// analytics and passes the counts to GameUI.
    /// </summary>
    public void ShowKothEnding()
    {
        Time.timeScale = 1;
        bool isNewWorldRecord = false;
        int gainedStarAmount = 0;
        int starAmount = 0;
        bool hasWorldrecord = true;
        hasWorldrecord = false;

        if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().isBetterThan(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore, SingletonBase<GameManager>.Instance.oldKothScore) && hasWorldrecord && SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().isBetterThan(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore, SingletonBase<GameManager>.Instance.GetLeaderBoard.GetHighScore()))
        {
            isNewWorldRecord = true;
        }
        // Only a strict increase in stars counts as success, so an equal or lower star count takes
        // the failure branch.
        if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.oldKothScore) < SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore))
        {
            // Example: if the old score was worth 1 star and the new one is worth 3,
            // gainedStarAmount is 2.
            gainedStarAmount = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore) - SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.oldKothScore);
            CreateBobbleHead(true, true, isNewWorldRecord);

            // One event is logged for each newly earned star, numbered from the old count plus
            // one. Starting from 1 star with 2 gained, the events sent are "Gained Star 2" and
            // "Gained Star 3".
            if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.oldKothScore) == 0)
            {
                if (gainedStarAmount > 0)
                {
                    SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string> { { "Gained Star 1", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
                }
                if (gainedStarAmount > 1)
                {
                    SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string> { { "Gained Star 2", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
                }
                if (gainedStarAmount > 2)
                {
                    SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string> { { "Gained Star 3", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
                }
            }
            else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.oldKothScore) == 1)
            {
                if (gainedStarAmount > 0)
                {
                    SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string> { { "Gained Star 2", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
                }
                if (gainedStarAmount > 1)
                {
                    SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string> { { "Gained Star 3", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
                }
            }
            else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.oldKothScore) == 2)
            {
                if (gainedStarAmount > 0)
                {
                    SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string> { { "Gained Star 3", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
                }
            }

            }
            else
        {
            // On failure, the event names the star count the player stayed on. Counts above 2 send
            // nothing.
            CreateBobbleHead(false, true, isNewWorldRecord);
            if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.oldKothScore) == 0)
            {
                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string> { { "Failed On Star 0", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
            }
            else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.oldKothScore) == 1)
            {
                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string> { { "Failed On Star 1", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
            }
            else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.oldKothScore) == 2)
            {
                SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string> { { "Failed On Star 2", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
            }
        }
            
                        
        // GameUI receives the total stars for the current score and the number just gained.
        // gainedStarAmount stays 0 on failure.
        starAmount = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore);
        FindObjectOfType<GameUI>().ShowKothStars(starAmount, gainedStarAmount);
    }
    /// <summary>
    /// Hides player 1's whole star row by disabling the parent shared by its gray and filled stars.
    /// </summary>
    public void HideOwnStars()
    {
        p1BlancStars[0].transform.parent.gameObject.SetActive(false);
        p1ScoreStars[0].transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Same as HideOwnStars, but for player 2's row.
    /// </summary>
    public void HideRedStars()
    {
        p2BlancStars[0].transform.parent.gameObject.SetActive(false);
        p2ScoreStars[0].transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Disables both rows through their parents, whatever the match length.
    /// </summary>
    public void HideStarCompletely()
    {
        p1BlancStars[0].transform.parent.gameObject.SetActive(false);
        p1ScoreStars[0].transform.parent.gameObject.SetActive(false);
        p2BlancStars[0].transform.parent.gameObject.SetActive(false);
        p2ScoreStars[0].transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides each star one by one, but only when matchLength is over 3. Shorter matches keep their
    /// rows visible.
    /// </summary>
    public void HideStars()
    {
        if (SingletonBase<GameManager>.Instance.matchLength > 3)
        {
            for (int i = 0; i < p1ScoreStars.Length; i++)
            {
                p1ScoreStars[i].SetActive(false);
                p1BlancStars[i].SetActive(false);
            }
            for (int i = 0; i < p2ScoreStars.Length; i++)
            {
                p2ScoreStars[i].SetActive(false);
                p2BlancStars[i].SetActive(false);
            }
        }
    }


    /// <summary>
    /// The current result character. It is destroyed at the next GameStarted and toggled by
    /// HideBobbleHead.
    /// </summary>
    GameObject _BobbleHead;

    /// <summary>
    /// Creates the result character from GameManager, makes it this object's first child with unit
    /// scale, dresses it for the map theme and fills its bubble with localization keys. KOTH runs
    /// show a world record, the next star threshold or a top score. Other runs show a random line
    /// of praise or encouragement.
    /// </summary>
    private void CreateBobbleHead(bool success, bool koth = false, bool worldRecord = false)
    {
        bool oldStarRewards = true;
        oldStarRewards = false;
        _BobbleHead = SingletonBase<GameManager>.Instance.CreateBobbleHead();
        _BobbleHead.SetActive(true);
        _BobbleHead.transform.parent = transform;
        _BobbleHead.transform.localScale = Vector3.one;
        // Sibling index 0 draws it before the panel's other UI children, so they render over it.
        _BobbleHead.transform.SetSiblingIndex(0);
        _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetClothes(_sceneScript.mapScript.theme);

        // Tablet resolutions get the RewardIpad bubble layout.
        if (!SingletonBase<GameManager>.Instance.IsTabletResolution())
        {
            _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetBubble(SportsBobbleHeadBubble.SpeechBubble.Reward);
        }
        else
        {
            _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetBubble(SportsBobbleHeadBubble.SpeechBubble.RewardIpad);
        }

        if (koth)
        {
            string color = "almost";
            // Time and length scores are divided by 100 for display, so a stored 1234 shows as
            // 12.34.
            float currentKothScore = SingletonBase<GameManager>.Instance.PlayerData.currentKothScore;
            if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsTime)
            {
                currentKothScore /= 100f;
            }
            if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsLength)
            {
                currentKothScore /= 100f;
            }
            // A world record takes priority over the star outcome.
            if (worldRecord)
            {
                color = "amazing";
                _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts(color, null, "new_world_record", null, ": " + currentKothScore);
            }
            else if (success)
            {
                color = "great_job";
                // More than 2 stars means all three are earned, so there is no next threshold to
                // show.
                if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore) > 2)
                {
                    if (oldStarRewards)
                    {
                        _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts(color, null, "world_record", null, ": " + SingletonBase<GameManager>.Instance.GetLeaderBoard.GetHighScoreToString());
                    }
                    else
                    {
                        _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts(color, null, string.Empty, null, null);
                    }
                }
                
                else
                {
                    
                    // Otherwise the bubble shows the threshold for the next star: 0 stars shows
                    // star1, 1 shows star2 and 2 shows star3. Example: with scoreIsTime, star2 =
                    // 4550 and 1 star held, the bubble reads ": 45.5 s".
                    int starAmount = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore);
                    string value = string.Empty;
                    if (starAmount == 0)
                    {
                        if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsTime)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star1 / 100f).ToString() + " s";
                        }
                        else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsLength)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star1 / 100f).ToString() + " m";
                        }
                        else
                        {
                            value = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star1.ToString();
                        }
                    }
                    if (starAmount == 1)
                    {
                        if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsTime)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star2 / 100f).ToString() + " s";
                        }
                        else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsLength)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star2 / 100f).ToString() + " m";
                        }
                        else
                        {
                            value = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star2.ToString();
                        }
                    }
                    if (starAmount == 2)
                    {
                        if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsTime)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star3 / 100f).ToString() + " s";
                        }
                        else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsLength)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star3 / 100f).ToString() + " m";
                        }
                        else
                        {
                            value = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star3.ToString();
                        }
                    }
                    _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts(color, null, "next_star", null, ": " + value);
                }
            }
            else
            {
                // A failed run keeps the "almost" header. If all three stars are already held, the
                // bubble shows this run's score as top_score, with two decimals and a unit for
                // time and length.
                if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore) > 2)
                {
                    if (oldStarRewards)
                    {
                        _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts(color, null, "world_record", null, ": " + SingletonBase<GameManager>.Instance.GetLeaderBoard.GetHighScoreToString());
                    }
                    else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsTime)
                    {
                        _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts("top_score", null, string.Empty, null, currentKothScore.ToString("0.00") + " s");
                    }
                    else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsLength)
                    {
                        _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts("top_score", null, string.Empty, null, currentKothScore.ToString("0.00") + " m");
                    }
                    else
                    {
                        _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts("top_score", null, string.Empty, null, currentKothScore.ToString());
                    }
                }

                else
                {
                    // Shows the same next-star threshold text as the success branch, under the
                    // "almost" header.
                    int starAmount = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().getStars(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore);
                    string value = string.Empty;
                    if (starAmount == 0)
                    {
                        if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsTime)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star1 / 100f).ToString() + " s";
                        }
                        else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsLength)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star1 / 100f).ToString() + " m";
                        }
                        else
                        {
                            value = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star1.ToString();
                        }
                    }
                    else if (starAmount == 1)
                    {
                        if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsTime)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star2 / 100f).ToString() + " s";
                        }
                        else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsLength)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star2 / 100f).ToString() + " m";
                        }
                        else
                        {
                            value = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star2.ToString();
                        }
                    }
                    else if (starAmount == 2)
                    {
                        if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsTime)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star3 / 100f).ToString() + " s";
                        }
                        else if (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().scoreIsLength)
                        {
                            value = (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star3 / 100f).ToString() + " m";
                        }
                        else
                        {
                            value = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().star3.ToString();
                        }
                    }
                    _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts(color, null, "next_star", null, ": " + value);
                }
            }
        }
        else
        {
            if (success)
            {
                // Random.Range with int arguments excludes the max, so this picks 0, 1 or 2: 2
                // shows good_job, 1 shows awesome and 0 shows well_played.
                int oneToTwo = UnityEngine.Random.Range(0, 3);
                string text = string.Empty;
                if (oneToTwo > 1)
                {
                    text = "good_job";
                }
                else if (oneToTwo > 0)
                {
                    text = "awesome";
                }
                else
                {
                    text = "well_played";
                }
                _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts(text, null, "choose_your_reward", null, string.Empty);
            }
            else
            {
                // Picks 0 or 1 for the header, then draws again for practice_makes or try_again,
                // so the two lines vary independently.
                int oneToTwo = UnityEngine.Random.Range(0, 2);
                string text = string.Empty;
                if (oneToTwo > 0)
                {
                    text = "dont_give_up";
                }
                else
                {
                    text = "almost";
                }
                _BobbleHead.GetComponent<SportsBobbleHeadManager>().SetMissionTexts(text, null, (UnityEngine.Random.Range(0, 2) == 0 ? "practice_makes" : "try_again"), null, string.Empty);
            }
        }

        // Centers the character and starts its animator in State 1. The bubble texts are already
        // set, but the bubble itself starts hidden.
        _BobbleHead.transform.localPosition = Vector3.zero;
        _BobbleHead.GetComponent<Animator>().SetInteger("State", 1);

        _BobbleHead.GetComponent<SportsBobbleHeadManager>().HideBubble();

    }

    /// <summary>
    /// Null-checked, so it can be called before any bobble head exists.
    /// </summary>
    public void HideBobbleHead(bool hide)
    {
        if (_BobbleHead != null)
        {
            _BobbleHead.SetActive(!hide);
        }
    }


    /// <summary>
    /// Handles a goal. score is the scorer's new total, so score 1 lights star index 0. It shows
    /// the score text, or the win text on the winning goal, in the scorer's color, then lights and
    /// animates the star and may place a spinner. On a win it also logs analytics and updates
    /// statistics.
    /// </summary>
    private void PlayerScored(int player, int score, bool playerWon)
    {
        int index = score - 1;

        Text scoreTextObj = scoreText.GetComponent<Text>();
        Text winnerTextObj = winText.GetComponent<Text>();

        if (player == 1)
        {
            if (playerWon)
            {
                winnerTextObj.text = _lman.GetString(blueWinsText);
                winnerTextObj.color = p1Color;
                winText.SetActive(true);
            }
            else
            {
                scoreTextObj.text = _lman.GetString(blueScoresText);
                scoreTextObj.color = p1Color;
                scoreText.SetActive(true);
            }

            // Example with 5 slots and score 2 (index 1): host or offline lights blue star 1,
            // while a pure client (client active, server not) lights blue star 3. The bounds check
            // uses p1ScoreStars and the mirror uses p1BlancStars, so both arrays must have the
            // same length.
            if (index >= 0 && index < p1ScoreStars.Length)
            {
                //control the inverted blue star
                var idx = (!NetworkServer.active && NetworkClient.active) ? (p1BlancStars.Length - 1 - index) : index;
                p1ScoreStars[idx].SetActive(true);
                p1ScoreStars[idx].GetComponent<Animator>().SetTrigger("Run");
            }

        }
        else if (player == 2)
        {
            GameManager gman = SingletonBase<GameManager>.Instance;
            if (playerWon)
            {
                winnerTextObj.text = _lman.GetString(redWinsText);
                winnerTextObj.color = p2Color;
                winText.SetActive(true);
            }
            else
            {
                scoreTextObj.text = _lman.GetString(redScoresText);
                scoreTextObj.color = p2Color;
                scoreText.SetActive(true);
            }


            // Red is mirrored the other way. Host or offline lights red star Length-1-index,
            // filling from the right as SetCorrectStarAmount expects, while a pure client uses the
            // index directly.
            if (index >= 0 && index < p2ScoreStars.Length)
            {
                //control the inverted red star
                var idx = (!NetworkServer.active && NetworkClient.active) ? index : (p2BlancStars.Length - 1 - index);
                p2ScoreStars[idx].SetActive(true);
                p2ScoreStars[idx].GetComponent<Animator>().SetTrigger("Run");
            }
        }

        // Each goal schedules its own hide of the score text after 2.25 s of scaled time.
        Invoke("HideScoreText", 2.25f);

        // Spinners appear only for goals that do not win, in matches shorter than 8, and when the
        // quality level is not 0. The star index uses the same mirroring as above.
        if (!playerWon && SingletonBase<GameManager>.Instance.matchLength < 8)
        {
            if (player == 1)
            {
                //control the inverted blue star
                var idx = (!NetworkServer.active && NetworkClient.active) ? (p1BlancStars.Length - 1 - index) : index;
                
                if (SingletonBase<QualitySettingsManager>.Instance.GetQualityLevel() != 0)
                {
                    GameObject g = p1ScoreStars[idx];
                    ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[idx].transform.position);
                }
            }
            else if (player == 2)
            {
                //control the inverted red star
                var idx = (!NetworkServer.active && NetworkClient.active) ? index : (p2BlancStars.Length - 1 - index);
                
                if (SingletonBase<QualitySettingsManager>.Instance.GetQualityLevel() != 0)
                {
                    ShowSpinnerAtPosition(redSpinner, p2ScoreStars[idx].transform.position);
                }
            }
        }

        // Only the winning goal reports the match. The host logs Wifi Soccer, an offline game logs
        // 1p or 2p Soccer depending on p2AIOn, and a pure client leaves gameType empty so nothing
        // is sent.
        if (playerWon)
        {
            string gameType = string.Empty;

            if (NetworkServer.active)
            {
                gameType = "Wifi Soccer";
            }
            else if (!NetworkClient.active)
            {
                gameType = (_gman.matchSettings.p2AIOn ? "1p Soccer" : "2p Soccer");
            }

            if (!gameType.Equals(string.Empty))
            {
                string winner = player == 1 ? "p1" : "p2";
                AnalyticsController.Event(gameType + " Completed", new []{"Game"}, new Dictionary<string, string> { { "winner", winner } });
            }

            // Only player 1 wins count toward the won statistic, and the new total is pushed as
            // the WinSoccerGames achievement value.
            if (player == 1)
            {
                SingletonBase<GameManager>.Instance.PlayerData.statistics.footballMatchesWon++;
                SingletonBase<GameManager>.Instance.SAM.SetAchievementValue(SportsAchievementManager.AchievementType.WinSoccerGames, SingletonBase<GameManager>.Instance.PlayerData.statistics.footballMatchesWon);
            }
            // Every finished non-AI match counts once toward multiplayer matches played, whichever
            // side won.
            if (!_gman.matchSettings.p2AIOn)
            {
                SingletonBase<GameManager>.Instance.PlayerData.statistics.football2PMatchesPlayed++;
                SingletonBase<GameManager>.Instance.SAM.SetAchievementValue(SportsAchievementManager.AchievementType.PlayMultiplayerMatches, SingletonBase<GameManager>.Instance.PlayerData.statistics.football2PMatchesPlayed);
            }
        }
    }

    /// <summary>
    /// Moves the spinner onto the star, resets its SpriteRenderer to opaque white and hands it to
    /// Update for fading. A newer spinner replaces the one being faded.
    /// </summary>
    private void ShowSpinnerAtPosition(GameObject spinner, Vector3 position)
    {
        spinner.transform.position = position;
        spinner.SetActive(true);
        
        _activeSpinner = spinner;
        var sprite = _activeSpinner.GetComponent<SpriteRenderer>();
        sprite.color = new Color(1f, 1f, 1f, 1f);
        _fadeOutSpinner = true;
    }

    void HideScoreText()
    {
        scoreText.SetActive(false);
    }

    /// <summary>
    /// Scaled seconds since the last GameStarted, printed in the end-score debug log.
    /// </summary>
    float matchTim = 0f;
    void Update()
    {
        matchTim += Time.deltaTime;
        // Alpha drops by 0.005 per frame, so an opaque spinner takes 200 frames to vanish, about
        // 3.3 s at 60 fps. The fade speed follows the frame rate, not elapsed time.
        if (_fadeOutSpinner)
        {
            var img = _activeSpinner.GetComponent<SpriteRenderer>();

            if(img != null)
            {
                img.color = new Color(1, 1, 1, img.color.a - 0.005f);
                if (img.color.a <= 0)
                {
                    _activeSpinner.SetActive(false);

                    _fadeOutSpinner = false;
                }
            }
        }
    }

    /// <summary>
    /// Turns off filled stars only. The gray placeholders keep whatever SetCorrectStarAmount left.
    /// </summary>
    void ResetScores()
    {
        foreach (GameObject gameObject in p1ScoreStars)
        {
            gameObject.SetActive(false);
        }

        foreach (GameObject gameObject in p2ScoreStars)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lights stars from the GameManager scores without animation. Blue lights the first
    /// footballScore1 slots. For red, temp counts down from the array length and a slot lights when
    /// temp &lt;= footballScore2, so with 5 slots and a score of 2, red indices 3 and 4 light. No
    /// star is turned off here, so earlier stars stay lit unless ResetScores ran first.
    /// </summary>
    public void SetStarsBasedOnScore()
    {
        int temp = 0;
        foreach (GameObject blueGameObject in p1ScoreStars)
        {
            if (SingletonBase<GameManager>.Instance.footballScore1 > temp)
            {
                blueGameObject.SetActive(true);
            }
            temp++;
        }
        temp = p2ScoreStars.Length;
        foreach (GameObject redGameObject in p2ScoreStars)
        {
            if (temp <= SingletonBase<GameManager>.Instance.footballScore2)
            {
                redGameObject.SetActive(true);
            }
            temp--;
        }
    }

    /// <summary>
    /// Pays out and routes to the end menu. Secret and tournament matches go straight to GameUI's
    /// secret soccer menu with no wait and no coins. Other modes add coins at once, wait delay
    /// seconds of scaled time and restore the time scale. If an ad is ready and gamePhase is past
    /// 6, they then offer a larger coin reward for watching it.
    /// </summary>
    public IEnumerator ShowChestDronesWithDelay(float delay)
    {
        if(SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer || SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
        {
            HideStars();
            FindObjectOfType<GameUI>().ShowSecretSoccerEndMenu();
        }
        else
        {
            CoinCountUpdater.CoinsAddedFrom(Vector3.zero);

            // The base payout is 5 coins, or 10 when player 1 reached matchLength goals against
            // the AI. It is added before the delay and does not depend on the ad.
            int rewardAmount = 5;            
            //Football Mode
            if (SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
            {
                rewardAmount = 10;
            }
            SingletonBase<GameManager>.Instance.PlayerData.coins += rewardAmount;

            yield return new WaitForSeconds(delay);
            Time.timeScale = 1;
            if (SingletonBase<AdsHelper>.Instance.IsAdReady() && SingletonBase<GameManager>.Instance.PlayerData.gamePhase > 6)
            {
                bool isWorldMatchEnded = false;
                
                // The ad offer is 45 coins by default and rises to 60 for a win against the AI.
                rewardAmount = 45;
                
                //Football Mode
                if (SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
                {
                    // The offline first-time mega reward event is logged only at gamePhase 7 and
                    // only when not online.
                    if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 7 && !SingletonBase<GameManager>.Instance.isOnline)
                    {
                        SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.FirstTimeFlow, new Dictionary<string, string> { { "FTUE MegaReward", "Offline" } });
                    }

                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("Time between mega rewards: " + (SingletonBase<GameManager>.Instance.GetServerTime() - SingletonBase<GameManager>.Instance.PlayerData.firstWinOfTheDayClaimed).TotalHours.ToString());
                    }

                    // Online wins more than 23 hours after firstWinOfTheDayClaimed, by server
                    // time, get the 250-coin offer: a claim 30 hours ago gives 250 and one 10
                    // hours ago gives 60. The timestamp is updated and saved now, before the
                    // dialog, so the window restarts whether or not the ad is watched.
                    if (SingletonBase<GameManager>.Instance.isOnline && (SingletonBase<GameManager>.Instance.GetServerTime() - SingletonBase<GameManager>.Instance.PlayerData.firstWinOfTheDayClaimed).TotalHours > 23)
                    {
                        rewardAmount = 250;
                        isWorldMatchEnded = true;

                        SingletonBase<GameManager>.Instance.PlayerData.firstWinOfTheDayClaimed = SingletonBase<GameManager>.Instance.GetServerTime();
                        SingletonBase<GameManager>.Instance.SaveGame();
                        
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("Time between mega rewards After update : " + (SingletonBase<GameManager>.Instance.GetServerTime() - SingletonBase<GameManager>.Instance.PlayerData.firstWinOfTheDayClaimed).TotalHours.ToString());
                        }
                    }
                    else
                    {
                        rewardAmount = 60;
                    }
                }

                // Both dialogs take the amount as text plus yes and no callbacks. Yes shows the
                // rewarded ad with a label for 1p or 2p, and both choices hide the stars and open
                // GameUI's end menu.
                if (isWorldMatchEnded)
                {
                    MegaMatchEndDialog megaMatchEndDialog = SingletonBase<DialogManager>.Instance.GetDialog<MegaMatchEndDialog>();
                    megaMatchEndDialog.Show(rewardAmount.ToString(), delegate ()
                    {
                        //Yes
                        if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
                        {
                            SingletonBase<AdsHelper>.Instance.ShowRewardedAd("coins", Utils.AdRewardType.Coins, "Mega reward 1p", rewardAmount);
                        }
                        else
                        {
                            SingletonBase<AdsHelper>.Instance.ShowRewardedAd("coins", Utils.AdRewardType.Coins, "Mega reward 2p", rewardAmount);
                        }
                        // First-time-flow analytics record "Watched" or "Ignored" only while
                        // gamePhase is 7.
                        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 7)
                        {
                            SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.FirstTimeFlow, new Dictionary<string, string> { { "FTUE MegaReward", "Watched" } });
                        }
                        CoinCountUpdater.CoinsAddedFrom(Vector3.zero);
                        HideStars();
                        FindObjectOfType<GameUI>().hideRewardDronesAndShowEndGameMenu();
                    }, delegate ()
                    {
                        //No
                        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 7)
                        {
                            SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.FirstTimeFlow, new Dictionary<string, string> { { "FTUE MegaReward", "Ignored" } });
                        }
                        HideStars();
                        FindObjectOfType<GameUI>().hideRewardDronesAndShowEndGameMenu();
                    });
                }
                else
                {
                    BasicMatchEndDialog basicMatchEndDialog = SingletonBase<DialogManager>.Instance.GetDialog<BasicMatchEndDialog>();
                    basicMatchEndDialog.Show(rewardAmount.ToString(), delegate ()
                    {
                        //Yes
                        if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
                        {
                            SingletonBase<AdsHelper>.Instance.ShowRewardedAd("coins", Utils.AdRewardType.Coins, "Big reward 1p", rewardAmount);
                        }
                        else
                        {
                            SingletonBase<AdsHelper>.Instance.ShowRewardedAd("coins", Utils.AdRewardType.Coins, "Big reward 2p", rewardAmount);
                        }
                        CoinCountUpdater.CoinsAddedFrom(Vector3.zero);
                        HideStars();
                        FindObjectOfType<GameUI>().hideRewardDronesAndShowEndGameMenu();
                    }, delegate ()
                    {
                        //No
                        HideStars();
                        FindObjectOfType<GameUI>().hideRewardDronesAndShowEndGameMenu();
                    });
                }
            }
            else
            {
                // Without a ready ad, or at gamePhase 6 or below, the flow goes straight to the
                // end menu with only the base coins.
                HideStars();
                FindObjectOfType<GameUI>().hideRewardDronesAndShowEndGameMenu();
            }
        }

    }

}
