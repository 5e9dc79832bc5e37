/*
 * Runs one match scene. Start builds a round (level, background, background-screen camera, camera
 * placement and sudden-death timer) and leaves it paused until StartGame unpauses it. Each frame,
 * Update picks a per-mode routine that runs the subclass hit hook, advances the game and mission
 * timers, counts down sudden death and rotates what the background screen follows. FixedUpdate
 * frames the main camera around cars, balls, goals and the ball launcher; in motorsports it
 * follows the leading car and also scores against cars left too far behind. EndRound slows time
 * and then either ends the game or schedules RestartRound, which tears down and reloads the arena,
 * while static events report scores, state changes, cars and timer ticks to listeners.
 */
using System;
using System.Collections.Generic;
using Serializer;
using UnityEngine;
using Utils;

public partial class BaseScene : MonoBehaviour
{
    /// <summary>
    /// Particle prefab spawned at a helmet's position each time HelmetHit is called.
    /// </summary>
    [HideInInspector]
    public ParticleSystem helmetHitEffect;
    /// <summary>
    /// True from EndRound until the next RestartRound; the mission timer and sudden-death countdown
    /// stop acting while it is set.
    /// </summary>
    [HideInInspector]
    public bool roundOver;
    /// <summary>
    /// Arena component of the level container built by LoadLevel; CleanUpScene destroys it and sets
    /// this to null before the next level loads.
    /// </summary>
    [HideInInspector]
    public Arena mapScript;
    /// <summary>
    /// Time scale used during slow motion; Initialize turns an unset 0 into 1, and EndRound
    /// multiplies the restart delay by it.
    /// </summary>
    public float slowmotionSpeed;
    public float newRoundDelay;
    /// <summary>
    /// Helmet-hit flags for players 1 and 2, set by HelmetHit and read by the subclass HandleHits;
    /// UpdateClassic clears them every frame after HandleHits runs.
    /// </summary>
    protected bool _helmet1Hit;
    protected bool _helmet2Hit;
    /// <summary>
    /// AI helmets hit since the last clear, one entry per hit, so the same helmet can appear more
    /// than once.
    /// </summary>
    protected List<GameObject> _aiHelmetsHit;
    /// <summary>
    /// Mirrors the paused state set by Pause and Unpause; Retry reads it to decide whether to
    /// unpause.
    /// </summary>
    public bool _paused;
    /// <summary>
    /// Seconds left before sudden death. RestartRound sets it and HandleSuddenDeath lowers it by
    /// scaled frame time.
    /// </summary>
    protected float _suddenDeathTimer;
    /// <summary>
    /// Scaled seconds since the round started; RestartRound zeroes it, and the mission countdown is
    /// measured against it.
    /// </summary>
    protected float _gameTimer;
    protected float _length;
    protected ScoreCounter _scoreCounter;
    protected GameManager _gman;
    protected ArenaBackground _arenaBackgroundScript;
    protected GameObject _arenaForeGroundObj;
    protected GameObject _bgScreenObj;
    protected BgScreen _bgScreenScript;
    /// <summary>
    /// Copy of the global fixed step. StartSlowMotion and StopSlowMotion read the constant itself
    /// rather than this copy.
    /// </summary>
    protected float _originalFixedDeltaTime;
    /// <summary>
    /// Whether slow motion should be in force; Unpause re-applies the matching time scale from it.
    /// </summary>
    public bool _slowMotionActive;
    protected RoundSettings _roundSettings;
    protected bool _missionTimerEnabled;
    /// <summary>
    /// Game-timer value at which the mission countdown reaches zero, in the same scaled seconds as
    /// _gameTimer.
    /// </summary>
    protected float _missionEndTime;
    protected int _itemsCollected;
    protected Camera _levelCamera;
    protected int _currentGameDifficulty;
    /// <summary>
    /// Camera y used at round start: half the level height minus the resizer's target orthographic
    /// half-height, so the view's top edge lines up with the level top.
    /// </summary>
    protected float _cameraHeight;
    /// <summary>
    /// Horizontal gap in motorsports beyond which a trailing car gives the opponent a point; Start
    /// lowers it from 1000 to 850 on non-tablet screens.
    /// </summary>
    protected float maxDistanceBetweenPlayers;
    protected MotorSportsArena motorsportsArena;
    /// <summary>
    /// When set, the motorsports camera update returns at once; RestartRound clears it.
    /// </summary>
    protected bool haltCamera;
    /// <summary>
    /// Vertical step counter for motorsports respawns: each respawn goes 25 units higher, and the
    /// counter wraps to 0 once it passes 10.
    /// </summary>
    private int SpawnCounterY;
    private bool RunningExperiment;
    /// <summary>
    /// Counts down from 2, once per RestartRound, and stops at 0.
    /// </summary>
    protected int firstRound;
    private GameStateEvent gameState;
    /// <summary>
    /// Seconds left before the background screen switches to its next follow target; it is measured
    /// in unscaled time, since UpdateBgScreen gets real frame time.
    /// </summary>
    private float _timeUntilCameraTargetChange;
    /// <summary>
    /// Index of the background screen's current follow target. Football-style modes use 0 for the
    /// scene or a car and 1 for the ball. Other modes use 0 for the whole scene, 1 for player 1 and
    /// 2 for player 2.
    /// </summary>
    private int _cameraTarget;
    private GameObject _cameraTarget1;
    private GameObject _cameraTarget2;
    private bool _hasPriorityTarget;
    /// <summary>
    /// Set by RestartRound so that the first UpdateBgScreen of a round can start recorded playback
    /// once.
    /// </summary>
    private bool _viewRecording;


    /// <summary>
    /// Cars currently in play, in load order; LoadCar appends, RemoveCar and CleanUpCars remove,
    /// and both camera routines iterate it.
    /// </summary>
    public List<CarBehavior> cars { get; private set; }
    public bool LevelMirrored { get; set; }

    /// <summary>
    /// Field defaults are set here, before Awake: the SmoothDamp velocity state starts at rest, the
    /// motorsports gap starts at the tablet value, and two rounds are counted as first rounds.
    /// </summary>
    public BaseScene()
    {
        CameraVelocity = Vector3.zero;
        CameraYVelocity = Vector3.zero;
        maxDistanceBetweenPlayers = 1000f;
        firstRound = 2;
        gameState = GameStateEvent.GameStarted;
    }

    /// <summary>
    /// Static events are shared by every scene instance, so listeners stay subscribed across scene
    /// loads until they unsubscribe.
    /// </summary>
    public static event PlayerScoredEventHandler PlayerScored;

    public static event GameStateChangedEventHandler GameStateChanged;

    public static event CarAddedEventHandler CarAdded;

    public static event CarRemovedEventHandler CarRemoved;

    public static event SuddenDeathTimerEventHandler SuddenDeathTimerTick;

    public static event MissionTimerEventHandler MissionTimerTick;

    /// <summary>
    /// Lists are created in Awake so they exist before Start loads cars and before any HelmetHit
    /// call; the game manager is cached here too, since subclasses' OnEnable reads it before Start.
    /// </summary>
    protected virtual void Awake()
    {
        _gman = SingletonBase<GameManager>.Instance;
        cars = new List<CarBehavior>(2);
        _aiHelmetsHit = new List<GameObject>();
    }

