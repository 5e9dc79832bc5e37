/*
 * Runs a car-soccer match on top of ClassicScene: it turns goals, falls, collected items and
 * timers into scoring, round resets and the end of the game. Goal triggers call GoalScored, which
 * sets the _p1Goal/_p2Goal flags, explodes the ball and plays sounds. The overridden HandleHits
 * then reads those flags to decide between showing the goal menu and calling EndGame, and
 * ReloadGameAfterGoal starts the next round. Update counts gameTime from each round start and uses
 * it to start waves of sudden-death balls, run mission and daily-challenge timers and spawn extra
 * enemies. RestartRound reapplies mission or daily-challenge settings, so any state they change is
 * rebuilt every round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Serializer;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FootballScene : ClassicScene
{
    protected static int adCounter = 1;

    /// <summary>
    /// Looping crowd ambience, set up again on every round restart by HandleFootballSoundReset.
    /// </summary>
    protected AudioSource _crowdLoop;

    /// <summary>
    /// Goal flags set by the GoalScored* methods and cleared by the HandleHits* methods once the
    /// goal has been handled; at most one is handled per call, with player 1 checked first.
    /// </summary>
    protected bool _p1Goal;
    protected bool _p2Goal;
    private bool initDuplicates = true;
    /// <summary>
    /// Seconds since the current round started, counted up every frame in Update; set to -10 on a
    /// goal and to 0 on retry or reload, and drives the sudden-death schedule and isOutOfTime.
    /// </summary>
    private float gameTime;
    /// <summary>
    /// Wait in seconds between sudden-death balls after the first; becomes 0.8 when sudden death is
    /// active from the round start.
    /// </summary>
    private float SuddenDeathBallInterval = 1f;
    /// <summary>
    /// Set 20 seconds into a round and cleared again by Update after 18 more seconds.
    /// </summary>
    private bool crowdSinging;
    /// <summary>
    /// Read each loop pass by SpawnSuddenDeathBalls; setting it false ends that loop at its next
    /// check.
    /// </summary>
    private bool suddenDeathStarted;
    private Coroutine _suddenDeathRoutine;
    private bool suddenDeathAlarmStarted;
    private float crowdSingTime;
    /// <summary>
    /// Cap on live sudden-death balls; Update stops spawning once this many non-null entries exist.
    /// </summary>
    private int maxNumberOfSuddenDeathBalls = 10;

    /// <summary>
    /// Handles kept so Retry and ReloadGameAfterGoal can stop the post-goal coroutines before a new
    /// round starts.
    /// </summary>
    protected Coroutine _explodeWithDelayRoutine;
    protected Coroutine _hideBallWithDelayRoutine;

    /// <summary>
    /// Items picked up this round, counted by CollectItem and used as the daily-challenge score
    /// unless that challenge scores by time or length.
    /// </summary>
    public int itemsCollected;
    /// <summary>
    /// Set when player 1 reaches matchLength; EndGame reads it for mission progress and tournament
    /// results.
    /// </summary>
    public bool player1Won;
    /// <summary>
    /// Number of timed enemy waves already spawned in fall-means-losing matches, compared in Update
    /// against elapsed time divided by 5.
    /// </summary>
    private int spawnedEnemies;
    private bool lateInit = true;
    /// <summary>
    /// Start of the current round, used by EndGame to report the round length to analytics.
    /// </summary>
    private DateTime _roundStartTime;

    /// <summary>
    /// Reset on each round restart and on each goal, so the reported goal time is the time since
    /// the last goal or restart.
    /// </summary>
    private DateTime _ballSpawnTime;
    //CarSettings
    private carsettings car1set; 
    private carsettings car2set;

    private GameObject car1dup;
    private GameObject car2dup;

    private GameUI _gameUI;
    /// <summary>
    /// Car, helmet, player, AI flag and spawn position for one side, filled by SetCars.
    /// </summary>
    private class carsettings
    {
        public int car;
        public int helmet;
        public int player;
        public bool ai;
        public Vector3 spawn;
    }

    public FootballScene()
        : base()
    {
    }

    protected override void OnEnable()
    {
        // Demo mode is switched off before base.OnEnable runs, so that setup already sees a real
        // match; both scores and the ended flag are reset for the new scene.
        _gman.matchSettings.demoMode = false;
        base.OnEnable();
        _gman.footballScore1 = 0;
        _gman.footballScore2 = 0;
        _gameUI = FindObjectOfType<GameUI>();
        _gman.gameEnded = false;
    }

    protected override void Update()
    {
        base.Update();
        gameTime += Time.deltaTime;

        // Sudden-death scheduling runs only in the five soccer-style modes and only when the score
        // counter enables it.
        if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.FootballMission || _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
        {
            if (_scoreCounter.useSuddenDeath && !_gman.gameEnded)
            {
                // Destroyed or cleared balls leave null slots in the list, so only live entries
                // are counted against the cap.
                int exist = 0;
                if (_scoreCounter.spawnedSuddenDeathBalls != null)
                {
                    for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++)
                    {
                        if (_scoreCounter.spawnedSuddenDeathBalls[i] != null)
                        {
                            exist++;
                        }
                    }
                }

                if (exist >= maxNumberOfSuddenDeathBalls)
                {
                    // Clearing suddenDeathStarted is what ends the running spawn loop; once balls
                    // are removed and the live count drops below the cap, the branch below can
                    // start a new wave.
                    if (_suddenDeathRoutine != null)
                    {
                        StopCoroutine(_suddenDeathRoutine);
                    }
                    suddenDeathStarted = false;
                }
                else
                {
                    if (!_scoreCounter.suddenDeathNow)
                    {
                        var timeToCrowdSing = 20;
                        // 120 / 10 is integer division, so sudden death starts 12 seconds into a
                        // round unless a mission supplies its own time. Because a goal sets
                        // gameTime to -10, the next wave would start 22 seconds after that goal if
                        // the round were not reloaded.
                        float timeToSuddenDeath = 120 / 10;
                        if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
                        {
                            timeToSuddenDeath = _gman.matchSettings.suddenDeathTime;
                        }

                        if (gameTime > timeToCrowdSing && !crowdSinging)
                        {
                            crowdSinging = true;
                        }
                        if (gameTime > timeToSuddenDeath && !suddenDeathStarted)
                        {
                            suddenDeathStarted = true;
                            _suddenDeathRoutine = StartCoroutine(SpawnSuddenDeathBalls());
                        }
                        // The alarm sound follows the start of sudden death by 3 seconds and plays
                        // only while a ball launcher exists and the score counter is active.
                        if (gameTime > timeToSuddenDeath + 3f && !suddenDeathAlarmStarted)
                        {
                            if (_scoreCounter.ballLauncher != null)
                            {
                                if (_scoreCounter.gameObject.activeInHierarchy)
                                {
                                    AudioManager.Instance.FXPlayOneShot("Sudden_Death_Counter");
                                }
                            }
                            suddenDeathAlarmStarted = true;
                        }
                    }
                    else
                    {
                        // When sudden death is active from the start, the launcher is sped up and
                        // balls come every 0.8 seconds instead of 1. Without a launcher, the rest
                        // of Update is skipped for this frame.
                        if (!suddenDeathStarted)
                        {
                            if (_scoreCounter.ballLauncher == null)
                            {
                                return;
                            }
                            _scoreCounter.ballLauncher.GetComponent<BallLauncher>().SpeedUpSuddenDeath();
                            SuddenDeathBallInterval = 0.8f;
                            if (_suddenDeathRoutine != null)
                            {
                                StopCoroutine(_suddenDeathRoutine);
                            }
                            _suddenDeathRoutine = StartCoroutine(SpawnSuddenDeathBalls());
                            suddenDeathStarted = true;
                        }
                        if (!suddenDeathAlarmStarted && suddenDeathStarted && gameTime > 3)
                        {
                            suddenDeathAlarmStarted = true;
                            if (_scoreCounter.ballLauncher != null)
                            {
                                if (_scoreCounter.gameObject.activeInHierarchy)
                                {
                                    AudioManager.Instance.FXPlayOneShot("Sudden_Death_Counter");
                                }
                            }
                        }
                    }
                }
            }
        }

        if (crowdSinging)
        {
            crowdSingTime += Time.deltaTime;
            // The singing flag lasts 18 seconds of game time, after which it can be set again on
            // the next pass of the 20-second check.
            if (crowdSingTime > 18)
            {
                crowdSinging = false;
                crowdSingTime = 0f;
            }
        }


        // While the game is over or the goal menu is open, timers, enemy waves and length scoring
        // are frozen.
        if (_gman.gameEnded || _gameUI.GoalMenu.activeSelf)
        {
            return;
        }

        if (_gman.matchSettings.timer > 0 && _gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            // The HUD shows the time left in a timed mission. Once the base timer passes the
            // limit, the winner is taken from the last character of the EndAfterTime parameter:
            // for "60_1", player 1 scores the deciding goal and any other digit gives it to player
            // 2.
            _gameUI._hudUiScript.UpdateTime((_gman.matchSettings.timer - _gameTimer));

            if (_gameTimer > _gman.matchSettings.timer)
            {
                var settings = SingletonBase<NewSportsMissionManager>.Instance.GetCurrentMission().MissionSettings;
                foreach (var setting in settings)
                {
                    if (setting.GetMissionSettingType == SportsMissionSettingType.EndAfterTime_PlayerToWin)
                    {
                        if (setting.GetMissionSettingParameter[setting.GetMissionSettingParameter.Length - 1] == '1')
                        {
                            _scoreCounter.ScoreForPlayer(1, true);
                        }
                        else
                        {
                            _scoreCounter.ScoreForPlayer(2, true);
                        }
                    }
                }

            }
        }

        if (_scoreCounter.fallMeansLosing && _gman.matchSettings.gameMode != Utils.GameMode.FootballMission)
        {
            // The wave index is elapsed time divided by 5 and truncated, and the counter moves up
            // by one each frame until it matches. At 10.2 seconds the index is 2, so a counter of
            // 0 spawns a car this frame and another on the next.
            if ((int)(_gameTimer / 5f) != spawnedEnemies)
            {
                spawnedEnemies++;
                // Map 311 gets one enemy at each spawn point per wave; other maps get one at the
                // player 2 spawn point. Each spawn point is moved to a free spot first.
                if (mapScript.id == 311)
                {
                    LoadCar(_gman.matchSettings.p2Car, -1, 2, _gman.matchSettings.p2AIOn, GetSpawnPointForCar(mapScript.SpawnPositionP2, 2));
                    LoadCar(_gman.matchSettings.p2Car, -1, 2, _gman.matchSettings.p2AIOn, GetSpawnPointForCar(mapScript.SpawnPositionP1, 2));
                }
                else
                {
                    LoadCar(_gman.matchSettings.p2Car, -1, 2, _gman.matchSettings.p2AIOn,
                        GetSpawnPointForCar(mapScript.SpawnPositionP2, 2));
                }
            }
        }

        // Daily challenges that score by time show elapsed time. Timed challenges count down, and
        // when they run out player 1 scores, which ends the challenge through
        // HandleHitsFootballKoth.
        if ((_gman.matchSettings.timer > 0 && _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth) || _scoreCounter.scoreIsTime)
        {
            if (_scoreCounter.scoreIsTime)
            {
                _gameUI._hudUiScript.UpdateTime(_gameTimer);
            }
            else
            {
                _gameUI._hudUiScript.UpdateTime((_gman.matchSettings.timer - _gameTimer), true);
            }


            
            if (_gameTimer > _gman.matchSettings.timer && !_scoreCounter.scoreIsTime)
            {
                _scoreCounter.ScoreForPlayer(1, true);
            }
        }

        if (_scoreCounter.scoreIsLength)
        {
            // The HUD shows distance as the first car's x position divided by 100 with two
            // decimals, while _length keeps the raw value for the challenge score. For example, x
            // = 1234 shows "12.34" and stores 1234; positions left of zero count as 0.
            if (cars[0].Body.transform.position.x > 0f)
            {
                _gameUI._hudUiScript.UpdateScore((cars[0].Body.transform.position.x / 100).ToString("0.00"));
                _length = cars[0].Body.transform.position.x;
            }
            else
            {
                _gameUI._hudUiScript.UpdateScore((0).ToString("0.00"));
                _length = 0f;
            }

        }
    }

    public override void Retry()
    {
        _gman.gameEnded = false;
        itemsCollected = 0;
        player1Won = false;
        if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.FootballMission || _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
        {
            if (_suddenDeathRoutine != null)
            {
                StopCoroutine(_suddenDeathRoutine);
            }
            // Destroyed balls leave null slots in the list instead of being removed, which the
            // null checks elsewhere rely on.
            for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++)
            {
                if (_scoreCounter.spawnedSuddenDeathBalls[i] != null)
                {
                    Destroy(_scoreCounter.spawnedSuddenDeathBalls[i]);
                    _scoreCounter.spawnedSuddenDeathBalls[i] = null;
                }
            }
            // The base retry runs after the extra balls are gone and before the post-goal
            // coroutines are stopped, so neither coroutine carries on into the new attempt.
            base.Retry();
            if (_explodeWithDelayRoutine != null)
            {
                StopCoroutine(_explodeWithDelayRoutine);
            }
            if (_hideBallWithDelayRoutine != null)
            {
                StopCoroutine(_hideBallWithDelayRoutine);
            }
            suddenDeathStarted = false;
            suddenDeathAlarmStarted = false;
        }

        // gameTime is reset in every mode, so the sudden-death and crowd timings restart from
        // zero.
        gameTime = 0f;
    }

    public void CleanOldBalls()
    {
        if (_suddenDeathRoutine != null)
        {
            StopCoroutine(_suddenDeathRoutine);
        }
        // The launcher is dereferenced without a check, so this expects _scoreCounter.ballLauncher
        // to be set.
        _scoreCounter.ballLauncher.GetComponent<BallLauncher>().ClearQueue();

        for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++)
        {
            if (_scoreCounter.spawnedSuddenDeathBalls[i] != null)
            {
                Destroy(_scoreCounter.spawnedSuddenDeathBalls[i]);
                _scoreCounter.spawnedSuddenDeathBalls[i] = null;
            }
        }
    }

    /// <summary>
    /// Starts the next round after a goal: clears leftover balls, restarts the round (which
    /// reapplies mission or challenge settings and sound), then closes the goal menu. Setting
    /// gameTime to 0 here ends the -10 second window set by the goal, which also re-enables fall
    /// handling in CarOutOfBoundsWithNewSpawnPoint.
    /// </summary>
    public void ReloadGameAfterGoal()
    {
        CleanOldBalls();
        OnGameStateChanged(GameStateEvent.GameStarted);
        _gman.gameStarted = true;
        RestartRound();
        if (_paused)
        {
            Unpause();
        }
        
        if (_explodeWithDelayRoutine != null)
        {
            StopCoroutine(_explodeWithDelayRoutine);
        }
        if (_hideBallWithDelayRoutine != null)
        {
            StopCoroutine(_hideBallWithDelayRoutine);
        }
        suddenDeathStarted = false;
        suddenDeathAlarmStarted = false;

        gameTime = 0f;

        var gameUI = FindObjectOfType<GameUI>();
        gameUI.blockBackButton = false;
        // The stars are refreshed from the new score before the goal menu is hidden.
        gameUI.panelFootballModeUI.GetComponent<FootballModeUI>().SetStarsBasedOnScore();
        gameUI.GoalMenu.SetActive(false);

        // Recreate the car's doubles after goal
        if (_gman.currentGameType == GameManager.GameType.TwoVSTwo)
        {
            CreateCarDoubles();
        }
    }
    
    /// <summary>
    /// Handles a car leaving the play area: in fall-means-losing matches player 1 falling gives
    /// player 2 a goal and resets the wave counter. Player 2 cars on map 311 respawn at one of the
    /// two spawn points chosen at random, and all other cars respawn at their own side's spawn
    /// point.
    /// </summary>
    public virtual void CarOutOfBounds(Transform car)
    {
        if (_scoreCounter.fallMeansLosing && car.GetComponent<CarBehavior>().GetPlayer()==1)
        {
            _scoreCounter.ScoreForPlayer(2,true);
            spawnedEnemies = 0;
        }

        if (mapScript.id == 311 && car.GetComponent<CarBehavior>().GetPlayer() == 2)
        {
            // The integer Random.Range excludes the upper bound, so this gives 0 or 1 with equal
            // odds.
            var random = Random.Range(0, 2);
            switch (random)
            {
                case 1:
                    CarOutOfBoundsWithNewSpawnPoint(car, mapScript.SpawnPositionP1);
                    break;
                case 0:
                    CarOutOfBoundsWithNewSpawnPoint(car, mapScript.SpawnPositionP2);
                    break;
            }
        }
        else
        {
            StartCoroutine(TryToSpawn(car.GetComponent<CarBehavior>().GetPlayer(),car.GetComponent<CarBehavior>().AIControlled));
            RemoveCar(car.gameObject, 0f);
        }
    }

    /// <summary>
    /// Moves a fallen car to a given point, or replaces it there. Negative gameTime means a goal
    /// was just scored and the round has not been reloaded, so falls in that window are ignored.
    /// Unless moveCar is set, the old car is removed and a new one is spawned.
    /// </summary>
    public virtual void CarOutOfBoundsWithNewSpawnPoint(Transform car, Vector3 pos, Vector3 forceOnStart = new Vector3(), bool moveCar = false)
    {
        if (gameTime < 0)
        {
            return;
        }

        if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission && _scoreCounter.fallMeansLosing && car.GetComponent<CarBehavior>().GetPlayer() == 1)
        {
            _scoreCounter.ScoreForPlayer(2, true);
        }

        // On maps 309, 313 and 324 a fall gives player 2 the goal and stops the camera, with no
        // respawn. Map 315 passes the old car along so it can be moved instead of recreated.
        if (mapScript.id == 309 || mapScript.id == 313 || mapScript.id == 324)
        {
            _scoreCounter.ScoreForPlayer(2, true);
            haltCamera = true;
        }
        else if (mapScript.id == 315)
        {
            StartCoroutine(TryToSpawn(car.GetComponent<CarBehavior>().GetPlayer(), pos, forceOnStart, moveCar, car.GetComponent<CarBehavior>()));
        }
        else
        {
            StartCoroutine(TryToSpawn(car.GetComponent<CarBehavior>().GetPlayer(), pos, forceOnStart));
        }
        if (!moveCar)
        {
            RemoveCar(car.gameObject, 0f);
        }
        
    }

    /// <summary>
    /// The delay argument plays no part here; the car leaves the cars list and the removal callback
    /// fires at once, while the object itself fades out over about one second.
    /// </summary>
    protected override void RemoveCar(GameObject car, float delay)
    {
        var carBehavior = car.GetComponent<CarBehavior>();
        cars.Remove(carBehavior);
        OnCarRemoved(carBehavior);
        StartCoroutine(DelayCarDestruction(car));
    }

    private IEnumerator DelayCarDestruction(GameObject car)
    {
        // Renderers are collected before the CarBehavior is destroyed. Alpha drops from 1 by the
        // scaled frame time until it reaches 0, and each renderer is null-checked because children
        // may be destroyed during the fade.
        var rends = car.GetComponentsInChildren<SpriteRenderer>();
        Destroy(car.GetComponent<CarBehavior>());
        float t = 1f;
        while (t > 0)
        {
            for (int i = 0; i < rends.Length; i++)
            {
                if (rends[i] != null)
                {
                    Color temp = rends[i].color;
                    temp.a = t;
                    rends[i].color = temp;
                }
            }

            t -= Time.deltaTime;
            yield return null;
        }

        // The object may already be gone by the end of the fade, hence the check before Destroy.
        if (car != null)
        {
            Destroy(car);
        }
    }

    protected override void RestartRound()
    {
        base.RestartRound();
        // Mission and challenge setup run after the base restart on every round, so their changes
        // to the score counter and timer are applied again each time.
        spawnedEnemies = 0;
        if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            SetupMission();
            
        }
        if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth)
        {
            SetupKoth();
        }
        _roundStartTime = DateTime.Now;
        _ballSpawnTime = DateTime.Now;
        HandleFootballSoundReset();
    }

    protected void HandleFootballSoundReset()
    {
        AudioManager.Instance.ChangeMusicTo(mapScript.theme);

        // The scene object's AudioSource is reused, and one is added if none exists. The crowd
        // loop is routed to the first mixer group matching "CarEngine", so it follows that group's
        // volume.
        _crowdLoop = GetComponent<AudioSource>();
        if (_crowdLoop == null)
        {
            gameObject.AddComponent<AudioSource>();
            _crowdLoop = GetComponent<AudioSource>();
        }
        _crowdLoop.clip = AudioManager.Instance.GetAudioClip("Crowd_BasicLoop");
        _crowdLoop.volume = 0.8f;
        _crowdLoop.loop = true;
        _crowdLoop.playOnAwake = false;
        _crowdLoop.outputAudioMixerGroup = AudioManager.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        _crowdLoop.Play();
    }

    private void HandleHitsFootball()
    {
        if (_p1Goal)
        {
            bool gameEnd = false;

            // The match ends when player 1's score reaches matchLength. For any other goal the
            // goal menu is prepared for the next round.
            if (_gman.footballScore1 >= _gman.matchLength)
            {
                gameEnd = true;
                player1Won = true;
                
                var carName = _gman.GetCar(_gman.ActiveP1Car).nameKey;
                AnalyticsController.Event("Car " + carName, new[] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "1" } });
                EndGame();
            }
            else
            {
                var gameUI = FindObjectOfType<GameUI>();
                // PlayerPrefs.GetInt returns 0 when a key is missing, so only a stored -1 counts
                // as continuous matches being off. The goal menu opens after 0.25 seconds through
                // ActivateGoalMenu and stays off in continuous matches outside missions, daily
                // challenges and motorsports maps.
                if (PlayerPrefs.GetInt("ContinousMatchesEnabled") == -1 ||
                    _gman.matchSettings.gameMode == Utils.GameMode.FootballMission ||
                    _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth ||
                    mapScript.theme == Utils.LevelTheme.MotorSports)
                {
                    gameUI.panel1PControls.SetActive(false);
                    gameUI.panel2PControls.SetActive(false);
                    Invoke("ActivateGoalMenu", 0.25f);
                    gameUI.blockBackButton = true;
                }

                var goalText = gameUI.GoalMenu.transform.Find("GoalText").GetComponent<Text>();
                // The goal text colour is set from RGB 67, 167, 248 on a 0–255 scale, and the
                // label key then decides the text.
                goalText.color = new Color(67f / 255f, 167f / 255f, 248f / 255f);

                // Against an AI opponent the headline is picked at random; in local two-player
                // games it always names the blue side.
                if (_gman.matchSettings.p2AIOn)
                {
                    SetRandomGoalText(1);
                }
                else
                {
                    gameUI.GoalMenu.transform.Find("GoalText").GetComponent<LocalizedLabel>().SetKey("blue_scores");
                }

                // Check if should display replay
                if (!SingletonBase<RecordingManager>.Instance.IsSupported())
                {
                    Debug.Log("Disabling Replay UI");
                    var txt = gameUI.GoalMenu.transform.Find("WatchReplayText").GetComponent<Text>();
                    if (txt != null)
                    {
                        txt.color = new Color(1, 1, 1, 0);
                    }
                    gameUI.GoalMenu.transform.Find("Buttons").transform.Find("WatchReplay").gameObject.SetActive(false);
                }
            }

            // The scored event always fires, with the final-goal flag, after the menu or
            // end-of-game handling.
            OnPlayerScored(1, _gman.footballScore1, gameEnd);

            player1Won = gameEnd;
            _p1Goal = false;
        }
        else if (_p2Goal)
        {
            bool gameEnd = false;

            if (_gman.footballScore2 >= _gman.matchLength)
            {
                gameEnd = true;
                // Both branches log the analytics event under player 1's car, with value 0 when
                // the opponent wins the match.
                var carName = _gman.GetCar(_gman.ActiveP1Car).nameKey;
                AnalyticsController.Event("Car " + carName, new[] { "Game", "Ended"},new Dictionary<string, string>{{"value", "0"}});
                EndGame();
            }
            else
            {
                var gameUI = FindObjectOfType<GameUI>();
                if (PlayerPrefs.GetInt("ContinousMatchesEnabled") == -1 ||
                    _gman.matchSettings.gameMode == Utils.GameMode.FootballMission ||
                    _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth ||
                    mapScript.theme == Utils.LevelTheme.MotorSports)
                {
                    gameUI.panel1PControls.SetActive(false);
                    gameUI.panel2PControls.SetActive(false);
                    Invoke("ActivateGoalMenu", 0.25f);
                    gameUI.blockBackButton = true;
                }

                var goalText = gameUI.GoalMenu.transform.Find("GoalText").GetComponent<Text>();
                // The goal text colour is set from RGB 255, 44, 51 on a 0–255 scale.
                goalText.color = new Color(1f, 44f / 255f, 51f / 255f);

                if (_gman.matchSettings.p2AIOn)
                {
                    SetRandomGoalText(2);
                }
                else
                {
                    gameUI.GoalMenu.transform.Find("GoalText").GetComponent<LocalizedLabel>().SetKey("red_scores");
                }

                // Check if should display replay
                print("PlayerPrefs: " + PlayerPrefs.GetInt("EveryplayEnabled"));
                if (!SingletonBase<RecordingManager>.Instance.IsSupported())
                {
                    Debug.Log("Disabling Replay UI");
                    var txt = gameUI.GoalMenu.transform.Find("WatchReplayText").GetComponent<Text>();
                    if (txt != null)
                    {
                        txt.color = new Color(1, 1, 1, 0);
                    }
                    gameUI.GoalMenu.transform.Find("Buttons").transform.Find("WatchReplay").gameObject.SetActive(false);
                }
            }

            OnPlayerScored(2, _gman.footballScore2, gameEnd);
            _p2Goal = false;
        }
    }

    /// <summary>
    /// Picks a random localization key for the goal headline. For player 1 on a Football-theme map
    /// the list has six keys, each with a one-in-six chance; on motorsports maps it has three.
    /// Player 2 gets two or three keys.
    /// </summary>
    private void SetRandomGoalText(int player)
    {
        var gameUI = FindObjectOfType<GameUI>();
        var txt = String.Empty;
        if (player == 1)
        {
            var list = new List<string>();
            list.Add("wow");
            list.Add("awesome");
            list.Add("blue_scores");
            if (mapScript.theme == Utils.LevelTheme.Football)
            {
                list.Add("nice_goal");
                list.Add("goal");
            }
            if (mapScript.theme != Utils.LevelTheme.MotorSports)
            {
                list.Add("great_shot");
            }
            var randomNumber = Random.Range(0, list.Count);
            txt = list[randomNumber];
        }
        else
        {
            var list = new List<string>();
            list.Add("red_scores");
            list.Add("whoops");
            if (mapScript.theme == Utils.LevelTheme.Football)
            {
                list.Add("goal");
            }
            var randomNumber = Random.Range(0, list.Count);
            txt = list[randomNumber];
        }

        gameUI.GoalMenu.transform.Find("GoalText").GetComponent<LocalizedLabel>().SetKey(txt);
    }

    private void ActivateGoalMenu()
    {
        var gameUI = FindObjectOfType<GameUI>();
        gameUI.GoalMenu.SetActive(true);
    }

    /// <summary>
    /// Mission variant of goal handling: the goal menu opens at once instead of after 0.25 seconds,
    /// and the headline is always picked at random.
    /// </summary>
    private void HandleHitsFootballMission()
    {
        if (_p1Goal)
        {
            bool gameEnd = false;

            if (_gman.footballScore1 >= _gman.matchLength)
            {
                gameEnd = true;
                player1Won = true;
                var carName = _gman.GetCar(_gman.ActiveP1Car).nameKey;
                AnalyticsController.Event("Car " + carName, new[] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "1" } });
                EndGame();
            }
            else
            {
                var gameUI = FindObjectOfType<GameUI>();
                if (PlayerPrefs.GetInt("ContinousMatchesEnabled") == -1 ||
                    _gman.matchSettings.gameMode == Utils.GameMode.FootballMission ||
                    _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth ||
                    mapScript.theme == Utils.LevelTheme.MotorSports)
                {
                    gameUI.GoalMenu.SetActive(true);
                    gameUI.panel1PControls.SetActive(false);
                    gameUI.panel2PControls.SetActive(false);
                    gameUI.blockBackButton = true;
                }

                var goalText = gameUI.GoalMenu.transform.Find("GoalText").GetComponent<Text>();
                goalText.color = new Color(67f / 255f, 167f / 255f, 248f / 255f);

                SetRandomGoalText(1);

                print("PlayerPrefs: " + PlayerPrefs.GetInt("EveryplayEnabled"));

                // Check if should display replay
                if (!SingletonBase<RecordingManager>.Instance.IsSupported())
                {
                    Debug.Log("Disabling Replay UI");
                    var txt = gameUI.GoalMenu.transform.Find("WatchReplayText").GetComponent<Text>();
                    if (txt != null)
                    {
                        txt.color = new Color(1, 1, 1, 0);
                    }
                    gameUI.GoalMenu.transform.Find("Buttons").transform.Find("WatchReplay").gameObject.SetActive(false);
                }
            }

            OnPlayerScored(1, _gman.footballScore1, gameEnd);
            _p1Goal = false;
        }
        else if (_p2Goal)
        {
            bool gameEnd = false;

            // In missions where foundFlawless is set, any goal by player 2 ends the game whatever
            // the score.
            if (_gman.foundFlawless)
            {
                gameEnd = true;
                var carName = _gman.GetCar(_gman.ActiveP1Car).nameKey;
                AnalyticsController.Event("Car " + carName, new[] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "0" } });
                EndGame();
            }
            else if (_gman.footballScore2 >= _gman.matchLength)
            {
                gameEnd = true;
                var carName = _gman.GetCar(_gman.ActiveP1Car).nameKey;
                AnalyticsController.Event("Car " + carName, new[] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "0" } });
                EndGame();
            }
            else
            {
                var gameUI = FindObjectOfType<GameUI>();
                if (PlayerPrefs.GetInt("ContinousMatchesEnabled") == -1 || _gman.matchSettings.gameMode == Utils.GameMode.FootballMission || _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth || mapScript.theme == Utils.LevelTheme.MotorSports)
                {
                    gameUI.GoalMenu.SetActive(true);
                    gameUI.panel1PControls.SetActive(false);
                    gameUI.panel2PControls.SetActive(false);
                    gameUI.blockBackButton = true;
                }

                var goalText = gameUI.GoalMenu.transform.Find("GoalText").GetComponent<Text>();
                goalText.color = new Color(1f, 44f / 255f, 51f / 255f);

                SetRandomGoalText(2);
                print("PlayerPrefs: " + PlayerPrefs.GetInt("EveryplayEnabled"));

                // Check if should display replay
                if (!SingletonBase<RecordingManager>.Instance.IsSupported())
                {
                    Debug.Log("Disabling Replay UI");
                    var txt = gameUI.GoalMenu.transform.Find("WatchReplayText").GetComponent<Text>();
                    if (txt != null)
                    {
                        txt.color = new Color(1, 1, 1, 0);
                    }
                    gameUI.GoalMenu.transform.Find("Buttons").transform.Find("WatchReplay").gameObject.SetActive(false);
                }
            }

            OnPlayerScored(2, _gman.footballScore2, gameEnd);
            _p2Goal = false;
        }
    }

    /// <summary>
    /// In daily challenges any goal ends the run. The score comes from items collected, elapsed
    /// time in hundredths or raw distance, depending on the challenge, and the challenge's own
    /// isBetterThan delegate decides which direction counts as better.
    /// </summary>
    private void HandleHitsFootballKoth()
    {
        if (_p1Goal || _p2Goal)
        {
            var dailyChallenge = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge();
            // The previous best is copied before currentKothScore can be overwritten below.
            SingletonBase<GameManager>.Instance.oldKothScore = _gman.PlayerData.currentKothScore;

            var newScore = itemsCollected;
            if (dailyChallenge.scoreIsTime)
            {
                // Time is stored in hundredths and truncated, so 12.345 seconds becomes 1234.
                newScore = (int)(_gameTimer * 100);
            }
            if (dailyChallenge.scoreIsLength)
            {
                newScore = (int)_length;
            }

            if (dailyChallenge.isBetterThan.Invoke(newScore, _gman.PlayerData.currentKothScore))
            {
                // Each star gained over the previous best grants one reward type not yet earned,
                // chosen at random and removed from the pool. Going from 1 to 3 stars with nothing
                // earned gives two different rewards out of three; the pool size caps the count.
                if (dailyChallenge.getStars.Invoke(_gman.PlayerData.currentKothScore) != dailyChallenge.getStars.Invoke(newScore))
                {
                    if (!_gman.PlayerData.kothCoins || !_gman.PlayerData.kothTickets || !_gman.PlayerData.kothUpgradePoints)
                    {
                        var difference = dailyChallenge.getStars.Invoke(newScore) - dailyChallenge.getStars.Invoke(_gman.PlayerData.currentKothScore);
                        var possibleAwards = new List<string>();
                        if (!_gman.PlayerData.kothTickets)
                        {
                            possibleAwards.Add("tickets");
                        }
                        if (!_gman.PlayerData.kothCoins)
                        {
                            possibleAwards.Add("coins");
                        }
                        if (!_gman.PlayerData.kothUpgradePoints)
                        {
                            possibleAwards.Add("upgrades");
                        }
                        while (difference > 0 && possibleAwards.Count > 0)
                        {
                            var random = Random.Range(0, possibleAwards.Count);
                            if (possibleAwards[random] == "tickets")
                            {
                                SingletonBase<GameManager>.Instance.kothChallengeManager.AwardTickets = true;
                            }
                            else if (possibleAwards[random] == "coins")
                            {
                                SingletonBase<GameManager>.Instance.kothChallengeManager.AwardCoins = true;
                            }
                            else
                            {
                                SingletonBase<GameManager>.Instance.kothChallengeManager.AwardUpgradePoints = true;
                            }
                            possibleAwards.RemoveAt(random);
                            difference--;
                        }
                    }
                }
            }

            // A stored score of -1 or lower means none has been recorded, so any result is
            // accepted. The per-challenge high score and the leaderboard are updated only on a
            // first entry or a better result.
            if ((_gman.PlayerData.currentKothScore <= -1 || dailyChallenge.isBetterThan.Invoke(newScore, _gman.PlayerData.currentKothScore)))
            {
                _gman.PlayerData.currentKothScore = newScore;

                if (!_gman.PlayerData.kothHighScores.ContainsKey(dailyChallenge.id))
                {
                    _gman.PlayerData.kothHighScores.Add(dailyChallenge.id, newScore);
                    _gman.GetLeaderBoard.ReportScore(newScore, dailyChallenge.leaderboardIdAndroid);
                }
                else
                {
                    if (dailyChallenge.isBetterThan.Invoke(newScore, _gman.PlayerData.kothHighScores[dailyChallenge.id]))
                    {
                        _gman.PlayerData.kothHighScores[dailyChallenge.id] = newScore;
                        _gman.GetLeaderBoard.ReportScore(newScore, dailyChallenge.leaderboardIdAndroid);
                    }
                }
            }

            EndGame();

            // The run is always reported as a final goal for player 1, whichever flag was set.
            OnPlayerScored(1, _gman.footballScore1, true);
            _p2Goal = false;
            _p1Goal = false;
        }
    }

    /// <summary>
    /// Sends goal handling to the variant for the current mode; in other modes the goal flags are
    /// left untouched.
    /// </summary>
    protected override void HandleHits()
    {
        if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
        {
            HandleHitsFootball();
        }
        else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            HandleHitsFootballMission();
        }
        else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth)
        {
            HandleHitsFootballKoth();
        }
    }

    protected override void EndGame()
    {
        // gameEnded is set before the base EndGame runs. From then on Update and CollectItem
        // return early, and sudden-death scheduling is off.
        _scoreCounter.suddenDeathNow = false;
        _gman.gameEnded = true;
        _gameUI.blockBackButton = true;
        base.EndGame();
        SingletonBase<RecordingManager>.Instance.LateStopRecording(0.3f);
        var roundRunTime = DateTime.Now - _roundStartTime;
        AnalyticsController.Event("RoundTime", new[] { "Round" }, new Dictionary<string, string> { { "value", roundRunTime.TotalSeconds.ToString() } });

        var matchSettings = _gman.matchSettings;
        if (matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            if (player1Won)
            {
                // A missing mission entry is created as Unplayed first, so the indexer below
                // always finds a key. A win marks it Played, moves gamePhase from 2 to 3 only
                // once, and saves.
                if (!_gman.PlayerData.MissionStates.ContainsKey(NewSportsMissionManager.Instance.CurrentMission.MissionID))
                {
                    _gman.PlayerData.MissionStates.Add(NewSportsMissionManager.Instance.CurrentMission.MissionID, new MissionDataObject(MissionDataObject.MissionStateEnum.Unplayed));
                }

                _gman.PlayerData.MissionStates[NewSportsMissionManager.Instance.CurrentMission.MissionID].MissionState = MissionDataObject.MissionStateEnum.Played;

                if (_gman.PlayerData.gamePhase == 2)
                {
                    _gman.PlayerData.gamePhase += 1;
                    AnalyticsManager.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
                }

                _gman.SaveGame();
                AnalyticsManager.Instance.LogMissionEvent(AnalyticsManager.MissionEvent.Won ,NewSportsMissionManager.Instance.GetCurrentMission().MissionID);
            }
            else
            {
                AnalyticsManager.Instance.LogMissionEvent(AnalyticsManager.MissionEvent.Lost, NewSportsMissionManager.Instance.GetCurrentMission().MissionID);
            }
        }

        if (matchSettings.gameMode == Utils.GameMode.Tournament)
        {
            // Stores 1 for a player 1 win and 2 for anything else, including a game that ended
            // without player 1 reaching the score limit.
            _gman.PlayerData.pendingTournamentMatchResult = player1Won ? 1 : 2;
        }
    }

    protected virtual void ShowInterstitial()
    {

    }

    /// <summary>
    /// Finds a free spot near initialPoint by probing a 30-unit circle against cars, helmets,
    /// floating vehicles, balls and level geometry. The initial point is returned at once if clear.
    /// </summary>
    private Vector3 GetSpawnPointForCar(Vector3 initialPoint, int player)
    {
        var spawnPoint = initialPoint;

        // check if initial spawn point is available
        var Mask = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle")) | (1 << LayerMask.NameToLayer("Football")) | (1 << LayerMask.NameToLayer("Level"));
        var scan = Physics2D.OverlapCircleAll(spawnPoint, 30.0f, Mask);

        if (scan.Length == 0)
        {
            return spawnPoint;
        }

        if (spawnOffsets == null)
        {
            spawnOffsets = new Vector3[15];

            spawnOffsets[0] = new Vector3(-70f, 0f, 0f);
            spawnOffsets[1] = new Vector3(70f, 0f, 0f);
            spawnOffsets[2] = new Vector3(70f, 70f, 0f);
            spawnOffsets[3] = new Vector3(-70f, 70f, 0f);
            spawnOffsets[4] = new Vector3(0f, 30f, 0f);

            spawnOffsets[5] = new Vector3(-30f, 0f, 0f);
            spawnOffsets[6] = new Vector3(30f, 0f, 0f);
            spawnOffsets[7] = new Vector3(30f, 30f, 0f);
            spawnOffsets[8] = new Vector3(-30f, 30f, 0f);
            spawnOffsets[9] = new Vector3(0f, 90f, 0f);

            spawnOffsets[10] = new Vector3(-90f, 0f, 0f);
            spawnOffsets[11] = new Vector3(90f, 0f, 0f);
            spawnOffsets[12] = new Vector3(90f, 90f, 0f);
            spawnOffsets[13] = new Vector3(-90f, 90f, 0f);
            spawnOffsets[14] = new Vector3(0f, 90f, 0f);
        }

        int tryCount = 200;

        int subCount = 0;
        int step = 15;
        Vector3 addSpawn = Vector3.zero;

        // Each probe that fails moves up by the current step; after a fourth failure in a column,
        // the search moves 15 units sideways (right for player 1, left for player 2), drops y back
        // to 0 and grows the step by 3. Starting with step 15 the probes run (0,0), (0,15),
        // (0,30), (0,45), then (15,0), (15,18) and so on.
        while (tryCount > 0)
        {
            if (player == 1)
            {
                scan = Physics2D.OverlapCircleAll(spawnPoint + addSpawn, 30.0f, Mask);
                if (scan.Length == 0)
                {
                    return spawnPoint + addSpawn;
                }
                else
                {
                    if (subCount < 3)
                    {
                        addSpawn.y += step;
                        subCount++;
                    }
                    else if (subCount >= 3)
                    {
                        addSpawn.x += 15;
                        subCount = 0;
                        addSpawn.y = 0;
                        step += 3;
                    }
                }
            }

            if (player == 2)
            {
                scan = Physics2D.OverlapCircleAll(spawnPoint + addSpawn, 30.0f, Mask);
                if (scan.Length == 0)
                {
                    return spawnPoint + addSpawn;
                }
                else
                {
                    if (subCount < 3)
                    {
                        addSpawn.y += step;
                        subCount++;
                    }
                    else if (subCount >= 3)
                    {
                        addSpawn.x -= 15;
                        subCount = 0;
                        addSpawn.y = 0;
                        step += 3;
                    }

                }
            }

            tryCount--;
        }
        // After 200 failed probes the world origin is returned instead of a point near
        // initialPoint.
        return new Vector3(0f, 0f, 0f);
    }

    private IEnumerator TryToSpawn(int player, bool aiOn = false)
    {
        int car1 = _gman.matchSettings.p1Car;
        int car2 = _gman.matchSettings.p2Car;
        bool p1AI = _gman.matchSettings.p1AIOn;
        bool p2AI = _gman.matchSettings.p2AIOn;

        // When the fallen car was AI-controlled, the replacement for either side is AI-controlled
        // too.
        if (aiOn)
        {
            p1AI = true;
            p2AI = true;
        }

        Vector3 pos;
        if (player == 1)
        {
            pos = mapScript.SpawnPositionP1;
        }
        else
        {
            pos = mapScript.SpawnPositionP2;
        }

        // The spawn point is accepted whenever its x is a number. Otherwise the attempt repeats
        // after 0.3 seconds of unscaled time, so the wait also works during slow motion.
        while (true)
        {
            var newSpawnPoint = GetSpawnPointForCar(pos, player);

            if (!float.IsNaN(newSpawnPoint.x))
            {
                if (player == 1)
                {
                    LoadCar(car1, -1, 1, p1AI, newSpawnPoint);
                    _gman.Player1Jumped = false;
                }
                else
                {
                    LoadCar(car2, -1, 2, p2AI, newSpawnPoint);
                    _gman.Player2Jumped = false;
                }

                break;
            }

            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
        }
    }

    /// <summary>
    /// Respawns near pos and gives every rigidbody under the car's body parent the velocity
    /// forceOnStart. When moveCar is set and an old car is passed, that car is reused and moved
    /// instead of a new one being loaded.
    /// </summary>
    private IEnumerator TryToSpawn(int player, Vector3 pos, Vector3 forceOnStart = new Vector3(), bool moveCar = false, CarBehavior oldCar = null)
    {
        int car1 = _gman.matchSettings.p1Car;
        int car2 = _gman.matchSettings.p2Car;
        bool p1AI = _gman.matchSettings.p1AIOn;
        bool p2AI = _gman.matchSettings.p2AIOn;

        while (true)
        {
            var newSpawnPoint = GetSpawnPointForCar(pos, player);

            if (!float.IsNaN(newSpawnPoint.x))
            {
                CarBehavior newCar = null;

                if (player == 1)
                {
                    // iterate over each body part and add velocity
                    newCar = oldCar;
                    if (newCar == null || !moveCar)
                    {
                        newCar = LoadCar(car1, -1, 1, p1AI, newSpawnPoint);
                    }
                    
                    // forceOnStart is assigned as velocity, not added as a force, and is applied
                    // to each sibling of the body that has a Rigidbody2D.
                    for (int i = 0; i < newCar.Body.transform.parent.childCount; i++)
                    {
                        var carRigidbody = newCar.Body.transform.parent.GetChild(i).GetComponent<Rigidbody2D>();
                        if (carRigidbody != null)
                        {
                            carRigidbody.velocity = forceOnStart;
                        }
                    }

                    _gman.Player1Jumped = false;
                }
                else
                {
                    newCar = oldCar;
                    if (newCar == null || !moveCar)
                    {
                        newCar = LoadCar(car2, -1, 2, p2AI, newSpawnPoint);
                    }
                    

                    // iterate over each body part and add velocity
                    for (int i = 0; i < newCar.Body.transform.parent.childCount; i++)
                    {
                        var carRigidbody = newCar.Body.transform.parent.GetChild(i).GetComponent<Rigidbody2D>();
                        if (carRigidbody != null)
                        {
                            carRigidbody.velocity = forceOnStart;
                        }
                    }
                    
                    _gman.Player2Jumped = false;
                }

                // A reused car is moved to the free spot only after its velocity is set.
                if (moveCar && newCar != null)
                {
                    newCar.MoveCarTo(newSpawnPoint);
                }

                break;
            }

            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
        }
    }

    /// <summary>
    /// Records who scored for HandleHits and reports time since the last goal or round start.
    /// gameTime is set to -10 so sudden death stays off and falls are ignored until the next round
    /// begins. The ball explodes after 0.3 seconds here, compared with 0.8 in the other modes.
    /// </summary>
    private void GoalScoredFootball(int player)
    {
        if (player == 1)
        {
            _p1Goal = true;
        }
        else if (player == 2)
        {
            _p2Goal = true;
        }

        var ballRunTime = DateTime.Now - _ballSpawnTime;
        AnalyticsController.Event("GoalTime", new[] { "Round" }, new Dictionary<string, string> { { "value", ballRunTime.TotalSeconds.ToString() } });
        _ballSpawnTime = DateTime.Now;
        gameTime = -10f;
        suddenDeathStarted = false;
        suddenDeathAlarmStarted = false;

        _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.3f));
        _hideBallWithDelayRoutine = StartCoroutine(HideBallWithDelay(0.8f));

        PlayGoalSoundEffects();

        // Slow motion runs for 1 second on every goal, including the last.
        _gman.StartSloMo(1f);
    }

    private void GoalScoredFootballMission(int player)
    {
        if (player == 1)
        {
            _p1Goal = true;
        }
        else if (player == 2)
        {
            _p2Goal = true;
        }
        var ballRunTime = DateTime.Now - _ballSpawnTime;
        AnalyticsController.Event("GoalTime", new[] { "Round" }, new Dictionary<string, string> { { "value", ballRunTime.TotalSeconds.ToString() } });
        _ballSpawnTime = DateTime.Now;
        gameTime = -10f;
        suddenDeathStarted = false;
        suddenDeathAlarmStarted = false;

        _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.8f));
        _hideBallWithDelayRoutine = StartCoroutine(HideBallWithDelay(0.8f));

        PlayGoalSoundEffects();

        _gman.StartSloMo(1f);
    }

    /// <summary>
    /// Same as the football variant except that no goal-time analytics event is sent.
    /// </summary>
    private void GoalScoredFootballKoth(int player)
    {
        if (player == 1)
        {
            _p1Goal = true;
        }
        else if (player == 2)
        {
            _p2Goal = true;
        }

        var ballRunTime = DateTime.Now - _ballSpawnTime;
        _ballSpawnTime = DateTime.Now;
        gameTime = -10f;
        suddenDeathStarted = false;
        suddenDeathAlarmStarted = false;

        _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.8f));
        _hideBallWithDelayRoutine = StartCoroutine(HideBallWithDelay(0.8f));

        PlayGoalSoundEffects();

        _gman.StartSloMo(1f);
    }

    /// <summary>
    /// Entry point for goal triggers; in modes not listed here a goal does nothing.
    /// </summary>
    public virtual void GoalScored(int player)
    {
        if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
        {
            GoalScoredFootball(player);
        }
        else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            GoalScoredFootballMission(player);
        }
        else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth)
        {
            GoalScoredFootballKoth(player);
        }
    }
    public void CollectItem()
    {
        // Items picked up after the game ends or while the goal menu is open are ignored.
        if (_gman.gameEnded || _gameUI.GoalMenu.activeSelf)
        {
            return;
        }

        if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            itemsCollected++;
            // With a target set the HUD shows progress, and reaching it gives player 1 the
            // deciding goal. With a target of 3, the third item triggers ScoreForPlayer(1).
            // Without a target only the running count is shown.
            if (_scoreCounter.trophiesToCollect > 0)
            {
                _gameUI._hudUiScript.SetCollectionAmount(itemsCollected, _scoreCounter.trophiesToCollect);
                if (itemsCollected >= _scoreCounter.trophiesToCollect)
                {
                    _scoreCounter.ScoreForPlayer(1, true);
                }
            }
            else
            {
                _gameUI._hudUiScript.SetCollectionAmount(itemsCollected);
            }
        }
        else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth)
        {
            itemsCollected++;
            if (_scoreCounter.trophiesToCollect > 0)
            {
                _gameUI._hudUiScript.SetCollectionAmount(itemsCollected, _scoreCounter.trophiesToCollect);
                if (itemsCollected >= _scoreCounter.trophiesToCollect)
                {
                    _scoreCounter.ScoreForPlayer(1, true);
                }
            }
            else
            {
                _gameUI._hudUiScript.SetCollectionAmount(itemsCollected);
            }
        }
    }
    private IEnumerator SpawnSuddenDeathBalls()
    {
        // The launcher is told the delay first, and after the same 5 seconds the first ball spawns
        // only if sudden death was not cancelled while waiting.
        _scoreCounter.ballLauncher.GetComponent<BallLauncher>().StartDelayedSuddenDeath(5f);

        yield return new WaitForSeconds(5f);

        if (suddenDeathStarted)
        {
            GameObject newball;
            // A stored -1 for special balls gives classic balls, except in missions and daily
            // challenges, which always use the sudden-death ball type.
            if (PlayerPrefs.GetInt("SpecialBallsEnabled") == -1 && _gman.matchSettings.gameMode != Utils.GameMode.FootballMission && _gman.matchSettings.gameMode != Utils.GameMode.FootballKoth)
            {
                newball = _scoreCounter.SpawnBall(Football.BallType.Classic);
            }
            else
            {
                newball = _scoreCounter.SpawnBall(Football.BallType.SuddenDeath);
            }

            _scoreCounter.spawnedSuddenDeathBalls.Add(newball);
        }
        // Every ball is added to spawnedSuddenDeathBalls, which Update counts against the cap and
        // which the cleanup methods destroy.
        while (suddenDeathStarted)
        {
            GameObject newball;
            if (PlayerPrefs.GetInt("SpecialBallsEnabled") == -1 && _gman.matchSettings.gameMode != Utils.GameMode.FootballMission && _gman.matchSettings.gameMode != Utils.GameMode.FootballKoth)
            {
                newball = _scoreCounter.SpawnBall(Football.BallType.Classic);
            }
            else
            {
                newball = _scoreCounter.SpawnBall(Football.BallType.SuddenDeath);
            }

            _scoreCounter.spawnedSuddenDeathBalls.Add(newball);
            yield return new WaitForSeconds(SuddenDeathBallInterval);
        }


    }
    protected override void UpdatePlayerStatistics()
    {
        // Do not UPDATE PLAYER STATISTICS FOR FOOTBALL
        return;
    }

    /// <summary>
    /// Chooses goal sounds by map theme: a theme horn or buzzer plus one of two crowd cheers, or
    /// the victory crowd once either score has reached matchLength. Themes not listed get crowd
    /// sounds only.
    /// </summary>
    protected void PlayGoalSoundEffects()
    {
        if (mapScript.theme == Utils.LevelTheme.Football || mapScript.theme == Utils.LevelTheme.AmericanFootball)
        {
            bool gameEnd = false;
            if (_gman.footballScore1 >= _gman.matchLength || _gman.footballScore2 >= _gman.matchLength)
            {
                gameEnd = true;
            }
            if (!gameEnd)
            {
                AudioManager.Instance.FXPlayOneShot("Goal_Horn_var2");
                AudioManager.Instance.PlayRandomFXOneShot(new[] { "Crowd_Goal_01", "Crowd_Goal_02" });
            }
            else
            {
                AudioManager.Instance.FXPlayOneShot("Goal_Horn");
                AudioManager.Instance.FXPlayOneShot("Crowd_Victory");
            }
        }
        else if (mapScript.theme == Utils.LevelTheme.Icehockey)
        {
            bool gameEnd = false;
            if (_gman.footballScore1 >= _gman.matchLength || _gman.footballScore2 >= _gman.matchLength)
            {
                gameEnd = true;
            }
            if (!gameEnd)
            {
                AudioManager.Instance.FXPlayOneShot("ice_hockey_goal_buzzer");
                AudioManager.Instance.PlayRandomFXOneShot(new[] { "Crowd_Goal_01", "Crowd_Goal_02" });
            }
            else
            {
                AudioManager.Instance.FXPlayOneShot("ice_hockey_goal_buzzer");
                AudioManager.Instance.FXPlayOneShot("Crowd_Victory");
            }
        }
        else if (mapScript.theme == Utils.LevelTheme.Basketball || mapScript.theme == Utils.LevelTheme.StreetBasketball)
        {
            bool gameEnd = false;
            if (_gman.footballScore1 >= _gman.matchLength || _gman.footballScore2 >= _gman.matchLength)
            {
                gameEnd = true;
            }
            if (!gameEnd)
            {
                AudioManager.Instance.FXPlayOneShot("GoalHornBasketBall");
                AudioManager.Instance.PlayRandomFXOneShot(new[] { "Crowd_Goal_01", "Crowd_Goal_02" });
            }
            else
            {
                AudioManager.Instance.FXPlayOneShot("GoalHornBasketBall");
                AudioManager.Instance.FXPlayOneShot("Crowd_Victory");
            }
        }
        else
        {
            bool gameEnd = false;
            if (_gman.footballScore1 >= _gman.matchLength || _gman.footballScore2 >= _gman.matchLength)
            {
                gameEnd = true;
            }
            if (!gameEnd)
            {
                AudioManager.Instance.PlayRandomFXOneShot(new[] { "Crowd_Goal_01", "Crowd_Goal_02" });
            }
            else
            {
                AudioManager.Instance.FXPlayOneShot("Crowd_Victory");
            }
        }
    }

    protected IEnumerator ExplodeBallWithDelay(float delay)
    {
        // Nothing happens unless the main ball has a BallExplosion. Otherwise it explodes with
        // 4500 after the delay, is deactivated and is parked at the hidden position when one
        // exists.
        BallExplosion ballExplosion = _scoreCounter.ball.GetComponent<BallExplosion>();
        if (ballExplosion != null)
        {
            yield return new WaitForSeconds(delay);

            ballExplosion.Explode(4500f);


            _scoreCounter.ball.SetActive(false);
            if (_scoreCounter.ballHiddenPosition != null)
            {
                _scoreCounter.ball.transform.position = _scoreCounter.ballHiddenPosition.transform.position;
            }

            yield return new WaitForSeconds(0.1f); // "hide" the ball also for the ball spawner


            // Each sudden-death ball gets a smaller 500 explosion and is destroyed 0.1 seconds
            // after the previous one, so four live balls take about 0.4 seconds to clear. Slots
            // are set to null rather than removed.
            for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++)
            {
                if (_scoreCounter.spawnedSuddenDeathBalls[i] != null)
                {
                    BallExplosion be = _scoreCounter.spawnedSuddenDeathBalls[i].GetComponent<BallExplosion>();
                    if (be != null)
                    {
                        be.Explode(500f);
                    }
                    Destroy(_scoreCounter.spawnedSuddenDeathBalls[i]);
                    _scoreCounter.spawnedSuddenDeathBalls[i] = null;
                    yield return new WaitForSeconds(0.1f);
                }
            }


        }
    }

    protected IEnumerator HideBallWithDelay(float delay)
    {
        yield return null;
    }

    public void BallOutOfBounds()
    {
        _scoreCounter.RespawnBall();
    }

    /// <summary>
    /// Stores settings for both sides. Spawn positions are taken from the map's spawn points, moved
    /// 45 units outward and 45 up (left for player 1, right for player 2), and the helmet is left
    /// at -1.
    /// </summary>
    public void SetCars(int car1, int car2, Vector3 spawn1, Vector3 spawn2, bool p1AI, bool p2AI)
    {
        car1set = new carsettings();
        car2set = new carsettings();

        car1set.car = car1;
        car2set.car = car2;
        
        car1set.ai = p1AI;
        car2set.ai = p2AI;

        car1set.helmet = -1;
        car2set.helmet = -1;
        
        car1set.player = 1;
        car2set.player = 2;

        car1set.spawn = mapScript.SpawnPositionP1;
        car1set.spawn = car1set.spawn + new Vector3(-45, 45, 0);
        car2set.spawn = mapScript.SpawnPositionP2;
        car2set.spawn = car2set.spawn + new Vector3(45, 45, 0);
    }

    /// <summary>
    /// Adds one AI-controlled extra car per side, each at a free spot near its side's spawn point.
    /// </summary>
    public void CreateCarDoubles()
    {
        DuplicateCar(true);
        DuplicateCar(false);
    }

    /// <summary>
    /// Extra cars are always AI-controlled. Each call overwrites the stored reference, so
    /// DestroyCarDoubles reaches only the most recent double on each side.
    /// </summary>
    public void DuplicateCar(bool p1)
    {
        if (p1)
        {
            car1dup = LoadCar(_gman.matchSettings.p1Car, -1, 1, true, GetSpawnPointForCar(mapScript.SpawnPositionP1, 1)).gameObject;
        }
        else
        {
            car2dup = LoadCar(_gman.matchSettings.p2Car, -1, 2, true, GetSpawnPointForCar(mapScript.SpawnPositionP2, 2)).gameObject;
        }
    }

    public void DestroyCarDoubles()
    {
        // Both doubles are dereferenced without checks, so this expects CreateCarDoubles to have
        // run first.
        cars.Remove(car1dup.GetComponent<CarBehavior>());
        Destroy(car1dup);

        cars.Remove(car2dup.GetComponent<CarBehavior>());
        Destroy(car2dup);
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            SingletonBase<AnalyticsManager>.Instance.LogMissionEvent(AnalyticsManager.MissionEvent.Started, NewSportsMissionManager.Instance.GetCurrentMission().MissionID);
        }
    }

    /// <summary>
    /// Applies the current mission's settings to the score counter, timer and HUD. Parameters are
    /// strings: counts are parsed as integers, and two-part values are split on '_'. A setting type
    /// not handled here throws ArgumentOutOfRangeException, and malformed numbers make the parse
    /// calls throw.
    /// </summary>
    private void SetupMission()
    {
        var settings = SingletonBase<NewSportsMissionManager>.Instance.GetCurrentMission().MissionSettings;
        foreach (var missionSetting in settings)
        {
            SportsMissionSettingType missionSettingType = missionSetting.GetMissionSettingType;
            string missionSettingParameter = missionSetting.GetMissionSettingParameter;

            char splitter = '_';
            switch (missionSettingType)
            {
                case SportsMissionSettingType.CollectItems:
                    // The HUD starts at 0 of the target, and CollectItem is registered on the item
                    // collection when one exists.
                    _scoreCounter.trophiesToCollect = Int32.Parse(missionSettingParameter);
                    _gameUI.panelFootballModeUI.GetComponent<FootballModeUI>().HideStarCompletely();
                    _gameUI._hudUiScript.SetCollectionAmount(0, _scoreCounter.trophiesToCollect);
                    if (_scoreCounter.itemCollection != null)
                    {
                        _scoreCounter.itemCollection.AddDelegate(CollectItem);
                    }
                    break;
                case SportsMissionSettingType.ScoreP1_P2:
                    break;
                case SportsMissionSettingType.ScaleP1_P2:
                    break;
                case SportsMissionSettingType.CarAmountP1_P2:
                    // "2_3" gives one extra car for player 1 and two for player 2, since each side
                    // already has one car.
                    string[] CarAmount = missionSettingParameter.Split(splitter);
                    XVsY(Int32.Parse(CarAmount[0]), Int32.Parse(CarAmount[1]));
                    break;
                case SportsMissionSettingType.SuddenDeathAfterXSeconds:
                    // "0" starts sudden death at once and "-1" turns it off; any other value
                    // changes nothing here, and the mission's start time comes from
                    // matchSettings.suddenDeathTime in Update.
                    if (missionSettingParameter == "0")
                    {
                        SuddenDeathImmediately();
                    }

                    if (missionSettingParameter == "-1")
                    {
                        _scoreCounter.useSuddenDeath = false;
                    }
                    break;
                case SportsMissionSettingType.EndAfterTime_PlayerToWin:
                    string[] EndAfterTime_PlayerToWin = missionSettingParameter.Split(splitter);
                    // Only the seconds part is read here; Update reads the winning player from the
                    // last character of the same parameter when time runs out.
                    _gman.matchSettings.timer = float.Parse(EndAfterTime_PlayerToWin[0]); // Set Timer
                    _gameUI.panelFootballModeUI.GetComponent<FootballModeUI>().HideStarCompletely();
                    _gameUI._hudUiScript.usePulse = true;
                    break;
                case SportsMissionSettingType.CarsForP1:
                    break;
                case SportsMissionSettingType.CarsForP2:
                    break;
                case SportsMissionSettingType.FallingIsDeath_ForBoth:
                    _scoreCounter.fallMeansLosing = true;
                    break;
                case SportsMissionSettingType.ScoreIsCollectable:
                    _gman.matchSettings.scoreIsCollectable = true;
                    break;
                case SportsMissionSettingType.AIDifficulty:
                    break;
                case SportsMissionSettingType.NoEnemy:
                    _gameUI.panelFootballModeUI.GetComponent<FootballModeUI>().HideRedStars();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private void SetupKoth()
    {
        // Every challenge flag is cleared first so the previous round's challenge cannot carry
        // over; after that the challenge id switches on only the rules it needs.
        _scoreCounter.useSuddenDeath = false;
        _scoreCounter.enemyScoreEnds = false;
        _scoreCounter.scoreIsTime = false;
        _scoreCounter.scoreIsLength = false;
        _scoreCounter.fallMeansLosing = false;

        _scoreCounter.trophiesToCollect = -1;
        _gameUI._hudUiScript.usePulse = true;
        _gameUI.panelFootballModeUI.GetComponent<FootballModeUI>().HideStarCompletely();

        if (_scoreCounter.itemCollection != null)
        {
            _scoreCounter.itemCollection.AddDelegate(CollectItem);
        }

        var dailyChallenge = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge();
        // Ids without a case keep the cleared defaults, with no trophy target.
        switch (dailyChallenge.id)
        {
            case 0:
                _scoreCounter.scoreIsTime = true;
                _scoreCounter.useSuddenDeath = true;
                break;
            case 1:
                _gman.matchSettings.timer = 60f;
                _gameUI._hudUiScript.SetCollectionAmount(0);
                break;
            case 2:
                _gameUI._hudUiScript.SetCollectionAmount(0);
                _scoreCounter.enemyScoreEnds = true;
                break;
            case 3:
                _gman.matchSettings.timer = 30f;
                _gameUI._hudUiScript.SetCollectionAmount(0);
                break;
            case 4:
                _scoreCounter.scoreIsTime = true;
                _gman.matchSettings.timer = 30f;
                _scoreCounter.trophiesToCollect = 3;
                break;
            case 5:
                _scoreCounter.scoreIsTime = true;
                _scoreCounter.fallMeansLosing = true;
                break;
            case 6:
                _scoreCounter.scoreIsTime = true;
                _scoreCounter.trophiesToCollect = 20;
                break;
            case 7:
                _scoreCounter.scoreIsLength = true;
                break;
            case 8:
                _scoreCounter.scoreIsTime = true;
                break;
            case 9:
                _gman.matchSettings.timer = 60f;
                _gameUI._hudUiScript.SetCollectionAmount(0);
                break;
            case 10:
                _scoreCounter.scoreIsTime = true;
                _scoreCounter.fallMeansLosing = true;
                break;
            case 11:
                _scoreCounter.scoreIsTime = true;
                _scoreCounter.trophiesToCollect = 6;
                break;
            case 12:
                _scoreCounter.scoreIsLength = true;
                break;
            case 13:
                _scoreCounter.scoreIsLength = false;
                _scoreCounter.scoreIsTime = true; 
                break;
        }

        // A trophy target shows "0 of N" on the HUD. Time-scored challenges hide the collection
        // counter unless they have a target and turn off the timer pulse.
        if (_scoreCounter.trophiesToCollect > 0)
        {
            _gameUI._hudUiScript.SetCollectionAmount(0, _scoreCounter.trophiesToCollect);
        }
        if (_scoreCounter.scoreIsTime)
        {
            if (_scoreCounter.trophiesToCollect <= 0)
            {
                _gameUI._hudUiScript.HideCollection();
            }
            _gameUI._hudUiScript.usePulse = false;
        }
    }

    /// <summary>
    /// Gives player 2 x - 1 extra AI cars, with x capped at 10 on the lowest quality level, so a
    /// request of 15 there adds 9 cars.
    /// </summary>
    private void OneVsX(int x)
    {
        // Limit to 10 cars on the lowest quality level
        if (SingletonBase<QualitySettingsManager>.Instance.GetQualityLevel() == 0 && x > 10)
        {
            x = 10;
        }

        for (int i = 0; i < x - 1; i++)
        {
            DuplicateCar(false);
        }
    }

    private void SpecialBall(int ballType)
    {
        _scoreCounter.overrideBall = true;
        // The integer is cast straight to Football.BallType, so it must match one of that enum's
        // values.
        _scoreCounter.overrideBallWithThis = (Football.BallType)ballType;

    }

    private void SuddenDeathImmediately()
    {
        _scoreCounter.useSuddenDeath = true;
        _scoreCounter.suddenDeathNow = true;
    }

    /// <summary>
    /// Adds x - 1 extra AI cars to each side, so both end up with x cars.
    /// </summary>
    private void XVsX(int x)
    {
        for (int i = 0; i < x - 1; i++)
        {
            CreateCarDoubles();
        }
    }

    private void XVsY(int x, int y)
    {
        for (int i = 0; i < x - 1; i++)
        {
            DuplicateCar(true);
        }

        for (int i = 0; i < y - 1; i++)
        {
            DuplicateCar(false);
        }
    }

    /// <summary>
    /// Only timed missions can run out here. The check uses gameTime, which a goal sets to -10, not
    /// the base _gameTimer that Update compares against the same limit.
    /// </summary>
    public bool isOutOfTime()
    {
        if (_gman.matchSettings.timer > 0f && _gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            if (gameTime >= _gman.matchSettings.timer)
            {
                return true;
            }
        }

        return false;
    }

    public void HideTimer()
    {
        _gameUI._hudUiScript.Hide();
    }
}