    /// <summary>
    /// Order matters here: Initialize finds the camera and creates the background screen that
    /// RestartRound then replaces. The round is fully built and then frozen until StartGame
    /// unpauses it. The default gap of 1000 is kept only on tablet resolution.
    /// </summary>
    protected virtual void Start()
    {
        Initialize();
        RestartRound();
        Pause();
        TotalBackground totalBackground = (TotalBackground)FindObjectOfType(typeof(TotalBackground));
        if (!SingletonBase<GameManager>.Instance.IsTabletResolution())
            maxDistanceBetweenPlayers = 850;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Caches the game manager, the main camera (found by the MainCamera tag) and the start camera
    /// height, then creates the background-screen prefab, kept for every round, and finds its
    /// BgScreenCamera child.
    /// It also marks the game as not started until StartGame runs.
    /// </summary>
    protected virtual void Initialize()
    {
        SingletonBase<GameManager>.Instance.gameStarted = false;
        _gman = SingletonBase<GameManager>.Instance;
        _originalFixedDeltaTime = GlobalConstants.FixedDeltaTime;
        _levelCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        _cameraHeight = GlobalConstants.LevelHeightInPixels / 2f - _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight();
        if (slowmotionSpeed == 0)
            slowmotionSpeed = 1f;
        _bgScreenObj = (GameObject)Instantiate(Resources.Load("Scene/BgScreen"), Vector3.zero, Quaternion.identity);
        _bgScreenScript = _bgScreenObj.transform.Find("BgScreenCamera").GetComponent<BgScreen>();
    }

    /// <summary>
    /// Builds a bounding box from the car bodies, the main ball, the sudden-death balls, the goals
    /// or golf camera markers and the ball launcher. It clamps the box horizontally to the goal
    /// span plus a side margin, then eases the camera toward the box centre and eases the
    /// orthographic size toward half the larger side plus 20.
    /// </summary>
    private void UpdateLevelCameraPositionAndZoom()
    {
        // Start with an inverted box so the first object always sets all four edges.
        float left = 1000000f;
        float right = -1000000f;
        float top = -1000000f;
        float bottom = 1000000f;
        float fixedCameraOffset = 50f;
        foreach (CarBehavior carBehavior in cars)
        {
            if (carBehavior.Body.position.x < left)
                left = carBehavior.Body.position.x;
            if (carBehavior.Body.position.x > right)
                right = carBehavior.Body.position.x;
            if (carBehavior.Body.position.y > top)
                top = carBehavior.Body.position.y;
            // The bottom edge is pushed 50 units below each car, so the ground under the cars
            // stays in view.
            if (carBehavior.Body.position.y - fixedCameraOffset < bottom)
                bottom = carBehavior.Body.position.y - fixedCameraOffset;
        }
        float ballTopMargin = 25f;
        float ballBottomMargin = 25f;
        float ballLeftMargin = 25f;
        float ballRightMargin = 25f;
        // Each ball widens the box by 25 units on every side; sudden-death balls are only counted
        // while a main ball exists.
        if (_scoreCounter != null && _scoreCounter.ball != null)
        {
            if (_scoreCounter.ball.transform.position.x - ballLeftMargin < left)
                left = _scoreCounter.ball.transform.position.x - ballLeftMargin;
            if (_scoreCounter.ball.transform.position.x + ballRightMargin > right)
                right = _scoreCounter.ball.transform.position.x + ballRightMargin;
            if (_scoreCounter.ball.transform.position.y + ballTopMargin > top)
                top = _scoreCounter.ball.transform.position.y + ballTopMargin;
            if (_scoreCounter.ball.transform.position.y - ballBottomMargin < bottom)
                bottom = _scoreCounter.ball.transform.position.y - ballBottomMargin;

            // Extra balls only shape the framing while there are fewer than 20; at 20 or more they
            // are all ignored. Destroyed entries are skipped.
            if(_scoreCounter && _scoreCounter.spawnedSuddenDeathBalls != null && _scoreCounter.spawnedSuddenDeathBalls.Count < 20)
            {
                for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++)
                {
                    if (_scoreCounter.spawnedSuddenDeathBalls[i] == null)
                        continue;
                    if (_scoreCounter.spawnedSuddenDeathBalls[i].transform.position.x - ballLeftMargin < left)
                        left = _scoreCounter.spawnedSuddenDeathBalls[i].transform.position.x - ballLeftMargin;
                    if (_scoreCounter.spawnedSuddenDeathBalls[i].transform.position.x + ballRightMargin > right)
                        right = _scoreCounter.spawnedSuddenDeathBalls[i].transform.position.x + ballRightMargin;
                    if (_scoreCounter.spawnedSuddenDeathBalls[i].transform.position.y + ballTopMargin > top)
                        top = _scoreCounter.spawnedSuddenDeathBalls[i].transform.position.y + ballTopMargin;
                    if (_scoreCounter.spawnedSuddenDeathBalls[i].transform.position.y - ballBottomMargin < bottom)
                        bottom = _scoreCounter.spawnedSuddenDeathBalls[i].transform.position.y - ballBottomMargin;
                }
            }
        }
        // Goals and golf camera markers only stretch the box vertically, by 100 units each way;
        // their x values set goalLeft and goalRight, which later cap the horizontal span.
        float goalTopMargin = 100f;
        float goalBottomMargin = 100f;
        float goalLeft = 0.0f;
        float goalRight = 0.0f;
        if (mapScript.theme != LevelTheme.Golf)
        {
            if (_scoreCounter.blueGoal != null)
            {
                goalLeft = _scoreCounter.blueGoal.transform.position.x;
                if (_scoreCounter.blueGoal.transform.position.y + goalTopMargin > top)
                    top = _scoreCounter.blueGoal.transform.position.y + goalTopMargin;
                if (_scoreCounter.blueGoal.transform.position.y - goalBottomMargin < bottom)
                    bottom = _scoreCounter.blueGoal.transform.position.y - goalBottomMargin;
            }
            if (_scoreCounter.redGoal != null)
            {
                goalRight = _scoreCounter.redGoal.transform.position.x;
                if (_scoreCounter.redGoal.transform.position.y + goalTopMargin > top)
                    top = _scoreCounter.redGoal.transform.position.y + goalTopMargin;
                if (_scoreCounter.redGoal.transform.position.y - goalBottomMargin < bottom)
                    bottom = _scoreCounter.redGoal.transform.position.y - goalBottomMargin;
            }
        }
        else
        {
            if (_scoreCounter.cameraLeftPosition != null)
            {
                if (_scoreCounter.cameraLeftPosition.position.y + goalTopMargin > top)
                    top = _scoreCounter.cameraLeftPosition.position.y + goalTopMargin;
                if (_scoreCounter.cameraLeftPosition.position.y - goalBottomMargin < bottom)
                    bottom = _scoreCounter.cameraLeftPosition.position.y - goalBottomMargin;
            }
            if (_scoreCounter.cameraRightPosition != null)
            {
                if (_scoreCounter.cameraRightPosition.position.y + goalTopMargin > top)
                    top = _scoreCounter.cameraRightPosition.position.y + goalTopMargin;
                if (_scoreCounter.cameraRightPosition.position.y - goalBottomMargin < bottom)
                    bottom = _scoreCounter.cameraRightPosition.position.y - goalBottomMargin;
            }
        }
        // Camera markers can only widen the goal span outward: the left one wins if it lies
        // further left, the right one if it lies further right. With no goals or markers both stay
        // 0, so the span is clamped to plus or minus the side margin around x 0.
        if (_scoreCounter.cameraLeftPosition != null && _scoreCounter.cameraLeftPosition.position.x < goalLeft)
            goalLeft = _scoreCounter.cameraLeftPosition.position.x;
        if (_scoreCounter.cameraRightPosition != null && _scoreCounter.cameraRightPosition.position.x > goalRight)
            goalRight = _scoreCounter.cameraRightPosition.position.x;
        // The launcher is added to the box only while it has balls or has a delayed start pending.
        // Whenever a launcher exists, the box top is capped at 150 units above it.
        float launcherTopMargin = 150f;
        if (_scoreCounter.ballLauncher != null)
        {
            if (_scoreCounter.ballLauncher.GetComponent<BallLauncher>().HasBalls() || _scoreCounter.ballLauncher.GetComponent<BallLauncher>().DelayedStarted())
            {
                if (_scoreCounter.ballLauncher.transform.position.y > top)
                    top = _scoreCounter.ballLauncher.transform.position.y;
                if (_scoreCounter.ballLauncher.transform.position.y < bottom)
                    bottom = _scoreCounter.ballLauncher.transform.position.y;
                if (_scoreCounter.ballLauncher.transform.position.x < left)
                    left = _scoreCounter.ballLauncher.transform.position.x;
                if (_scoreCounter.ballLauncher.transform.position.x > right)
                    right = _scoreCounter.ballLauncher.transform.position.x;
            }
            if (top > _scoreCounter.ballLauncher.transform.position.y + launcherTopMargin)
                top = _scoreCounter.ballLauncher.transform.position.y + launcherTopMargin;
        }
        float goalDistance = Mathf.Abs(goalRight - goalLeft);
        float aspectRatio = Screen.width / (float)Screen.height;
        float sideMargin = 100f;
        float topPadding = 15f;
        // Screens wider than 3:2 get a 50-unit side margin instead of 100, and volleyball always
        // uses 50 with more top padding.
        if (aspectRatio > 1.5f)
            sideMargin = 50f;
        if (mapScript.theme == LevelTheme.Volleyball)
        {
            sideMargin = 50f;
            topPadding = 30f;
            if (left < goalLeft - sideMargin)
                left = goalLeft - sideMargin;
            if (right > goalRight + sideMargin)
                right = goalRight + sideMargin;
        }
        else
        {
            if (left < goalLeft - sideMargin)
                left = goalLeft - sideMargin;
            if (right > goalRight + sideMargin)
                right = goalRight + sideMargin;
        }
        top += topPadding;
        float targetX = (right + left) / 2f;
        float targetY = (top + bottom) / 2f;
        float deltaX = targetX - _levelCamera.transform.position.x;
        float deltaY = targetY - _levelCamera.transform.position.y;
        targetX = (right + left) / 2f;
        float smoothFactor = 0.03f;
        float yOffset = 0.5f;
        // Position smoothing time is 0.25 s, and the velocity is kept in CameraVelocity between
        // calls.
        _levelCamera.transform.position = Vector3.SmoothDamp(_levelCamera.transform.position, new Vector3(targetX, targetY, _levelCamera.transform.position.z), ref CameraVelocity, 0.25f);
        float sizeDelta = 100f - _levelCamera.orthographicSize;
        // Worked example: left -300, right 300, top 200, bottom -100 gives width 600 against
        // height 300, so the target half-size is 600/2 + 20 = 320.
        float targetSize = Mathf.Abs(right - left) > Mathf.Abs(top - bottom) ? Mathf.Abs(right - left) / 2f + 20f : Mathf.Abs(top - bottom) / 2f + 20f;
        // Size is eased with a separate SmoothDamp (0.4 s) on the y component, keeping its own
        // velocity in CameraYVelocity.
        _levelCamera.orthographicSize = Vector3.SmoothDamp(new Vector3(0.0f, _levelCamera.orthographicSize, 0.0f), new Vector3(0.0f, targetSize, 0.0f), ref CameraYVelocity, 0.4f).y;
    }

    /// <summary>
    /// Motorsports camera: frames a 300-unit window ending 150 units ahead of the leading car. Cars
    /// that fall too far behind give a point to the other player, and in football missions they are
    /// respawned behind the window. It also asks the arena to extend the track ahead of the leader.
    /// </summary>
    private void UpdateLevelCameraPositionAndZoomMotorSports()
    {
        bool trackLeadingCar = true;
        if (haltCamera)
            return;
        // The arena's MotorSportsArena child is looked up lazily, because RestartRound may not
        // have set it for every level.
        if (motorsportsArena == null)
            motorsportsArena = mapScript.GetComponentInChildren<MotorSportsArena>();
        float minX = 1000000f;
        float maxX = -1000000f;
        float maxY = -1000000f;
        float minY = 1000000f;
        List<CarBehavior> carsToRespawn = new List<CarBehavior>();
        int lastOutPlayer = 0;
        CarBehavior lastOutCar = null;
        CarBehavior leadingCar = null;
        float leadingX = float.NegativeInfinity;
        foreach (CarBehavior car in cars)
        {
            if (car.Body.position.x > leadingX)
            {
                leadingX = car.Body.position.x;
                leadingCar = car;
            }
            // maxX is replaced when a car plus the 150 offset is ahead of the current maxX, which
            // already includes that offset. minX is recomputed from maxX on every iteration, so after
            // the loop it is maxX - 300.
            if (car.Body.position.x + 150f > maxX)
                maxX = car.Body.position.x + 150f;
            minX = maxX - 300f;
            if (car.Body.position.y > maxY)
                maxY = car.Body.position.y;
            if (car.Body.position.y < minY)
                minY = car.Body.position.y;
        }
        if (trackLeadingCar)
        {
            foreach (CarBehavior car in cars)
            {
                // A car left of the window pulls minX back to itself only while it is within (gap
                // - 300) of maxX; beyond that minX stops at maxX - (gap - 300). Example with gap
                // 1000: leader at 1000 gives maxX 1150, and a car at 400 gives minX = 1150 - 700 =
                // 450.
                if (car.Body.position.x < minX)
                {
                    if (car.Body.position.x + (maxDistanceBetweenPlayers - 300f) > maxX)
                        minX = car.Body.position.x;
                }
                if (car.Body.position.x < minX)
                {
                    if (car.Body.position.x + (maxDistanceBetweenPlayers - 300f) < maxX)
                        minX = maxX - (maxDistanceBetweenPlayers - 300f);
                }
                // On tablets a car scores against itself when more than gap - 80 behind maxX: with
                // gap 1000 and maxX 1150, a car below x 230 does. This check runs on every physics
                // step while the car stays that far back. Player 1 falling back scores for player
                // 2; any other car scores for player 1.
                if (SingletonBase<GameManager>.Instance.IsTabletResolution())
                {
                    if (car.Body.position.x + (maxDistanceBetweenPlayers - 80f) < maxX)
                    {
                        if (car.GetPlayer() == 1)
                            _scoreCounter.ScoreForPlayer(2);
                        else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.FootballMission)
                        {
                            _scoreCounter.ScoreForPlayer(1);
                            // In football missions a car more than gap + 120 behind maxX is queued
                            // for respawn in addition to scoring.
                            if (car.Body.position.x + (maxDistanceBetweenPlayers + 120f) < maxX)
                                carsToRespawn.Add(car);
                        }
                        else
                            _scoreCounter.ScoreForPlayer(1);
                        lastOutPlayer = car.GetPlayer();
                        lastOutCar = car;
                    }
                }
                else if (car.Body.position.x + maxDistanceBetweenPlayers < maxX)
                {
                    if (car.GetPlayer() == 1)
                        _scoreCounter.ScoreForPlayer(2);
                    else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.FootballMission)
                        _scoreCounter.ScoreForPlayer(1);
                    else
                        _scoreCounter.ScoreForPlayer(1);
                    lastOutPlayer = car.GetPlayer();
                    lastOutCar = car;
                }
            }
            // The counter wraps before the respawn loop, so respawn heights range from 200 to 450.
            if (SpawnCounterY > 10)
                SpawnCounterY = 0;
            if (carsToRespawn.Count > 0)
            {
                // Respawning relies on the scene being a FootballScene, which provides
                // CarOutOfBoundsWithNewSpawnPoint.
                FootballScene footballScene = this as FootballScene;
                for (; carsToRespawn.Count > 0; SpawnCounterY = SpawnCounterY + 1)
                {
                    // Launch speed: x is the larger of 1.1 to 1.3 times the leader's x speed and a
                    // random 200 to 399, capped at 600; y is 100 to 149. Example: leader at 300
                    // gives 330 to 390 against 200 to 399. Each respawn lands 150 units left of
                    // minX and 25 units higher than the last.
                    Vector3 startingVel = new Vector3(Mathf.Max(UnityEngine.Random.Range(1.1f * leadingCar.Body.velocity.x, 1.3f * leadingCar.Body.velocity.x), UnityEngine.Random.Range(200, 400)), UnityEngine.Random.Range(100, 150), 0.0f);
                    if (startingVel.x > 600f)
                        startingVel.x = 600f;
                    footballScene.CarOutOfBoundsWithNewSpawnPoint(carsToRespawn[0].transform, new Vector3(minX - 150f, 200f + SpawnCounterY * 25f, 0.0f), startingVel, true);
                    carsToRespawn.RemoveAt(0);
                }
            }
        }
        float goalLeft = 0.0f;
        if (_scoreCounter.blueGoal != null)
            goalLeft = _scoreCounter.blueGoal.transform.position.x;
        float goalRight = 0.0f;
        if (_scoreCounter.redGoal != null)
            goalRight = _scoreCounter.redGoal.transform.position.x;
        if (_scoreCounter.cameraLeftPosition != null && _scoreCounter.cameraLeftPosition.position.x < goalLeft)
            goalLeft = _scoreCounter.cameraLeftPosition.position.x;
        if (_scoreCounter.cameraRightPosition != null && _scoreCounter.cameraRightPosition.position.x > goalRight)
            goalRight = _scoreCounter.cameraRightPosition.position.x;
        float goalDistance = Mathf.Abs(goalRight - goalLeft);
        float aspectRatio = Screen.width / (float)Screen.height;
        float sideMargin = 100f;
        if (aspectRatio > 1.5f)
            sideMargin = 200f;
        float launcherY = 0.0f;
        if (_scoreCounter.ballLauncher != null)
            launcherY = _scoreCounter.ballLauncher.transform.position.y;
        float topPadding = 30f;
        float targetX = (maxX + minX) / 2f;
        float targetY = (maxY + minY) / 2f;
        float maxTargetY = 100f;
        // The camera's target height is capped at 100, or 200 in king-of-the-hill challenge 12.
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.FootballKoth && SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id == 12)
            maxTargetY = 200f;
        if (targetY > maxTargetY)
            targetY = maxTargetY;
        float deltaX = targetX - _levelCamera.transform.position.x;
        float deltaY = targetY - _levelCamera.transform.position.y;
        float smoothFactor = 0.07f;
        float yOffset = 0.5f;
        // deltaY cancels the camera's own y, so this is the target y plus 0.5, floored at 0.
        float cameraY = _levelCamera.transform.position.y + deltaY + yOffset;
        if (cameraY < 0f)
            cameraY = 0.0f;
        if (trackLeadingCar)
        {
            // The camera eases toward the window centre shifted 50 units forward, with a 0.25 s
            // smoothing time.
            _levelCamera.transform.position = Vector3.SmoothDamp(_levelCamera.transform.position, new Vector3(_levelCamera.transform.position.x + deltaX + 50f, cameraY, _levelCamera.transform.position.z), ref CameraVelocity, 0.25f);
        }
        else
        {
            foreach (CarBehavior car in cars)
            {
                if (car.GetPlayer() == 1 && car.alive)
                {
                    _levelCamera.transform.position = Vector3.SmoothDamp(_levelCamera.transform.position, new Vector3(car.Body.transform.position.x + 100f, cameraY, _levelCamera.transform.position.z), ref CameraVelocity, 0.25f);
                    break;
                }
            }
        }
        // Zoom eases 3% of the way toward its target on each physics step. The target is (span +
        // 360 - current size) / 2, so with a span of 300 and a current size of 300 it is (300 +
        // 60) / 2 = 180. The size is then capped at 360.
        float sizeDelta = 360f - _levelCamera.orthographicSize;
        float targetSize = Mathf.Abs(maxX - minX) > Mathf.Abs(maxY - minY) ? (Mathf.Abs(maxX - minX) + sizeDelta) / 2f : (Mathf.Abs(maxY - minY) + sizeDelta) / 2f;
        float sizeDifference = targetSize - _levelCamera.orthographicSize;
        const float zoomSpeed = 0.03f;
        _levelCamera.orthographicSize += zoomSpeed * sizeDifference;
        if (SingletonBase<GameManager>.Instance.IsTabletResolution())
        {
            if (_levelCamera.orthographicSize > 360.0)
                _levelCamera.orthographicSize = 360f;
        }
        else if (_levelCamera.orthographicSize > 360.0)
            _levelCamera.orthographicSize = 360f;
        // The leading car's transform drives track generation, so the arena can add pieces ahead
        // of it.
        if (leadingCar != null)
            motorsportsArena.CheckIfWeNeedANewPiece(leadingCar.Body.transform);
    }

    /// <summary>
    /// Classic mode: the subclass handles this frame's helmet hits before the flags are cleared.
    /// Timers only advance while time is not frozen, and the sudden-death countdown runs on every
    /// frame.
    /// </summary>
    private void UpdateClassic()
    {
        HandleHits();
        _helmet1Hit = false;
        _helmet2Hit = false;
        _aiHelmetsHit.Clear();
        if (Time.timeScale != 0.0)
        {
            // Dividing by timeScale gives real frame time, so the background screen's switching
            // keeps real-time pace during slow motion. Example: deltaTime 0.005 at timeScale 0.25
            // is 0.02 real seconds.
            UpdateBgScreen(Time.deltaTime / Time.timeScale);
            int previousSecondsLeft = 0;
            if (_missionTimerEnabled)
                previousSecondsLeft = (int)Mathf.Floor(_missionEndTime - _gameTimer);
            _gameTimer += Time.deltaTime;
            if (_missionTimerEnabled)
            {
                int secondsLeft = (int)Mathf.Floor(_missionEndTime - _gameTimer);
                if (secondsLeft != previousSecondsLeft)
                {
                    MissionTimerTick?.Invoke(secondsLeft);
                    if (secondsLeft <= 0 && !roundOver)
                    {
                        if (_roundSettings.playerToWinByTime == 1)
                        {
                            PlayerScored?.Invoke(1, 0, true);
                            EndRound(true);
                        }
                        else if (_roundSettings.playerToWinByTime == 2)
                        {
                            PlayerScored?.Invoke(2, 0, true);
                            EndRound(true);
                        }
                    }
                }
            }
        }
        HandleSuddenDeath();
    }

    /// <summary>
    /// Football-style modes only advance the game timer and the background screen here. Helmet
    /// flags are not cleared in these modes, and sudden death is not counted down.
    /// </summary>
    private void UpdateFootball()
    {
        HandleHits();
        if (Time.timeScale == 0.0)
            return;
        UpdateBgScreen(Time.deltaTime / Time.timeScale);
        _gameTimer += Time.deltaTime;
    }

    private void UpdateFootballMission()
    {
        HandleHits();
        if (Time.timeScale == 0.0)
            return;
        UpdateBgScreen(Time.deltaTime / Time.timeScale);
        _gameTimer += Time.deltaTime;
    }

    /// <summary>
    /// Dispatches per-frame work by game mode; modes not listed, such as Koth, get no per-frame
    /// update from this class.
    /// </summary>
    protected virtual void Update()
    {
        switch (_gman.matchSettings.gameMode)
        {
            case GameMode.Classic:
                UpdateClassic();
                break;
            case GameMode.Football:
            case GameMode.SecretSoccer:
            case GameMode.Tournament:
                UpdateFootball();
                break;
            case GameMode.FootballMission:
                UpdateFootballMission();
                break;
            case GameMode.FootballKoth:
                UpdateFootballMission();
                break;
        }
    }

    /// <summary>
    /// Camera framing runs on physics steps and reads _scoreCounter, which LoadLevel must have set
    /// beforehand.
    /// </summary>
    private void FixedUpdate()
    {
        if (_scoreCounter.sportsType == SportsType.MotorSports)
            UpdateLevelCameraPositionAndZoomMotorSports();
        else
            UpdateLevelCameraPositionAndZoom();
    }

    /// <summary>
    /// Counts sudden death down by scaled frame time only when the round settings enable it, the
    /// debug switch does not disable it in a debug build, and the round is not over. Ticks fire
    /// when the whole-second floor changes: going from 10.02 to 9.98 fires 9. The arena then
    /// decides from the remaining time which sudden-death effects start.
    /// </summary>
    protected virtual List<SuddenDeathType> HandleSuddenDeath()
    {
        List<SuddenDeathType> suddenDeathTypeList = null;
        if (_roundSettings != null && _roundSettings.suddenDeathEnabled && (!_gman.suddenDeathDisabledInDebug || !Debug.isDebugBuild) && !roundOver)
        {
            int secondsLeftBefore = (int)Mathf.Floor(_suddenDeathTimer);
            _suddenDeathTimer -= Time.deltaTime;
            int secondsLeft = (int)Mathf.Floor(_suddenDeathTimer);
            if (secondsLeft != secondsLeftBefore && SuddenDeathTimerTick != null)
                SuddenDeathTimerTick(secondsLeft);
            suddenDeathTypeList = mapScript.TryActivateSuddenDeath(_suddenDeathTimer);
        }
        return suddenDeathTypeList;
    }

    /// <summary>
    /// Spawns the hit effect at the helmet and records the hit for HandleHits. Player numbers other
    /// than 1 or 2 only spawn the effect, and AI helmets are also queued in _aiHelmetsHit.
    /// </summary>
    public virtual void HelmetHit(int player, bool ai, GameObject helmet)
    {
        Instantiate(helmetHitEffect, helmet.transform.position, Quaternion.identity);
        if (player == 1)
            _helmet1Hit = true;
        else if (player == 2)
            _helmet2Hit = true;
        if (!ai)
            return;
        _aiHelmetsHit.Add(helmet);
    }

    /// <summary>
    /// Counts every collected item. Only when the round is won by collecting does it report
    /// progress; reaching itemsToCollect ends the round and the game for player 1. Example: with a
    /// target of 5, item 4 reports (1, 4, false) and item 5 reports (1, 5, true).
    /// </summary>
    public void ItemCollected(GameObject item)
    {
        ++_itemsCollected;
        if (roundOver)
            return;
        if (_roundSettings.winByCollectingItems && _roundSettings.itemsToCollect <= _itemsCollected)
        {
            PlayerScored?.Invoke(1, _itemsCollected, true);
            EndRound(true);
        }
        else if (_roundSettings.winByCollectingItems)
            PlayerScored?.Invoke(1, _itemsCollected, false);
    }

    public void PlayReplay()
    {
        SingletonBase<RecordingManager>.Instance.ShowRecordedVideo();
    }

    /// <summary>
    /// Leaves the paused state set up in Start: it marks the game as started, raises GameStarted,
    /// counts a play for a chosen player-1 car (0 means random and is not counted), starts
    /// recording and unpauses.
    /// </summary>
    public virtual void StartGame()
    {
        Debug.Log("Game started");
        SingletonBase<GameManager>.Instance.gameStarted = true;
        OnGameStateChanged(GameStateEvent.GameStarted);
        gameState = GameStateEvent.GameStarted;
        if (_gman.matchSettings.p1Car != 0)
        {
            Statistics statistics = _gman.PlayerData.statistics;
            if (statistics != null)
            {
                statistics.IncreasePlayTimesToCar(_gman.matchSettings.p1Car);
                _gman.SaveGame();
            }
        }

        SingletonBase<RecordingManager>.Instance.StartRecordingVideo();

        Unpause();
    }

    /// <summary>
    /// FX are muted only when the sound-effects preference is 1; otherwise the mixer is left alone,
    /// so Unpause likewise only unmutes in that case.
    /// </summary>
    public void Pause()
    {
        _paused = true;
        SingletonBase<SceneController>.Instance.Pause();
        if (PlayerPrefs.GetInt("SoundFXEnabled") != 1)
            return;
        SingletonBase<AudioManager>.Instance.MuteFX();
    }

    public void Unpause()
    {
        _paused = false;
        SingletonBase<SceneController>.Instance.UnPause();
        // Re-applies the time scale that matches the slow-motion flag, so unpausing during a
        // round-end slowdown keeps the slowdown.
        if (_slowMotionActive)
            StartSlowMotion();
        else
            StopSlowMotion();
        if (PlayerPrefs.GetInt("SoundFXEnabled") != 1)
            return;
        SingletonBase<AudioManager>.Instance.UnMuteFX();
    }

    /// <summary>
    /// Restarts the current match: counts a play for the player-1 car, stops recording
    /// (RestartRound starts it again), raises GameStarted, rebuilds the round, unpauses if needed
    /// and zeroes both football scores.
    /// </summary>
    public virtual void Retry()
    {
        if (_gman.matchSettings.p1Car != 0)
        {
            Statistics statistics = _gman.PlayerData.statistics;
            if (statistics != null)
            {
                statistics.IncreasePlayTimesToCar(_gman.matchSettings.p1Car);
                _gman.SaveGame();
            }
        }

        SingletonBase<RecordingManager>.Instance.StopRecordingVideo();

        OnGameStateChanged(GameStateEvent.GameStarted);
        gameState = GameStateEvent.GameStarted;
        CancelInvoke(nameof(RestartRound));
        RestartRound();
        if (_paused)
            Unpause();
        _gman.footballScore1 = 0;
        _gman.footballScore2 = 0;
    }

    /// <summary>
    /// Leaves the match for the menu scene. Recording stops and time returns to normal speed first,
    /// and the menu stack is then rebuilt according to the mode so the menu reopens where the match
    /// was launched from. In football missions, leaving before the game ended is also logged as a
    /// mission quit.
    /// </summary>
    public virtual void Back()
    {
        SingletonBase<RecordingManager>.Instance.StopRecordingVideo();
        StopSlowMotion();
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.FootballMission)
        {
            SingletonBase<GameManager>.Instance.initialMenuOrder.Clear();
            SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Menus.GameModesMenu);
            SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Menus.Main);
            SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Menus.NewProgressionMenu);
            SingletonBase<SceneController>.Instance.LoadScene("Menu");
            SingletonBase<AnalyticsManager>.Instance.LogEventMenuExited("Game:" + Menus.NewProgressionMenu);
            SingletonBase<AnalyticsManager>.Instance.LogEventMenuEntered(Menus.NewProgressionMenu + ":Game");
            SingletonBase<GameManager>.Instance.activeScene = Scenes.Menu;
            if (gameState != GameStateEvent.GameEnded)
            {
                SingletonBase<AnalyticsManager>.Instance.LogMissionEvent(AnalyticsManager.MissionEvent.Quit, SingletonBase<NewSportsMissionManager>.Instance.GetCurrentMission().MissionID);
            }
        }
        else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.SecretSoccer)
        {
            SingletonBase<GameManager>.Instance.initialMenuOrder.Clear();
            SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Menus.GameModesMenu);
            SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Menus.SuperSoccerMenu);
            SingletonBase<SceneController>.Instance.LoadScene("Menu");
            SingletonBase<AnalyticsManager>.Instance.LogEventMenuExited("Game:" + Menus.SuperSoccerMenu);
            SingletonBase<AnalyticsManager>.Instance.LogEventMenuEntered(Menus.SuperSoccerMenu + ":Game");
            SingletonBase<GameManager>.Instance.activeScene = Scenes.Menu;
        }
        else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Tournament)
        {
            SingletonBase<GameManager>.Instance.initialMenuOrder.Clear();
            SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Menus.GameModesMenu);
            SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Menus.SuperSoccerMenu);
            SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Menus.SuperSoccer1PTournament);
            SingletonBase<SceneController>.Instance.LoadScene("Menu");
            SingletonBase<AnalyticsManager>.Instance.LogEventMenuExited("Game:" + Menus.SuperSoccer1PTournament);
            SingletonBase<AnalyticsManager>.Instance.LogEventMenuEntered(Menus.SuperSoccer1PTournament + ":Game");
            SingletonBase<GameManager>.Instance.activeScene = Scenes.Menu;
        }
        else
        {
            SingletonBase<SceneController>.Instance.LoadScene("Menu");
            SingletonBase<AnalyticsManager>.Instance.LogEventMenuExited("Game:" + Menus.Main);
            SingletonBase<AnalyticsManager>.Instance.LogEventMenuEntered(Menus.Main + ":Game");
            SingletonBase<GameManager>.Instance.activeScene = Scenes.Menu;
        }
    }

    /// <summary>
    /// Opens the menu on Main followed by Casino, resetting slow motion first so the menu runs at
    /// normal speed.
    /// </summary>
    public void OnClickWinPrizesSlider()
    {
        GameManager instance = SingletonBase<GameManager>.Instance;
        instance.initialMenuOrder.Clear();
        instance.initialMenuOrder.Add(Menus.Main);
        instance.initialMenuOrder.Add(Menus.Casino);
        StopSlowMotion();
        SingletonBase<SceneController>.Instance.LoadScene("Menu");
        SingletonBase<GameManager>.Instance.activeScene = Scenes.Menu;
    }

    /// <summary>
    /// Protected raisers let subclasses fire the static events, which C# only allows to be invoked
    /// from inside this class.
    /// </summary>
    protected void OnPlayerScored(int player, int score, bool playerWon)
    {
        PlayerScored?.Invoke(player, score, playerWon);
    }

    protected void OnGameStateChanged(GameStateEvent gameStateEvent)
    {
        GameStateChanged?.Invoke(gameStateEvent);
    }

    protected void OnCarAdded(CarBehavior car)
    {
        CarAdded?.Invoke(car);
    }

    protected void OnCarRemoved(CarBehavior car)
    {
        CarRemoved?.Invoke(car);
    }

    protected void OnSuddenDeathTimerTick(int secondsLeft)
    {
        if (SuddenDeathTimerTick != null)
            SuddenDeathTimerTick(secondsLeft);
    }

    protected void OnMissionTimerTick(int secondsLeft)
    {
        if (MissionTimerTick != null)
            MissionTimerTick(secondsLeft);
    }

    /// <summary>
    /// Builds the level from two prefabs of the same name: every child of the LevelsActual instance
    /// is moved under the Levels instance, up to about 200, and the emptied instance is then
    /// destroyed. Quality level 0 gets the lightweight arena, and other non-tablet setups get
    /// higher motorsports clouds. The score counter is looked up after the merge, so it must be
    /// part of the level. Returns the id of the arena actually chosen.
    /// </summary>
    protected virtual int LoadLevel(int levelId)
    {
        Arena levelById = GetLevelByID(levelId);
        string levelName = "Level" + levelById.id;

        var levelObject = (GameObject) Instantiate(Resources.Load("LevelsActual/" + levelName), new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        var levelContainer = (GameObject) Instantiate(Resources.Load("Levels/" + levelName), new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);

        var movedChildren = 0;
        // Children are always taken from index 0 because reparenting removes them from the source,
        // which shrinks childCount; the counter caps the loop at 201 moves.
        while (levelObject.transform.childCount > 0)
        {
            levelObject.transform.GetChild(0).SetParent(levelContainer.transform);
            ++movedChildren;
            if (movedChildren > 200)
                break;
        }
        mapScript = levelContainer.GetComponent<Arena>();
        if (SingletonBase<QualitySettingsManager>.Instance.GetQualityLevel() == 0)
            mapScript.LightWeight();
        else if (!SingletonBase<GameManager>.Instance.IsTabletResolution())
            mapScript.HeightenMotorsportsClouds();
        _scoreCounter = levelContainer.GetComponentInChildren<ScoreCounter>();
        Destroy(levelObject);
        mapScript.Init();
        return levelById.id;
    }

    /// <summary>
    /// Negative ids select a theme, 0 selects a random open level, and positive ids are looked up
    /// directly. If a theme has no matching levels, it falls back to a random open level. The
    /// random paths reuse levelId as an index into the chosen array.
    /// </summary>
    protected Arena GetLevelByID(int levelId)
    {
        Arena arena = null;
        if (levelId < 0)
        {
            int[] certainLevels = GetCertainLevels(levelId);
            if (certainLevels != null && certainLevels.Length > 0)
            {
                // The theme path returns without calling SetActiveLevel, unlike the other two
                // paths.
                levelId = UnityEngine.Random.Range(0, certainLevels.Length);
                arena = _gman.GetLevel(certainLevels[levelId]);
                return arena;
            }
            levelId = 0;
        }
        if (levelId == 0)
        {
            // Expects at least one available level; with an empty array Range returns 0 and
            // indexing element 0 fails.
            int[] availableLevels = GetAvailableLevels();
            levelId = UnityEngine.Random.Range(0, availableLevels.Length);
            arena = _gman.GetLevel(availableLevels[levelId]);
            Debug.Log("Random level: " + levelId);
            _gman.SetActiveLevel(availableLevels[levelId]);
        }
        else
        {
            // A linear search where the last arena with a matching id wins; an unknown id leaves
            // arena null.
            for (int index = 0; index < StaticDataObjects.Levels.Length; ++index)
            {
                if (StaticDataObjects.Levels[index].id == levelId)
                    arena = StaticDataObjects.Levels[index];
            }
            _gman.SetActiveLevel(levelId);
        }
        return arena;
    }

    /// <summary>
    /// Maps a negative theme id to a theme value and returns the open, non-default-unlocked levels
    /// of that theme. Positive ids return null. An id of -1 picks a random -2 to -5, since the int
    /// Range excludes 6, and -6 picks theme value 7 or 8 with equal odds. Ids with no mapping keep
    /// theme value 0.
    /// </summary>
    protected virtual int[] GetCertainLevels(int themeId)
    {
        if (themeId > 0)
            return null;
        int themeValue = 0;
        if (themeId == -1)
        {
            themeId = UnityEngine.Random.Range(2, 6);
            themeId *= -1;
        }
        if (themeId == -2)
            themeValue = 3;
        else if (themeId == -3)
            themeValue = 4;
        else if (themeId == -4)
            themeValue = 5;
        else if (themeId == -5)
            themeValue = 6;
        else if (themeId == -6)
        {
            if (UnityEngine.Random.Range(0, 2) == 1)
                themeValue = 7;
            else
                themeValue = 8;
        }
        else if (themeId == -7)
            themeValue = 9;
        var levelIds = new List<int>();
        foreach (Arena level in StaticDataObjects.Levels)
        {
            if (level.unlockedBy != UnlockedBy.None && (int) level.theme == themeValue && _gman.PlayerData.openLevelIds.Contains(level.id))
                levelIds.Add(level.id);
        }
        int[] result = new int[levelIds.Count];
        levelIds.CopyTo(result);
        return result;
    }

    /// <summary>
    /// Returns open level ids, skipping levels unlocked by DEFAULT, and in Koth mode also skipping
    /// levels not allowed there. The &amp;&amp; binds tighter than ||, so the DEFAULT check applies
    /// in every mode.
    /// </summary>
    protected virtual int[] GetAvailableLevels()
    {
        var levelIds = new List<int>();
        bool kothMode = _gman.matchSettings.gameMode == GameMode.Koth;

        foreach (int levelId in _gman.PlayerData.openLevelIds)
        {
            if (kothMode && !_gman.GetLevel(levelId).allowedInKothMode || _gman.GetLevel(levelId).unlockedBy == UnlockedBy.None)
                continue;
            levelIds.Add(levelId);
        }
        int[] result = new int[levelIds.Count];
        levelIds.CopyTo(result);
        return result;
    }

    /// <summary>
    /// Picks the background prefab in priority order: the loaded theme event, then the Halloween
    /// date check, then arenas 320 and 321 (always motorsports), then the arena theme. Volleyball
    /// reuses the football background and street basketball reuses the basketball one.
    /// </summary>
    protected virtual ArenaBackground LoadLevelBackground(Arena arena)
    {
        GameObject background = null;
        if (SingletonBase<ThemeManager>.Instance.LoadedTheme.ThemeEventType == SpecialEventType.Halloween)
        {
            background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundHalloween"), Vector3.zero, Quaternion.identity);
            return background.GetComponent<ArenaBackground>();
        }
        if (SingletonBase<ThemeManager>.Instance.LoadedTheme.ThemeEventType == SpecialEventType.Winter)
        {
            background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundWinter"), Vector3.zero, Quaternion.identity);
            return background.GetComponent<ArenaBackground>();
        }
        if (SingletonBase<ThemeManager>.Instance.LoadedTheme.ThemeEventType == SpecialEventType.ChineseNewYear)
        {
            background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundChineseNewYear"), Vector3.zero, Quaternion.identity);
            return background.GetComponent<ArenaBackground>();
        }
        if (EventDates.IsHalloween())
        {
            background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundHalloween"), Vector3.zero, Quaternion.identity);
            return background.GetComponent<ArenaBackground>();
        }
        if (arena.id == 320 || arena.id == 321)
            return ((GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundMotorsports"), Vector3.zero, Quaternion.identity)).GetComponent<ArenaBackground>();
        switch (arena.theme)
        {
            case LevelTheme.Default:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackground"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.Football:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundFootball"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.Icehockey:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundIcehockey"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.AmericanFootball:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundAmericanFootball"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.Golf:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundGolf"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.Basketball:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundBasketball"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.StreetBasketball:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundBasketball"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.MotorSports:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundMotorsports"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.Volleyball:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackgroundFootball"), Vector3.zero, Quaternion.identity);
                break;
            default:
                background = (GameObject)Instantiate(Resources.Load("Scene/ArenaBackground"), Vector3.zero, Quaternion.identity);
                break;
        }
        return background.GetComponent<ArenaBackground>();
    }

    private void LoadLevelForeground(Arena arena)
    {
    }

    /// <summary>
    /// Returns null, and creates no car, for player 2 when the current football mission has a
    /// NoEnemy setting or the king-of-the-hill challenge is one of those listed; callers must
    /// handle a null car. Otherwise it loads the car with no multiplayer object.
    /// </summary>
    protected virtual CarBehavior LoadCar(
        int carID,
        int helmetID,
        int player,
        bool ai,
        Vector3 spawnPosition)
    {
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.FootballMission && player == 2)
        {
            foreach (SportsMissionSetting missionSetting in SingletonBase<NewSportsMissionManager>.Instance.GetCurrentMission().MissionSettings)
            {
                if (missionSetting.GetMissionSettingType == SportsMissionSettingType.NoEnemy)
                    return null;
            }
        }
        if (player == 2 && SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.FootballKoth && (SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id == 3 || SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id == 6 || SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id == 7 || SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id == 8 || SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id == 11 || SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id == 12 || SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id == 13))
            return null;
        return LoadCar(carID, helmetID, player, ai, spawnPosition, null);
    }

    /// <summary>
    /// Builds a car by moving every child of the CarsActual prefab under the Cars prefab, copying
    /// the effect references and skin anchors, destroying the emptied prefab and initialising the
    /// result. The car is then registered in cars, announced, recorded as the active car for its
    /// player and dressed with skins.
    /// </summary>
    protected virtual CarBehavior LoadCar(
        int carID,
        int helmetID,
        int player,
        bool ai,
        Vector3 spawnPosition,
        Multiplayer multiplayer)
    {
        if (carID == 0)
        {
            // Car id 0 means random: an AI-controlled player 2 or demo mode draws by difficulty,
            // and anyone else draws from the player's open cars. Because && binds tighter than ||,
            // demo mode applies to both players.
            if (player == 2 && _gman.matchSettings != null && _gman.matchSettings.p2AIOn || _gman.matchSettings != null && _gman.matchSettings.demoMode)
            {
                carID = RandomCarIdByDifficulty();
            }
            else
            {
                var openCarIds = SingletonBase<GameManager>.Instance.PlayerData.openCarIds;
                int[] pool = new int[openCarIds.Count];
                openCarIds.CopyTo(pool);
                carID = GetRandomCarFromPool(pool);
            }
        }

        string carStr = "Car" + carID;

        GameObject actualObject;
        GameObject carObject;
        // When the selected and current modes are both secret soccer, or both tournament, Car5 is
        // loaded whatever carID says, but carID is still used for the active-car record and the
        // skins.
        if (SingletonBase<GameManager>.Instance.selectedGameMode == GameMode.SecretSoccer && SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.SecretSoccer || SingletonBase<GameManager>.Instance.selectedGameMode == GameMode.Tournament && SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Tournament)
        {
            actualObject = (GameObject)Instantiate(Resources.Load("SecretSoccerCarsActual/Car5"), spawnPosition, Quaternion.identity);
            carObject = (GameObject)Instantiate(Resources.Load("SecretSoccerCars/Car5"), spawnPosition, Quaternion.identity);
        }
        else
        {
            actualObject = (GameObject)Instantiate(Resources.Load("CarsActual/" + carStr), spawnPosition, Quaternion.identity);
            carObject = (GameObject)Instantiate(Resources.Load("Cars/" + carStr), spawnPosition, Quaternion.identity);
        }

        int movedChildren = 0;
        while (actualObject.transform.childCount > 0)
        {
            actualObject.transform.GetChild(0).SetParent(carObject.transform);
            ++movedChildren;
            if (movedChildren > 200)
                break;
        }

        // Effect objects and skin anchors live on the visual prefab, so their references are
        // copied to the physics car before that prefab is destroyed.
        CarEffectObjects effectObjects = actualObject.GetComponent<CarEffectObjects>();
        CarBehavior carBehavior = carObject.GetComponent<CarBehavior>();
        carBehavior.HeadLights = effectObjects.HeadLights;
        carBehavior.starEffect = effectObjects.starEffect;
        carBehavior.superStarEffect = effectObjects.superStarEffect;
        carBehavior.starTrail = effectObjects.starTrail;
        carBehavior.superStarTrail = effectObjects.superStarTrail;
        carBehavior.tyreEffects = effectObjects.tyreEffects;

        carObject.AddComponent<CarSkinAnchors>().Anchors = actualObject.GetComponent<CarSkinAnchors>().Anchors;
        Destroy(actualObject);
        actualObject = carObject;

        // ReSharper disable once CompareOfFloatsByEqualityOperator
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.FootballMission && (SingletonBase<GameManager>.Instance.matchSettings.p1Scale != 1.0 || SingletonBase<GameManager>.Instance.matchSettings.p2Scale != 1.0))
        {
            // Masses are saved and auto mass is turned off before scaling, then the saved masses
            // are restored. Scaling therefore changes the car's size without changing its weight.
            Rigidbody2D[] bodies = actualObject.GetComponentsInChildren<Rigidbody2D>();
            float[] masses = new float[bodies.Length];
            for (int index = 0; index < bodies.Length; ++index)
            {
                masses[index] = bodies[index].mass;
                bodies[index].useAutoMass = false;
            }

            actualObject.transform.localScale = player == 1 ? Vector3.one * SingletonBase<GameManager>.Instance.matchSettings.p1Scale : Vector3.one * SingletonBase<GameManager>.Instance.matchSettings.p2Scale;
            for (int index = 0; index < bodies.Length; ++index)
            {
                bodies[index].mass = masses[index];
            }
        }

        carBehavior.Init();
        // A helmet id of -1 means the car's default helmet.
        if (helmetID == -1)
        {
            helmetID = carBehavior.defaultHelmet;
        }
        // InitCar returns the car's upgrade strings (or null), which decide the AI upgraded skins
        // below.
        var upgrades = carBehavior.InitCar(player, helmetID, ai, multiplayer);
        cars.Add(carBehavior);
        OnCarAdded(carBehavior);
        if (player == 1)
            _gman.SetActiveP1Car(carID);
        else if (player == 2)
            _gman.SetActiveP2Car(carID);
        if (ai)
        {
            // Tournament AI wears the helmet, body and tyre skins chosen in the match settings.
            if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Tournament)
            {
                var sportsCustomOutfit = SingletonBase<SkinManager>.Instance.GetCustomOufit((CarID)carID, SingletonBase<GameManager>.Instance.matchSettings.aiSkinHelmet, SingletonBase<GameManager>.Instance.matchSettings.aiSkinBody, SingletonBase<GameManager>.Instance.matchSettings.aiSkinTyre);

                SingletonBase<SkinManager>.Instance.LoadOutfit(sportsCustomOutfit, actualObject.GetComponent<CarSkinAnchors>());
                carBehavior.CurrentOutfit = sportsCustomOutfit;
            }
            else if (upgrades != null)
            {
                var skinGroupList = new List<SkinGroups>();
                skinGroupList.Add(SkinGroups.Car);
                skinGroupList.Add(SkinGroups.Effects);
                skinGroupList.Add(SkinGroups.Helmet);

                // Other AI cars start from the default outfit and swap in the upgraded skinset for
                // each upgrade found. The name is "Upgraded", then "Red" for non-player-1 cars,
                // then the character, then "Skin": a speed upgrade changes the helmet, a mass
                // upgrade the car and a handling upgrade the effects.
                var sportsCustomOutfit = SingletonBase<SkinManager>.Instance.GetDefaultOutfit((CarID)carID, player == 1);
                var str = "Upgraded" + (player == 1 ? string.Empty : "Red") + sportsCustomOutfit.character + "Skin";
                if (upgrades.Contains("speed_"))
                {
                    sportsCustomOutfit.SkinsetGroupToSkinsetID[SkinGroups.Helmet] = str;
                    skinGroupList.Remove(SkinGroups.Helmet);
                }
                if (upgrades.Contains("mass_"))
                {
                    sportsCustomOutfit.SkinsetGroupToSkinsetID[SkinGroups.Car] = str;
                    skinGroupList.Remove(SkinGroups.Car);
                }
                if (upgrades.Contains("handling_"))
                {
                    sportsCustomOutfit.SkinsetGroupToSkinsetID[SkinGroups.Effects] = str;
                    skinGroupList.Remove(SkinGroups.Effects);
                }
                SingletonBase<SkinManager>.Instance.LoadOutfit(sportsCustomOutfit, actualObject.GetComponent<CarSkinAnchors>());
                carBehavior.CurrentOutfit = sportsCustomOutfit;
            }
        }
        else
            SingletonBase<SkinManager>.Instance.LoadCustomOutfit(actualObject.GetComponent<CarSkinAnchors>(), carID, player == 1);

        return carBehavior;
    }

    /// <summary>
    /// Redraws until the car is not unlocked by DEFAULT, while the pool holds such a car; a pool of
    /// only DEFAULT cars keeps the first draw. An empty pool fails on indexing.
    /// </summary>
    protected int GetRandomCarFromPool(int[] pool)
    {
        int index = UnityEngine.Random.Range(0, pool.Length);
        var carBehavior = _gman.GetCar(pool[index]);
        while (carBehavior.unlockedBy == UnlockedBy.None && Array.Exists(pool, id => _gman.GetCar(id).unlockedBy != UnlockedBy.None))
        {
            index = UnityEngine.Random.Range(0, pool.Length);
            carBehavior = _gman.GetCar(pool[index]);
        }
        return carBehavior.id;
    }

    /// <summary>
    /// Draws a non-default car with weights that depend on size and difficulty (demo mode uses 6).
    /// Low difficulties use 10/(size+k), which favours small cars less as k grows; 8 is uniform; 9
    /// and 10 favour big cars. Example at difficulty 1 with sizes 1 and 3: weights 8.33 and 3.13,
    /// so the smaller car wins about 73% of draws.
    /// </summary>
    protected int RandomCarIdByDifficulty()
    {
        var candidates = new List<CarBehavior>();
        foreach (CarBehavior car in StaticDataObjects.Cars)
        {
            if (car.unlockedBy != UnlockedBy.None)
                candidates.Add(car);
        }
        // Sorting by size fixes the order in which cumulative weights are added, so equal rolls
        // map to the same car.
        candidates.Sort((a, b) => a.size.CompareTo(b.size));

        Func<int, float> weight;
        switch (_gman.matchSettings.demoMode ? 6 : _currentGameDifficulty)
        {
            case 1:
                weight = size => 10f / (size + 0.2f);
                break;
            case 2:
                weight = size => 10f / (size + 0.4f);
                break;
            case 3:
                weight = size => 10f / (size + 0.5f);
                break;
            case 4:
                weight = size => 10f / (size + 1f);
                break;
            case 5:
                weight = size => 10f / (size + 2f);
                break;
            case 6:
                weight = size => 10f / (size + 3f);
                break;
            case 7:
                weight = size => 10f / (size + 5f);
                break;
            case 8:
                weight = size => 1f;
                break;
            case 9:
                weight = size => 6f + size;
                break;
            case 10:
                weight = size => 3f + size;
                break;
            default:
                weight = size => 10f / (size + 0.2f);
                break;
        }

        float totalWeight = 0.0f;
        foreach (CarBehavior carBehavior in candidates)
            totalWeight += weight(carBehavior.size);
        // Roulette selection: the first car whose running weight total reaches the roll is chosen.
        // Returning 0 is reached only if no candidate ever covers the roll.
        float roll = UnityEngine.Random.Range(0.0f, totalWeight);
        float cumulativeWeight = 0.0f;
        foreach (CarBehavior t in candidates)
        {
            cumulativeWeight += weight(t.size);
            if (roll <= cumulativeWeight)
                return t.id;
        }
        Debug.LogError("Error in choosing random car by game difficulty");
        return 0;
    }

    /// <summary>
    /// The car leaves the list and listeners are told at once, but the object stays for 0.7 s while
    /// it fades out, so nothing that iterates cars sees it during the fade.
    /// </summary>
    protected virtual void RemoveCar(GameObject car, float delay)
    {
        var component = car.GetComponent<CarBehavior>();
        component.FadeOut(0.4f, 0.3f);
        cars.Remove(component);
        OnCarRemoved(component);
        Destroy(car, 0.7f);
    }

    /// <summary>
    /// Ends the round. The background screen follows player 1's helmet, or shows the whole scene
    /// when there is no player-1 car (except in motorsports), and slow motion starts before the
    /// game ends or the next round is scheduled.
    /// </summary>
    protected void EndRound(bool gameOver)
    {
        roundOver = true;
        CarBehavior carByTeam = GetCarByTeam(1);
        if (carByTeam != null)
            _bgScreenScript.FollowTransform(carByTeam.Helmet.transform);
        else if (mapScript.theme != LevelTheme.MotorSports)
            _bgScreenScript.ViewWholeScene();
        OnGameStateChanged(GameStateEvent.RoundEnded);
        SingletonBase<GameManager>.Instance.gameStarted = false;
        StartSlowMotion();
        if (gameOver)
            EndGame();
        else
            Invoke(nameof(RestartRound), newRoundDelay * slowmotionSpeed);
        SingletonBase<RecordingManager>.Instance.StopRecordingVideo();
        SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot("crowd_cheer", "crowd_cheer2", "crowd_cheer3");
    }

    /// <summary>
    /// Rebuilds the round from scratch. Special rules are reset and the old cars, arena and
    /// background are destroyed, then the round flags, timer, time scale and difficulty are reset
    /// and recording starts. After that the level, its background and any motorsports track are
    /// loaded, the background screen that recorded the last round is placed for the new one, the
    /// sudden-death timer is chosen, and the camera is placed.
    /// </summary>
    protected virtual void RestartRound()
    {
        SingletonBase<GameManager>.Instance.matchSettings.rules = SpecialRules.None;
        CleanUpScene();
        roundOver = false;
        _viewRecording = true;
        _gameTimer = 0.0f;
        _itemsCollected = 0;
        OnGameStateChanged(GameStateEvent.RoundStarted);
        StopSlowMotion();
        haltCamera = false;
        _currentGameDifficulty = _gman.PlayerData.gameDifficulty;

        SingletonBase<RecordingManager>.Instance.StartRecordingVideo();

        _roundSettings = _gman.GetCurrentRoundSettings();
        GameObject[] gameObjectArray = null;
        LoadLevel(_gman.matchSettings.level);
        _arenaBackgroundScript = LoadLevelBackground(mapScript);
        // Motorsports levels, including ids 320 and 321, get the track generator wired to the
        // level id and background, and they switch off sudden death in the score counter.
        if (mapScript.theme == LevelTheme.MotorSports || _gman.matchSettings.level == 320 || _gman.matchSettings.level == 321)
        {
            motorsportsArena = mapScript.GetComponentInChildren<MotorSportsArena>();
            motorsportsArena.levelId = mapScript.id;
            motorsportsArena.bg = _arenaBackgroundScript;
            motorsportsArena.Init();
            _scoreCounter.useSuddenDeath = false;
        }
        _bgScreenObj.transform.position = _arenaBackgroundScript.GetScreenPosition();
        LoadLevelForeground(mapScript);
        SingletonBase<AudioManager>.Instance.SetEffectFloat("ambientVol", 0.0f);
        // Sudden-death time precedence: a debug override in debug builds, then the round settings,
        // then the map, then the game manager default.
        if (_gman.overrideSuddenDeathTimeInDebug && Debug.isDebugBuild)
            _suddenDeathTimer = _gman.suddenDeathTime;
        else if (_roundSettings.overrideSuddenDeathTime)
            _suddenDeathTimer = _roundSettings.suddenDeathTime;
        else if (mapScript.overrideSuddenDeathTime)
            _suddenDeathTimer = mapScript.suddenDeathTime;
        else
            _suddenDeathTimer = _gman.suddenDeathTime;
        if (SuddenDeathTimerTick != null)
            SuddenDeathTimerTick((int)Mathf.Floor(_suddenDeathTimer));
        if (gameObjectArray != null)
        {
            foreach (GameObject gameObject in gameObjectArray)
            {
                if (!(gameObject == null))
                {
                    gameObject.transform.parent = mapScript.gameObject.transform;
                    if (LevelMirrored)
                        gameObject.transform.position = new Vector3(-gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
                }
            }
        }
        // The camera is detached first, so a previous round's anchoring to a rotating level does
        // not carry over. It is then placed for the level's camera style, or re-parented at local
        // origin under the level's DromeParts child when the round anchors it to the rotating
        // level.
        _levelCamera.transform.parent = null;
        if (mapScript.cameraPosition == LevelCameraPosition.Standard)
            _levelCamera.transform.position = new Vector3(0.0f, _cameraHeight, -10f);
        else if (mapScript.cameraPosition == LevelCameraPosition.Motordrome)
            _levelCamera.transform.position = new Vector3(0.0f, -_cameraHeight * 0.33f, -10f);
        _levelCamera.transform.rotation = Quaternion.identity;
        if (_roundSettings.anchorCameraToRotatingLevel)
        {
            Transform dromeParts = null;
            foreach (Transform child in mapScript.transform)
            {
                if (child.name == "DromeParts")
                {
                    dromeParts = child;
                    break;
                }
            }
            _levelCamera.transform.parent = dromeParts;
            _levelCamera.transform.localPosition = new Vector3(0.0f, 0.0f, -10f);
        }
        if (firstRound <= 0)
            return;
        --firstRound;
    }

    /// <summary>
    /// Raises GameEnded, records it for Back's quit logging and updates statistics through the
    /// subclass hook. In motorsports every AI car is also marked as not alive.
    /// </summary>
    protected virtual void EndGame()
    {
        OnGameStateChanged(GameStateEvent.GameEnded);
        gameState = GameStateEvent.GameEnded;
        UpdatePlayerStatistics();
        if (mapScript.theme != LevelTheme.MotorSports)
            return;
        foreach (CarBehavior car in cars)
        {
            if (car.AIControlled)
                car.alive = false;
        }
    }

    /// <summary>
    /// Destroys the previous round's cars, arena and background, and clears the references so
    /// nothing acts on destroyed objects before LoadLevel replaces them.
    /// </summary>
    private void CleanUpScene()
    {
        CleanUpCars();
        if (mapScript != null)
        {
            Destroy(mapScript.gameObject);
            mapScript = null;
        }
        if (_arenaBackgroundScript != null)
        {
            Destroy(_arenaBackgroundScript.gameObject);
            _arenaBackgroundScript = null;
        }
        if (!(_arenaForeGroundObj != null))
            return;
        Destroy(_arenaForeGroundObj);
        _arenaBackgroundScript = null;
    }

    protected virtual void CleanUpCars()
    {
        foreach (CarBehavior car in cars)
            Destroy(car.gameObject);
        cars.Clear();
    }

    /// <summary>
    /// Drives the background screen with real time. The first call of a round may start recorded
    /// playback and hold the current target for its duration. A helmet above half the level height
    /// takes over as a priority target and resets the wait to 1 s for as long as it stays there.
    /// Otherwise the target changes every 3 s.
    /// </summary>
    private void UpdateBgScreen(float dt)
    {
        if (_viewRecording)
        {
            if (_bgScreenScript.CanShowRecording())
            {
                _bgScreenScript.StartPlayback();
                _timeUntilCameraTargetChange = _bgScreenScript.GetRecordingDuration();
            }
            _viewRecording = false;
        }
        if (cars.Count == 0)
            return;
        CarBehavior highestCar = null;
        Vector3 highestHelmetPosition = Vector3.zero;
        foreach (CarBehavior car in cars)
        {
            if (car.Helmet != null && car.Helmet.position.y > highestHelmetPosition.y)
            {
                highestHelmetPosition = car.Helmet.position;
                highestCar = car;
            }
        }
        if (highestHelmetPosition.y > GlobalConstants.LevelHeightInPixels / 2f)
        {
            _hasPriorityTarget = true;
            _timeUntilCameraTargetChange = 1f;
            _bgScreenScript.FollowTransform(highestCar.Helmet.transform);
        }
        _timeUntilCameraTargetChange -= dt;
        if (_timeUntilCameraTargetChange <= 0f)
        {
            _timeUntilCameraTargetChange = 3f;
            _cameraTarget++;
            // Football-style modes alternate between target 0 (the whole scene, or in motorsports
            // a random team's car with the other team as fallback) and target 1 (the ball, or a
            // random car when there is no ball). A value of 2 set here wraps to 0 on the next
            // switch.
            if (_gman.matchSettings.gameMode == GameMode.Football || _gman.matchSettings.gameMode == GameMode.FootballKoth || _gman.matchSettings.gameMode == GameMode.FootballMission || _gman.matchSettings.gameMode == GameMode.SecretSoccer || _gman.matchSettings.gameMode == GameMode.Tournament)
            {
                if (_scoreCounter == null)
                    _scoreCounter = FindObjectOfType<ScoreCounter>();
                if (_cameraTarget > 1)
                    _cameraTarget = 0;
                if (_cameraTarget == 0)
                {
                    if (mapScript.theme != LevelTheme.MotorSports)
                    {
                        _bgScreenScript.ViewWholeScene();
                    }
                    else
                    {
                        CarBehavior carByTeam;
                        if (UnityEngine.Random.Range(0, 2) == 1)
                        {
                            carByTeam = GetCarByTeam(1);
                            _cameraTarget = 1;
                        }
                        else
                        {
                            carByTeam = GetCarByTeam(2);
                            _cameraTarget = 2;
                        }
                        if (carByTeam != null)
                        {
                            _bgScreenScript.FollowTransform(carByTeam.Helmet.transform);
                        }
                        else
                        {
                            if (_cameraTarget == 2)
                            {
                                carByTeam = GetCarByTeam(1);
                                _cameraTarget = 1;
                            }
                            else
                            {
                                carByTeam = GetCarByTeam(2);
                                _cameraTarget = 2;
                            }
                            if (carByTeam != null)
                                _bgScreenScript.FollowTransform(carByTeam.Helmet.transform);
                        }
                    }
                }
                else if (_cameraTarget == 1 && _scoreCounter != null)
                {
                    GameObject ball = _scoreCounter.ball;
                    if (ball != null)
                        _bgScreenScript.FollowTransform(ball.transform);
                    else
                    {
                        CarBehavior carByTeam;
                        if (UnityEngine.Random.Range(0, 2) == 1)
                        {
                            carByTeam = GetCarByTeam(1);
                            _cameraTarget = 1;
                        }
                        else
                        {
                            carByTeam = GetCarByTeam(2);
                            _cameraTarget = 2;
                        }
                        if (carByTeam != null)
                            _bgScreenScript.FollowTransform(carByTeam.Helmet.transform);
                    }
                }
            }
            else
            {
                // Other modes cycle through the whole scene, player 1's helmet and player 2's
                // helmet; a missing car leaves the previous target in place.
                if (_cameraTarget > 2)
                    _cameraTarget = 0;
                if (_cameraTarget == 0)
                {
                    _bgScreenScript.ViewWholeScene();
                }
                else if (_cameraTarget == 1)
                {
                    CarBehavior carByTeam = GetCarByTeam(1);
                    if (carByTeam != null)
                        _bgScreenScript.FollowTransform(carByTeam.Helmet.transform);
                }
                else if (_cameraTarget == 2)
                {
                    CarBehavior carByTeam = GetCarByTeam(2);
                    if (carByTeam != null)
                        _bgScreenScript.FollowTransform(carByTeam.Helmet.transform);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first car in load order whose player number matches, or null.
    /// </summary>
    private CarBehavior GetCarByTeam(int team)
    {
        foreach (CarBehavior car in cars)
        {
            if (car.GetPlayer() == team)
                return car;
        }
        return null;
    }

    /// <summary>
    /// fixedDeltaTime is scaled with timeScale, so physics keeps the same number of steps per real
    /// second. Example: with a scale of 0.25 and a global step of 0.02, each step covers 0.005 game
    /// seconds.
    /// </summary>
    private void StartSlowMotion()
    {
        _slowMotionActive = true;
        Time.timeScale = slowmotionSpeed;
        Time.fixedDeltaTime = GlobalConstants.FixedDeltaTime / (1f / slowmotionSpeed);
    }

    public void StopSlowMotion()
    {
        _slowMotionActive = false;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = GlobalConstants.FixedDeltaTime;
    }

    /// <summary>
    /// Subclass hook called at the start of each per-mode update to act on this frame's helmet-hit
    /// flags.
    /// </summary>
    protected virtual void HandleHits()
    {
    }

    /// <summary>
    /// Subclass hook called from EndGame to record results.
    /// </summary>
    protected virtual void UpdatePlayerStatistics()
    {
    }

    public delegate void CarAddedEventHandler(CarBehavior car);

    public delegate void CarRemovedEventHandler(CarBehavior car);

    public delegate void GameStateChangedEventHandler(GameStateEvent gameStateEvent);

    public delegate void MissionTimerEventHandler(int secondsLeft);

    public delegate void PlayerScoredEventHandler(int player, int score, bool playerWon);

    public delegate void SuddenDeathTimerEventHandler(int secondsLeft);
}
