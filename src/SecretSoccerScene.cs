/*
 * Runs the match loop for a two-player car football scene on top of ClassicScene, covering plain
 * matches, missions and daily challenges. Update advances a per-round gameTime that drives
 * sudden-death ball spawning, the crowd timer and time-, length- and fall-based scoring. A goal
 * reaches GoalScored, which sets a pending _p1Goal or _p2Goal flag, halves Time.timeScale and
 * schedules the ball explosion; HandleHits then reads that flag and, by game mode, either ends the
 * game or shows the goal menu. ReloadGameAfterGoal clears leftover balls and restarts the round,
 * which reapplies the mission or challenge setup. Cars that leave the field fade out and respawn
 * at a free point found by a circle-overlap search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Serializer;
using UnityEngine;
using UnityEngine.UI;

public partial class SecretSoccerScene : ClassicScene
{
	protected static int adCounter = 1;

	/// <summary>
	/// Looping crowd AudioSource on this GameObject; HandleFootballSoundReset assigns it, reusing
	/// an existing AudioSource or adding one.
	/// </summary>
	protected AudioSource _crowdLoop;

	/// <summary>
	/// Pending-goal flag set by the GoalScored* methods and cleared by the HandleHits* methods once
	/// the goal is processed; if both flags are set, player 1's goal is handled first and player
	/// 2's waits for the next call.
	/// </summary>
	protected bool _p1Goal = false;

	protected bool _p2Goal = false;

	/// <summary>
	/// Seconds since the round (re)started, in scaled time. Retry and ReloadGameAfterGoal set it to
	/// 0, and a goal sets it to -10. That keeps it below the sudden-death thresholds and makes
	/// CarOutOfBoundsWithNewSpawnPoint ignore falls until the reload.
	/// </summary>
	private float gameTime;

	/// <summary>
	/// Set once gameTime passes 20 seconds; Update clears it again after 18 seconds of singing.
	/// </summary>
	private bool crowdSinging;

	/// <summary>
	/// Guards against starting a second SpawnSuddenDeathBalls coroutine in one round, and is that
	/// coroutine's loop condition: clearing it ends spawning the next time the coroutine wakes.
	/// </summary>
	private bool suddenDeathStarted;

	private Coroutine _suddenDeathRoutine;

	/// <summary>
	/// Makes the sudden-death counter sound play at most once per round.
	/// </summary>
	private bool suddenDeathAlarmStarted;

	private float crowdSingTime;

	private bool initDuplicates = true;

	private bool lateInit = true;

	/// <summary>
	/// Seconds between sudden-death balls. The forced sudden-death branch in Update lowers it to
	/// 0.8, and nothing in this class sets it back to 1.
	/// </summary>
	private float SuddenDeathBallInterval = 1f;

	/// <summary>
	/// Cap on live sudden-death balls; Update counts only non-null list entries against it.
	/// </summary>
	private int maxNumberOfSuddenDeathBalls = 10;

	/// <summary>
	/// Handle kept so Retry and ReloadGameAfterGoal can stop the explosion sequence started at a
	/// goal.
	/// </summary>
	protected Coroutine _explodeWithDelayRoutine;

	protected Coroutine _hideBallWithDelayRoutine;

	/// <summary>
	/// Items picked up this round: mission collection progress, and the default daily-challenge
	/// score in HandleHitsFootballKoth.
	/// </summary>
	public int itemsCollected = 0;

    /// <summary>
    /// Wall-clock times from DateTime.Now, so the analytics durations built from them ignore
    /// Time.timeScale and pauses.
    /// </summary>
    private DateTime _roundStartTime;
    private DateTime _ballSpawnTime;

	/// <summary>
	/// Filled by SetCars; only that method writes these fields here.
	/// </summary>
	private carsettings car1set = null;

	private carsettings car2set = null;

	/// <summary>
	/// Holds only the most recently duplicated car per side, because DuplicateCar overwrites it;
	/// DestroyCarDoubles therefore removes just the last pair.
	/// </summary>
	private GameObject car1dup;

	private GameObject car2dup;

	private GameUI _gameUI;

	/// <summary>
	/// Set when player 1 reaches matchLength; EndGame reads it to decide whether a mission counts
	/// as won.
	/// </summary>
	public bool player1Won = false;

	/// <summary>
	/// Number of extra enemy waves spawned so far in fall-means-losing mode; Update compares it
	/// with whole 5-second steps of _gameTimer.
	/// </summary>
	private int spawnedEnemies = 0;

	private List<SecretSoccerCarBehaviour> _cars;

    protected override void Awake() {
        _cars = new List<SecretSoccerCarBehaviour>();
    }

	/// <summary>
	/// Clears demoMode before base.OnEnable runs, then zeroes both scores and caches the GameUI
	/// that Update, CollectItem, EndGame and the setup methods use.
	/// </summary>
	protected override void OnEnable() {
		GameManager.Instance.matchSettings.demoMode = false;
		base.OnEnable();
		GameManager.Instance.footballScore1 = 0;
		GameManager.Instance.footballScore2 = 0;
		_gameUI = FindObjectOfType<GameUI>();
		GameManager.Instance.gameEnded = false;
	}

	protected override void Update() {
		base.Update();
		gameTime += Time.deltaTime;
		// The sudden-death logic runs only in these five football-style modes, and only when the
		// score counter enables sudden death.
		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament || _gman.matchSettings.gameMode == Utils.GameMode.FootballMission || _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth) {
			if (_scoreCounter.useSuddenDeath && !_gman.gameEnded) {
				// Destroyed balls were either nulled by this class or compare equal to null as
				// destroyed Unity objects, so only live balls are counted.
				int exist = 0;
				if (_scoreCounter.spawnedSuddenDeathBalls != null) {
					for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++) {
						if (_scoreCounter.spawnedSuddenDeathBalls[i] != null) {
							exist++;
						}
					}
				}
				// Once the cap is reached, the spawning coroutine is stopped and
				// suddenDeathStarted is cleared. If balls later drop below the cap while
				// gameTime is still past the threshold, the timed branch below starts a new
				// spawning coroutine.
				if (exist >= maxNumberOfSuddenDeathBalls) {
					if (_suddenDeathRoutine != null) {
						StopCoroutine(_suddenDeathRoutine);
					}
					suddenDeathStarted = false;
				} else if (!_scoreCounter.suddenDeathNow) {
					float timeToCrowdSing = 20f;
					float timeToSuddenDeath = 12f;
					if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission) {
						timeToSuddenDeath = _gman.matchSettings.suddenDeathTime;
					}
					if (gameTime > timeToCrowdSing && !crowdSinging) {
						crowdSinging = true;
					}
					if (gameTime > timeToSuddenDeath && !suddenDeathStarted) {
						suddenDeathStarted = true;
						if (_suddenDeathRoutine != null) {
							StopCoroutine(_suddenDeathRoutine);
						}
						_suddenDeathRoutine = StartCoroutine(SpawnSuddenDeathBalls());
					}
					if (gameTime > timeToSuddenDeath + 3f && !suddenDeathAlarmStarted) {
						// The sound plays only while a ball launcher exists and the score counter
						// is active, but the flag is set either way, so it is never retried.
						if (_scoreCounter.ballLauncher != null && _scoreCounter.gameObject.activeInHierarchy) {
							AudioManager.Instance.FXPlayOneShot("Sudden_Death_Counter");
						}
						suddenDeathAlarmStarted = true;
					}
				} else {
					// Forced phase (suddenDeathNow, set by SuddenDeathImmediately): spawning
					// starts on the first frame, with a faster launcher and a 0.8 s interval
					// instead of waiting for the time threshold.
					if (!suddenDeathStarted) {
                        if (_scoreCounter.ballLauncher == null) { //prevents nullreference exception during suddendeath pause menu
                            return;
                        }
						_scoreCounter.ballLauncher.GetComponent<BallLauncher>().SpeedUpSuddenDeath();
						SuddenDeathBallInterval = 0.8f;
						if (_suddenDeathRoutine != null) {
							StopCoroutine(_suddenDeathRoutine);
						}
						_suddenDeathRoutine = StartCoroutine(SpawnSuddenDeathBalls());
						suddenDeathStarted = true;
					}
					// In forced mode the counter sound waits until gameTime passes 3 s, so it
					// stays silent during the negative gameTime after a goal.
					if (!suddenDeathAlarmStarted && suddenDeathStarted && gameTime > 3f) {
						suddenDeathAlarmStarted = true;
						if (_scoreCounter.ballLauncher != null && _scoreCounter.gameObject.activeInHierarchy) {
							AudioManager.Instance.FXPlayOneShot("Sudden_Death_Counter");
						}
					}
				}
			}
		}
		// Crowd singing lasts 18 seconds, counted in scaled time, after which the timer starts
		// over.
		if (crowdSinging) {
			crowdSingTime += Time.deltaTime;
			if (crowdSingTime > 18f) {
				crowdSinging = false;
				crowdSingTime = 0f;
			}
		}
		// Once the game has ended or the goal menu is open, the timers and scoring below freeze;
		// the sudden-death block above still runs.
		if (GameManager.Instance.gameEnded || _gameUI.GoalMenu.activeSelf) {
			return;
		}
		// Mission time limit: the HUD shows the remaining time, timer minus _gameTimer. When it
		// runs out, the last character of the EndAfterTime parameter picks the winner: '1' scores
		// for player 1 and anything else for player 2. For example, with "60_2", SetupMission sets
		// a 60 s timer and player 2 scores at expiry.
		if (GameManager.Instance.matchSettings.timer > 0f && GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission) {
			_gameUI._hudUiScript.UpdateTime(GameManager.Instance.matchSettings.timer - _gameTimer);
			if (_gameTimer > GameManager.Instance.matchSettings.timer) {
				foreach (SportsMissionSetting missionSetting in NewSportsMissionManager.Instance.GetCurrentMission().MissionSettings) {
					if (missionSetting.GetMissionSettingType == SportsMissionSettingType.EndAfterTime_PlayerToWin) {
						if (missionSetting.GetMissionSettingParameter[missionSetting.GetMissionSettingParameter.Length - 1] == '1') {
							_scoreCounter.ScoreForPlayer(1);
						} else {
							_scoreCounter.ScoreForPlayer(2);
						}
					}
				}
			}
		}
		// In fall-means-losing matches outside missions, one more enemy wave spawns per whole 5
		// seconds of _gameTimer. For example, at _gameTimer 12.3 the quotient truncates to 2; if
		// spawnedEnemies is 1, it becomes 2 and one wave loads. The counter moves by one per
		// frame, so a lag catches up over several frames.
		if (_scoreCounter.fallMeansLosing && GameManager.Instance.matchSettings.gameMode != Utils.GameMode.FootballMission && (int)(_gameTimer / 5f) != spawnedEnemies) {
			spawnedEnemies++;
			// On map 311 each wave is two player-2 cars, one searched from each spawn position; on
			// other maps it is a single car at player 2's spawn.
			if (mapScript.id == 311) {
				LoadCar(_gman.matchSettings.p2Car, -1, 2, _gman.matchSettings.p2AIOn, GetSpawnPointForCar(mapScript.SpawnPositionP2, 2));
				LoadCar(_gman.matchSettings.p2Car, -1, 2, _gman.matchSettings.p2AIOn, GetSpawnPointForCar(mapScript.SpawnPositionP1, 2));
			} else {
				LoadCar(_gman.matchSettings.p2Car, -1, 2, _gman.matchSettings.p2AIOn, GetSpawnPointForCar(mapScript.SpawnPositionP2, 2));
			}
		}
		// Daily challenge with a timer, or any time-scored mode: time-scored modes count the
		// elapsed time up on the HUD, others count the remaining time down. When a non-time score
		// runs out of time, player 1 scores, which ends the challenge through
		// HandleHitsFootballKoth.
		if ((GameManager.Instance.matchSettings.timer > 0f && GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth) || _scoreCounter.scoreIsTime) {
			if (_scoreCounter.scoreIsTime) {
				_gameUI._hudUiScript.UpdateTime(_gameTimer);
			} else {
				_gameUI._hudUiScript.UpdateTime(GameManager.Instance.matchSettings.timer - _gameTimer, isUpDown: true);
			}
			if (_gameTimer > GameManager.Instance.matchSettings.timer && !_scoreCounter.scoreIsTime) {
				_scoreCounter.ScoreForPlayer(1);
			}
		}
		// Length scoring uses the first car's world x position. The HUD shows x / 100 with two
		// decimals, and _length keeps the raw value. For example, x = 1234 shows "12.34" and later
		// scores 1234; a negative x shows "0.00" and stores 0.
		if (_scoreCounter.scoreIsLength) {
			if (cars[0].Body.transform.position.x > 0f) {
				_gameUI._hudUiScript.UpdateScore((cars[0].Body.transform.position.x / 100f).ToString("0.00"));
				_length = cars[0].Body.transform.position.x;
			} else {
				_gameUI._hudUiScript.UpdateScore(0.ToString("0.00"));
				_length = 0f;
			}
		}
	}

	/// <summary>
	/// Resets the win and collection state in every mode. In the football modes it also destroys
	/// the live sudden-death balls before base.Retry and stops the goal routines after it; gameTime
	/// returns to 0 in every mode.
	/// </summary>
	public override void Retry() {
		GameManager.Instance.gameEnded = false;
		GameManager.Instance.gameStarted = true;
		itemsCollected = 0;
		player1Won = false;
		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament || _gman.matchSettings.gameMode == Utils.GameMode.FootballMission || _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth) {
			StopCoroutine(SpawnSuddenDeathBalls());
			// Entries are nulled rather than removed, so the list keeps its length; Update's count
			// and ExplodeBallWithDelay skip null entries.
			for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++) {
				if (_scoreCounter.spawnedSuddenDeathBalls[i] != null) {
					Destroy(_scoreCounter.spawnedSuddenDeathBalls[i]);
					_scoreCounter.spawnedSuddenDeathBalls[i] = null;
				}
			}
			base.Retry();
			if (_explodeWithDelayRoutine != null) {
				StopCoroutine(_explodeWithDelayRoutine);
			}
			if (_hideBallWithDelayRoutine != null) {
				StopCoroutine(_hideBallWithDelayRoutine);
			}
			suddenDeathStarted = false;
			suddenDeathAlarmStarted = false;
		}
		gameTime = 0f;
	}

	/// <summary>
	/// Empties the launcher's queue and destroys every live sudden-death ball. It needs
	/// _scoreCounter.ballLauncher to be non-null, because it calls GetComponent on it.
	/// </summary>
	public void CleanOldBalls() {
		StopCoroutine(SpawnSuddenDeathBalls());
		_scoreCounter.ballLauncher.GetComponent<BallLauncher>().ClearQueue();
        for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++)
        {
            if (_scoreCounter.spawnedSuddenDeathBalls[i] != null) {
                Destroy(_scoreCounter.spawnedSuddenDeathBalls[i]);
		        _scoreCounter.spawnedSuddenDeathBalls[i] = null;
            }
        }
	}

	/// <summary>
	/// Resumes play after the goal menu. It clears the old balls, stops recording 0.3 s later,
	/// raises GameStarted and restarts the round, which reruns the mission or challenge setup and
	/// the sound reset. Then it unpauses, stops the goal routines, resets the sudden-death state,
	/// and puts gameTime back to 0 from the -10 set at the goal, before unblocking the back button
	/// and hiding the goal menu.
	/// </summary>
	public void ReloadGameAfterGoal() {
        CleanOldBalls();
		RecordingManager.Instance.LateStopRecording(0.3f);
		OnGameStateChanged(GameStateEvent.GameStarted);
		RestartRound();
		if (_paused) {
			Unpause();
		}
		if (_explodeWithDelayRoutine != null) {
			StopCoroutine(_explodeWithDelayRoutine);
		}
		if (_hideBallWithDelayRoutine != null) {
			StopCoroutine(_hideBallWithDelayRoutine);
		}
		suddenDeathStarted = false;
		suddenDeathAlarmStarted = false;
		gameTime = 0f;
		GameUI gameUI = FindObjectOfType<GameUI>();
		gameUI.blockBackButton = false;
		gameUI.panelFootballModeUI.GetComponent<FootballModeUI>().SetStarsBasedOnScore();
		gameUI.GoalMenu.SetActive(value: false);
		// In TwoVSTwo a fresh pair of duplicate cars is added after every goal; this method does
		// not call DestroyCarDoubles.
		if (GameManager.Instance.currentGameType == GameManager.GameType.TwoVSTwo) {
			CreateCarDoubles();
		}
	}

	/// <summary>
	/// When falling means losing, a player-1 fall scores for player 2 and restarts the wave count.
	/// On map 311, player-2 cars respawn at a randomly chosen spawn position; Random.Range with
	/// ints excludes the maximum, so it returns 0 or 1 with equal chance. Other cars respawn at
	/// their own player's spawn.
	/// </summary>
	public virtual void CarOutOfBounds(Transform car) {
		if (_scoreCounter.fallMeansLosing && car.GetComponent<CarBehavior>().GetPlayer() == 1) {
			_scoreCounter.ScoreForPlayer(2);
			spawnedEnemies = 0;
		}
		if (mapScript.id == 311 && car.GetComponent<CarBehavior>().GetPlayer() == 2) {
			if (UnityEngine.Random.Range(0, 2) == 1) {
				CarOutOfBoundsWithNewSpawnPoint(car, mapScript.SpawnPositionP1);
			} else {
				CarOutOfBoundsWithNewSpawnPoint(car, mapScript.SpawnPositionP2);
			}
		} else {
			StartCoroutine(TryToSpawn(car.GetComponent<CarBehavior>().GetPlayer()));
			RemoveCar(car.gameObject, 0f);
		}
	}

    /// <summary>
    /// Reads the car choice and AI settings once, then retries the free-point search every 0.3
    /// unscaled seconds while the returned x is NaN. The unscaled wait keeps the retry running
    /// during the 0.5 time scale after a goal and during pauses. After spawning it clears the
    /// player's Jumped flag.
    /// </summary>
    private IEnumerator TryToSpawn(int player) {
		int car1 = _gman.matchSettings.p1Car;
		int car2 = _gman.matchSettings.p2Car;
		bool p1AI = _gman.matchSettings.p1AIOn;
		bool p2AI = _gman.matchSettings.p2AIOn;
		Vector3 spawnPos;
		if (player == 1) {
			spawnPos = mapScript.SpawnPositionP1;
		} else {
			spawnPos = mapScript.SpawnPositionP2;
		}
		while(true) {
			Vector3 newSpawnPoint = GetSpawnPointForCar(spawnPos, player);
			if (!float.IsNaN(newSpawnPoint.x)) {
				if (player == 1) {
					LoadCar(car1, -1, 1, p1AI, newSpawnPoint);
					GameManager.Instance.Player1Jumped = false;
				} else {
					LoadCar(car2, -1, 2, p2AI, newSpawnPoint);
					GameManager.Instance.Player2Jumped = false;
				}
				break;
			}
			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(.3f));
		}
	}

	public virtual void CarOutOfBoundsWithNewSpawnPoint(Transform car, Vector3 pos, Vector3 forceOnStart = default(Vector3), bool moveCar = false) {
		// A negative gameTime means a goal was just scored and the reload has not happened yet, so
		// falls in that window cause no score, respawn or removal.
		if (gameTime < 0f) {
			return;
		}
		if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission && _scoreCounter.fallMeansLosing && car.GetComponent<CarBehavior>().GetPlayer() == 1) {
			_scoreCounter.ScoreForPlayer(2);
		}
		// On maps 309, 313 and 324 a fall ends the point: player 2 scores, the camera halts and no
		// respawn is started.
		if (mapScript.id == 309 || mapScript.id == 313 || mapScript.id == 324) {
			_scoreCounter.ScoreForPlayer(2);
			haltCamera = true;
		} else if (mapScript.id == 315) {
			// Map 315 passes the existing CarBehavior so that, with moveCar, the same car is
			// repositioned instead of a new one being loaded.
			StartCoroutine(TryToSpawn(car.GetComponent<CarBehavior>().GetPlayer(), pos, forceOnStart, moveCar, car.GetComponent<CarBehavior>()));
		} else {
			StartCoroutine(TryToSpawn(car.GetComponent<CarBehavior>().GetPlayer(), pos, forceOnStart));
		}
		// When moveCar is set the car is reused by TryToSpawn, so it must not be removed.
		if (!moveCar) {
			RemoveCar(car.gameObject, 0f);
		}
	}

	/// <summary>
	/// Finds a spawn point whose 30-unit circle overlaps nothing on the Cars, Helmets,
	/// FloatingVehicle, Football or Level layers. The initial point is returned at once if it is
	/// free.
	/// </summary>
	private Vector3 GetSpawnPointForCar(Vector3 initialPoint, int player) {
		Vector3 position = initialPoint;
		int layerMask = 1 << LayerMask.NameToLayer("Cars") | 1 << LayerMask.NameToLayer("Helmets") | 1 << LayerMask.NameToLayer("FloatingVehicle") | 1 << LayerMask.NameToLayer("Football") | 1 << LayerMask.NameToLayer("Level");
		if (Physics2D.OverlapCircleAll(position, 30f, layerMask).Length == 0) {
			return position;
		}
		if (spawnOffsets == null) {
			spawnOffsets = new Vector3[15] {
				new Vector3(-70f, 0f, 0f),
				new Vector3(70f, 0f, 0f),
				new Vector3(70f, 70f, 0f),
				new Vector3(-70f, 70f, 0f),
				new Vector3(0f, 30f, 0f),
				new Vector3(-30f, 0f, 0f),
				new Vector3(30f, 0f, 0f),
				new Vector3(30f, 30f, 0f),
				new Vector3(-30f, 30f, 0f),
				new Vector3(0f, 90f, 0f),
				new Vector3(-90f, 0f, 0f),
				new Vector3(90f, 0f, 0f),
				new Vector3(90f, 90f, 0f),
				new Vector3(-90f, 90f, 0f),
				new Vector3(0f, 90f, 0f),
			};
		}
		// The search makes up to 200 probes in columns of four heights. For player 1 and a 15
		// step, it probes offsets (0,0), (0,15), (0,30), (0,45), then moves 15 along x and raises
		// the step to 18: (15,0), (15,18), and so on. Player 1 moves toward +x and player 2 toward
		// -x. The 200 probes cover 50 columns, the last one 735 units out.
		int tryCount = 200;
		int subCount = 0;
		int step = 15;
		Vector3 addSpawn = Vector3.zero;
		while (tryCount > 0) {
			if (player == 1) {
				if (Physics2D.OverlapCircleAll(position + addSpawn, 30f, layerMask).Length == 0) {
					return position + addSpawn;
				}
				if (subCount < 3) {
					addSpawn.y += step;
					subCount++;
				} else if (subCount >= 3) {
					addSpawn.x += 15f;
					subCount = 0;
					addSpawn.y = 0f;
					step += 3;
				}
			}
			if (player == 2) {
				if (Physics2D.OverlapCircleAll(position + addSpawn, 30f, layerMask).Length == 0) {
					return position + addSpawn;
				}
				if (subCount < 3) {
					addSpawn.y += step;
					subCount++;
				} else if (subCount >= 3) {
					addSpawn.x -= 15f;
					subCount = 0;
					addSpawn.y = 0f;
					step += 3;
				}
			}
			tryCount--;
		}
		// When every probe is blocked, or player is neither 1 nor 2 so the offset never changes,
		// the world origin is returned.
		return new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// The car leaves the cars list and OnCarRemoved fires at once, so it stops counting as active
	/// before its fade-out finishes.
	/// </summary>
	protected override void RemoveCar(GameObject car, float delay) {
		CarBehavior component = car.GetComponent<CarBehavior>();
		cars.Remove(component);
		OnCarRemoved(component);
		StartCoroutine(DelayCarDestruction(car));
	}

	/// <summary>
	/// The CarBehavior is destroyed first so the car stops acting. Every SpriteRenderer's alpha
	/// then falls from 1 toward 0 by Time.deltaTime per frame, about one second at normal speed and
	/// about two real seconds at the 0.5 time scale. Null checks cover renderers or a car destroyed
	/// elsewhere during the fade.
	/// </summary>
	private IEnumerator DelayCarDestruction(GameObject car) {
		SpriteRenderer[] rends = car.GetComponentsInChildren<SpriteRenderer>();
		Destroy(car.GetComponent<CarBehavior>());
		for (float t = 1f; t > 0f; t -= Time.deltaTime) {
			for (int i = 0; i < rends.Length; i++) {
				if (rends[i] != null) {
					Color color = rends[i].color;
					color.a = t;
					rends[i].color = color;
				}
			}
			yield return null;
		}
		if (car != null) {
			Destroy(car);
		}
	}

	/// <summary>
	/// The mission or daily-challenge setup runs after base.RestartRound, so its flags apply to the
	/// new round. The wave count and both analytics clocks restart, and the crowd loop plays again
	/// from the start.
	/// </summary>
	protected override void RestartRound() {
		base.RestartRound();
		spawnedEnemies = 0;
		if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission) {
			SetupMission();
		}
		if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth) {
			SetupKoth();
		}
        _roundStartTime = DateTime.Now;
        _ballSpawnTime = DateTime.Now;
		HandleFootballSoundReset();
	}

	protected void HandleFootballSoundReset() {
		string basicMusicFile = AudioManager.Instance.basicMusicFile;
		// The music switches to the current map's theme each round. The crowd loop plays at volume
		// 0.8, loops, and goes through the first mixer group matching "CarEngine"; indexing [0]
		// throws if no group matches.
		AudioManager.Instance.ChangeMusicTo(this.mapScript.theme);
		this._crowdLoop = base.GetComponent<AudioSource>();
		if (this._crowdLoop == null) {
			base.gameObject.AddComponent<AudioSource>();
			this._crowdLoop = base.GetComponent<AudioSource>();
		}
		this._crowdLoop.clip = AudioManager.Instance.GetAudioClip("Crowd_BasicLoop");
		this._crowdLoop.volume = 0.8f;
		this._crowdLoop.loop = true;
		this._crowdLoop.playOnAwake = false;
		this._crowdLoop.outputAudioMixerGroup = AudioManager.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
		this._crowdLoop.Play();
	}

	/// <summary>
	/// Plain match, SecretSoccer and Tournament goal handling. Reaching matchLength ends the game
	/// and logs a player-1 car event with value "1" for a player-1 win.
	/// </summary>
	private void HandleHitsFootball() {
		if (this._p1Goal) {
			bool footballLose = false;
			if (GameManager.Instance.footballScore1 >= GameManager.Instance.matchLength) {
				footballLose = true; // Player 1 has more goals, so player 1 wins.
				player1Won = true;
				string nameKey = _gman.GetCar(_gman.ActiveP1Car).nameKey;
				AnalyticsController.Event("Car " + nameKey, new string[2] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "1" } });
				EndGame();
			} else {
				GameUI gameUI = FindObjectOfType<GameUI>();
				// The goal menu appears only if the ContinousMatchesEnabled preference is -1, the
				// mode is a mission or daily challenge, or the map theme is MotorSports. In that
				// case both control panels hide, the back button is blocked, and the menu opens
				// 0.25 s later via Invoke, which runs on scaled time and so waits about 0.5 real
				// seconds at the 0.5 time scale.
				if (PlayerPrefs.GetInt("ContinousMatchesEnabled") == -1 || GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission || GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth || mapScript.theme == Utils.LevelTheme.MotorSports) {
					gameUI.panel1PControls.SetActive(value: false);
					gameUI.panel2PControls.SetActive(value: false);
					Invoke("ActivateGoalMenu", 0.25f);
					gameUI.blockBackButton = true;
				}
				Text component = gameUI.GoalMenu.transform.Find("GoalText").GetComponent<Text>();
				component.color = new Color(0.2627451f, 0.654902f, 0.972549f);
				// Against the AI the label is picked at random; in a two-player match it is always
				// the fixed key for this side.
				if (GameManager.Instance.matchSettings.p2AIOn) {
					SetRandomGoalText(1);
				} else {
					gameUI.GoalMenu.transform.Find("GoalText").GetComponent<LocalizedLabel>().SetKey("blue_scores");
				}
				// Without recording support the replay caption is made fully transparent and the
				// replay button is hidden.
				if (!RecordingManager.Instance.IsSupported()) {
					Debug.Log("Disabling Replay UI");
					Text txt = gameUI.GoalMenu.transform.Find("WatchReplayText").GetComponent<Text>();
					if (txt != null) {
						txt.color = new Color(1f, 1f, 1f, 0f);
					}
					gameUI.GoalMenu.transform.Find("Buttons").transform.Find("WatchReplay").gameObject.SetActive(value: false);
				}
			}
			OnPlayerScored(1, GameManager.Instance.footballScore1, footballLose);
			player1Won = footballLose;
			_p1Goal = false;
		} else if (this._p2Goal) {
			bool footballLose = false;
			if (GameManager.Instance.footballScore2 >= GameManager.Instance.matchLength) {
				footballLose = true;
				// A player-2 win is logged under player 1's car key with value "0", which records
				// it as player 1's loss.
				string nameKey = _gman.GetCar(_gman.ActiveP1Car).nameKey;
				AnalyticsController.Event("Car " + nameKey, new string[2] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "0" } });
				EndGame();
			} else {
				GameUI gameUI = FindObjectOfType<GameUI>();
				if (PlayerPrefs.GetInt("ContinousMatchesEnabled") == -1 || GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission || GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth || mapScript.theme == Utils.LevelTheme.MotorSports) {
					gameUI.panel1PControls.SetActive(value: false);
					gameUI.panel2PControls.SetActive(value: false);
					Invoke("ActivateGoalMenu", 0.25f);
					gameUI.blockBackButton = true;
				}
				Text component = gameUI.GoalMenu.transform.Find("GoalText").GetComponent<Text>();
				component.color = new Color(1f, 0.17254902f, 0.2f);
				if (GameManager.Instance.matchSettings.p2AIOn) {
					SetRandomGoalText(2);
				} else {
					gameUI.GoalMenu.transform.Find("GoalText").GetComponent<LocalizedLabel>().SetKey("red_scores");
				}
				Debug.Log("PlayerPrefs: " + PlayerPrefs.GetInt("EveryplayEnabled"));
				if (!RecordingManager.Instance.IsSupported()) {
					Debug.Log("Disabling Replay UI");
					Text txt = gameUI.GoalMenu.transform.Find("WatchReplayText").GetComponent<Text>();
					if (txt != null) {
						txt.color = new Color(1f, 1f, 1f, 0f);
					}
					gameUI.GoalMenu.transform.Find("Buttons").transform.Find("WatchReplay").gameObject.SetActive(value: false);
				}
			}
			OnPlayerScored(2, GameManager.Instance.footballScore2, footballLose);
			_p2Goal = false;
		}
	}

	/// <summary>
	/// Picks the goal label key at random from a pool that depends on the map theme. Random.Range
	/// with ints excludes the upper bound, so every key is equally likely. For example, a player-1
	/// goal on a Football map draws from six keys, 1/6 each, and on a MotorSports map from three.
	/// </summary>
	private void SetRandomGoalText(int player) {
		GameUI gameUI = FindObjectOfType<GameUI>();
		string txt = string.Empty;
		if (player == 1) {
			List<string> list = new List<string>();
			list.Add("wow");
			list.Add("awesome");
			list.Add("blue_scores");
			if (mapScript.theme == Utils.LevelTheme.Football) {
				list.Add("nice_goal");
				list.Add("goal");
			}
			if (mapScript.theme != Utils.LevelTheme.MotorSports) {
				list.Add("great_shot");
			}
			int randomNumber = UnityEngine.Random.Range(0, list.Count);
			txt = list[randomNumber];
		} else {
			List<string> list = new List<string>();
			list.Add("red_scores");
			list.Add("whoops");
			if (mapScript.theme == Utils.LevelTheme.Football) {
				list.Add("goal");
			}
			int randomNumber = UnityEngine.Random.Range(0, list.Count);
			txt = list[randomNumber];
		}
		gameUI.GoalMenu.transform.Find("GoalText").GetComponent<LocalizedLabel>().SetKey(txt);
	}

	/// <summary>
	/// Called by name through Invoke, so renaming this method breaks the delayed goal menu without
	/// a compile error.
	/// </summary>
	private void ActivateGoalMenu() {
		GameUI gameUI = FindObjectOfType<GameUI>();
		gameUI.GoalMenu.SetActive(value: true);
	}

	/// <summary>
	/// Mission goal handling. Unlike HandleHitsFootball, it opens the goal menu immediately and
	/// always uses a random label. A player-2 goal ends the mission at once when foundFlawless is
	/// set, and otherwise only at matchLength.
	/// </summary>
	private void HandleHitsFootballMission() {
		if (this._p1Goal) {
			bool footballLose = false;
			if (GameManager.Instance.footballScore1 >= GameManager.Instance.matchLength) {
				footballLose = true; // Player 1 has more goals, so player 1 wins.
				player1Won = true;
				string nameKey = _gman.GetCar(_gman.ActiveP1Car).nameKey;
				AnalyticsController.Event("Car " + nameKey, new string[2] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "1" } });
				EndGame();
			} else {
				GameUI gameUI = FindObjectOfType<GameUI>();
				if (PlayerPrefs.GetInt("ContinousMatchesEnabled") == -1 || GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission || GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth || mapScript.theme == Utils.LevelTheme.MotorSports) {
					gameUI.GoalMenu.SetActive(value: true);
					gameUI.panel1PControls.SetActive(value: false);
					gameUI.panel2PControls.SetActive(value: false);
					gameUI.blockBackButton = true;
				}
				Text component = gameUI.GoalMenu.transform.Find("GoalText").GetComponent<Text>();
				component.color = new Color(0.2627451f, 0.654902f, 0.972549f);
				SetRandomGoalText(1);
				Debug.Log("PlayerPrefs: " + PlayerPrefs.GetInt("EveryplayEnabled"));
				if (!RecordingManager.Instance.IsSupported()) {
					Debug.Log("Disabling Replay UI");
					Text txt = gameUI.GoalMenu.transform.Find("WatchReplayText").GetComponent<Text>();
					if (txt != null) {
						txt.color = new Color(1f, 1f, 1f, 0f);
					}
					gameUI.GoalMenu.transform.Find("Buttons").transform.Find("WatchReplay").gameObject.SetActive(value: false);
				}
			}
			OnPlayerScored(1, GameManager.Instance.footballScore1, footballLose);
			_p1Goal = false;
		} else if (this._p2Goal) {
			bool footballLose = false;
			if (GameManager.Instance.foundFlawless) {
				footballLose = true;
				string nameKey = _gman.GetCar(_gman.ActiveP1Car).nameKey;
				AnalyticsController.Event("Car " + nameKey, new string[2] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "0" } });
				EndGame();
			} else if (GameManager.Instance.footballScore2 >= GameManager.Instance.matchLength) {
				footballLose = true;
				string nameKey = _gman.GetCar(_gman.ActiveP1Car).nameKey;
				AnalyticsController.Event("Car " + nameKey, new string[2] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "0" } });
				EndGame();
			} else {
				GameUI gameUI = FindObjectOfType<GameUI>();
				if (PlayerPrefs.GetInt("ContinousMatchesEnabled") == -1 || GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission || GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth || mapScript.theme == Utils.LevelTheme.MotorSports) {
					gameUI.GoalMenu.SetActive(value: true);
					gameUI.panel1PControls.SetActive(value: false);
					gameUI.panel2PControls.SetActive(value: false);
					gameUI.blockBackButton = true;
				}
				Text component = gameUI.GoalMenu.transform.Find("GoalText").GetComponent<Text>();
				component.color = new Color(1f, 0.17254902f, 0.2f);
				SetRandomGoalText(2);
				Debug.Log("PlayerPrefs: " + PlayerPrefs.GetInt("EveryplayEnabled"));
				if (!RecordingManager.Instance.IsSupported()) {
					Debug.Log("Disabling Replay UI");
					Text txt = gameUI.GoalMenu.transform.Find("WatchReplayText").GetComponent<Text>();
					if (txt != null) {
						txt.color = new Color(1f, 1f, 1f, 0f);
					}
					gameUI.GoalMenu.transform.Find("Buttons").transform.Find("WatchReplay").gameObject.SetActive(value: false);
				}
			}
			OnPlayerScored(2, GameManager.Instance.footballScore2, footballLose);
			_p2Goal = false;
		}
	}

	/// <summary>
	/// In a daily challenge any goal ends the run. The score is itemsCollected by default,
	/// _gameTimer in hundredths for time challenges, and the truncated _length for length
	/// challenges. For example, _gameTimer 12.345 gives 1234.
	/// </summary>
	private void HandleHitsFootballKoth() {
		if (!this._p1Goal && !this._p2Goal) {
			return;
		}
		DailyKothChallenge kothChallenge = GameManager.Instance.kothChallengeManager.GetKothChallenge();
		// The previous score is saved in oldKothScore before it may be overwritten below.
		GameManager.Instance.oldKothScore = GameManager.Instance.PlayerData.currentKothScore;
		int newScore = itemsCollected;
		if (kothChallenge.scoreIsTime) {
			newScore = (int)(_gameTimer * 100f);
		}
		if (kothChallenge.scoreIsLength) {
			newScore = (int)_length;
		}
		// Rewards are granted only when the new score beats the stored one and changes the star
		// count. It awards one reward kind per star gained, chosen at random among the kinds not
		// yet earned, each at most once. For example, rising from 1 to 3 stars with all three
		// kinds unearned awards two different kinds.
		if (kothChallenge.isBetterThan(newScore, GameManager.Instance.PlayerData.currentKothScore) && kothChallenge.getStars(GameManager.Instance.PlayerData.currentKothScore) != kothChallenge.getStars(newScore)) {
			if (!_gman.PlayerData.kothCoins || !_gman.PlayerData.kothTickets || !_gman.PlayerData.kothUpgradePoints) {
				int difference = kothChallenge.getStars(newScore) - kothChallenge.getStars(GameManager.Instance.PlayerData.currentKothScore);
				List<string> possibleAwards = new List<string>();
				if (!_gman.PlayerData.kothTickets) {
					possibleAwards.Add("tickets");
				}
				if (!_gman.PlayerData.kothCoins) {
					possibleAwards.Add("coins");
				}
				if (!_gman.PlayerData.kothUpgradePoints) {
					possibleAwards.Add("upgrades");
				}
				while (difference > 0 && possibleAwards.Count > 0) {
					int index = UnityEngine.Random.Range(0, possibleAwards.Count);
					if (possibleAwards[index] == "tickets") {
						GameManager.Instance.kothChallengeManager.AwardTickets = true;
					} else if (possibleAwards[index] == "coins") {
						GameManager.Instance.kothChallengeManager.AwardCoins = true;
					} else {
						GameManager.Instance.kothChallengeManager.AwardUpgradePoints = true;
					}
					possibleAwards.RemoveAt(index);
					difference--;
				}
			}
		}
		// A stored score of -1 or below means no score yet, so the first result is always stored.
		// The per-challenge high score is added and reported on first play, and later only when
		// beaten.
		if (GameManager.Instance.PlayerData.currentKothScore <= -1 || kothChallenge.isBetterThan(newScore, GameManager.Instance.PlayerData.currentKothScore)) {
			GameManager.Instance.PlayerData.currentKothScore = newScore;
			if (!GameManager.Instance.PlayerData.kothHighScores.ContainsKey(kothChallenge.id)) {
				GameManager.Instance.PlayerData.kothHighScores.Add(kothChallenge.id, newScore);
				GameManager.Instance.GetLeaderBoard.ReportScore(newScore, kothChallenge.leaderboardIdAndroid);
			} else if (kothChallenge.isBetterThan(newScore, GameManager.Instance.PlayerData.kothHighScores[kothChallenge.id])) {
				GameManager.Instance.PlayerData.kothHighScores[kothChallenge.id] = newScore;
				GameManager.Instance.GetLeaderBoard.ReportScore(newScore, kothChallenge.leaderboardIdAndroid);
			}
		}
		EndGame();
		// Reported as a finishing score for player 1 whichever side triggered the goal, and both
		// flags are cleared.
		OnPlayerScored(1, GameManager.Instance.footballScore1, playerWon: true);
		_p2Goal = false;
		_p1Goal = false;
	}

	/// <summary>
	/// Routes goal processing by mode; modes outside these five do nothing here.
	/// </summary>
	protected override void HandleHits() {
		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament) {
			HandleHitsFootball();
			return;
		}
		if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission) {
			HandleHitsFootballMission();
		}
		if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth) {
			HandleHitsFootballKoth();
		}
	}

	protected override void EndGame() {
		// suddenDeathNow and gameEnded are set before base.EndGame so Update stops its forced
		// sudden-death and scoring paths. Recording stops 0.25 s later, and the round duration is
		// logged in seconds.
		_scoreCounter.suddenDeathNow = false;
		GameManager.Instance.gameEnded = true;
		_gameUI.blockBackButton = true;
		base.EndGame();
		RecordingManager.Instance.LateStopRecording(0.25f);
        TimeSpan timeSpan = DateTime.Now - _roundStartTime;
        AnalyticsController.Event("RoundTime", new string[1] { "Round" }, new Dictionary<string, string> { { "value", timeSpan.TotalSeconds.ToString() } });
		if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission) {
			if (player1Won) {
				// On a mission win the mission's state entry is created as Unplayed if missing and
				// then set to Played. Game phase 2 advances to 3 with a first-time-flow log, and
				// only then is the game saved; a loss only logs the Lost event.
				if (!GameManager.Instance.PlayerData.MissionStates.ContainsKey(NewSportsMissionManager.Instance.CurrentMission.MissionID)) {
					GameManager.Instance.PlayerData.MissionStates.Add(NewSportsMissionManager.Instance.CurrentMission.MissionID, new Serializer.MissionDataObject(Serializer.MissionDataObject.MissionStateEnum.Unplayed));
				}
				GameManager.Instance.PlayerData.MissionStates[NewSportsMissionManager.Instance.CurrentMission.MissionID].MissionState = Serializer.MissionDataObject.MissionStateEnum.Played;
				if (GameManager.Instance.PlayerData.gamePhase == 2) {
					GameManager.Instance.PlayerData.gamePhase++;
					AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
				}
				GameManager.Instance.SaveGame();
				AnalyticsManager.Instance.LogMissionEvent(AnalyticsManager.MissionEvent.Won, NewSportsMissionManager.Instance.GetCurrentMission().MissionID);
			} else {
				AnalyticsManager.Instance.LogMissionEvent(AnalyticsManager.MissionEvent.Lost, NewSportsMissionManager.Instance.GetCurrentMission().MissionID);
			}
		}
	}

    protected virtual void ShowInterstitial() {
    }

    /// <summary>
    /// Same retry loop as the other overload. It reuses oldCar only when moveCar is set and oldCar
    /// is non-null, and otherwise loads a new car. Every Rigidbody2D among the car body's siblings
    /// gets forceOnStart as its velocity; the default zero vector leaves the car at rest. Finally
    /// the car is moved to the point when moveCar is set.
    /// </summary>
    private IEnumerator TryToSpawn(int player, Vector3 pos, Vector3 forceOnStart = default(Vector3), bool moveCar = false, CarBehavior oldCar = null) {
		int car1 = _gman.matchSettings.p1Car;
		int car2 = _gman.matchSettings.p2Car;
		bool p1AI = _gman.matchSettings.p1AIOn;
		bool p2AI = _gman.matchSettings.p2AIOn;
		while (true) {
			Vector3 newSpawnPoint = GetSpawnPointForCar(pos, player);
			if (!float.IsNaN(newSpawnPoint.x)) {
				CarBehavior carBehavior = null;
				if (player == 1) {
					carBehavior = oldCar;
					if (carBehavior == null || !moveCar) {
						carBehavior = LoadCar(car1, -1, 1, p1AI, newSpawnPoint);
					}
					for (int i = 0; i < carBehavior.Body.transform.parent.childCount; i++) {
						Rigidbody2D component = carBehavior.Body.transform.parent.GetChild(i).GetComponent<Rigidbody2D>();
						if (component != null) {
							component.velocity = forceOnStart;
						}
					}
					GameManager.Instance.Player1Jumped = false;
				} else {
					carBehavior = oldCar;
					if (carBehavior == null || !moveCar) {
						carBehavior = LoadCar(car2, -1, 2, p2AI, newSpawnPoint);
					}
					for (int j = 0; j < carBehavior.Body.transform.parent.childCount; j++) {
						Rigidbody2D carRigidbody = carBehavior.Body.transform.parent.GetChild(j).GetComponent<Rigidbody2D>();
						if (carRigidbody != null) {
							carRigidbody.velocity = forceOnStart;
						}
					}
					GameManager.Instance.Player2Jumped = false;
				}
				if (moveCar && carBehavior != null) {
					carBehavior.MoveCarTo(newSpawnPoint);
				}
				break;
			}
			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(.3f));
		}
	}

    /// <summary>
    /// Marks the scorer, logs seconds since the last ball spawn, sets gameTime to -10 to hold off
    /// sudden death and fall handling, and clears the sudden-death flags. The ball explodes after
    /// 0.3 s of scaled time, 0.6 real seconds once timeScale drops to 0.5 on the last line.
    /// </summary>
    private void GoalScoredFootball(int player) {
        if (player == 1) {
            _p1Goal = true;
        } else if (player == 2) {
            _p2Goal = true;
        }
        TimeSpan timeSpan = DateTime.Now - _ballSpawnTime;
        AnalyticsController.Event("GoalTime", new string[1] { "Round" }, new Dictionary<string, string> { { "value", timeSpan.TotalSeconds.ToString() } });
        _ballSpawnTime = DateTime.Now;
        gameTime = -10f;
        suddenDeathStarted = false;
        suddenDeathAlarmStarted = false;
        _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.3f));
        _hideBallWithDelayRoutine = StartCoroutine(HideBallWithDelay(0.8f));
        PlayGoalSoundEffects();
        Time.timeScale = 0.5f;
    }

    /// <summary>
    /// Same as GoalScoredFootball, except that the ball explodes after 0.8 s of scaled time.
    /// </summary>
    private void GoalScoredFootballMission(int player) {
        if (player == 1) {
            _p1Goal = true;
        } else if (player == 2) {
            _p2Goal = true;
        }
        TimeSpan timeSpan = DateTime.Now - _ballSpawnTime;
        AnalyticsController.Event("GoalTime", new string[1] { "Round" }, new Dictionary<string, string> { { "value", timeSpan.TotalSeconds.ToString() } });
        _ballSpawnTime = DateTime.Now;
        gameTime = -10f;
        suddenDeathStarted = false;
        suddenDeathAlarmStarted = false;
        _explodeWithDelayRoutine = this.StartCoroutine(this.ExplodeBallWithDelay(0.8f));
        _hideBallWithDelayRoutine = this.StartCoroutine(this.HideBallWithDelay(0.8f));
        this.PlayGoalSoundEffects();
        Time.timeScale = 0.5f;
    }

    /// <summary>
    /// Daily-challenge variant: it sends no GoalTime analytics event, and the explosion waits 0.8
    /// s.
    /// </summary>
    private void GoalScoredFootballKoth(int player) {
        if (player == 1) {
            _p1Goal = true;
        } else if (player == 2) {
            _p2Goal = true;
        }
        TimeSpan timeSpan = DateTime.Now - _ballSpawnTime;
        _ballSpawnTime = DateTime.Now;
        gameTime = -10f;
        suddenDeathStarted = false;
        suddenDeathAlarmStarted = false;
        _explodeWithDelayRoutine = base.StartCoroutine(ExplodeBallWithDelay(0.8f));
        _hideBallWithDelayRoutine = base.StartCoroutine(HideBallWithDelay(0.8f));
        PlayGoalSoundEffects();
        Time.timeScale = 0.5f;
    }

	/// <summary>
	/// Entry point for goals; it picks the mode-specific handler, and goals in other modes are
	/// ignored.
	/// </summary>
	public virtual void GoalScored(int player) {
		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament) {
			GoalScoredFootball(player);
			return;
		}
		if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission) {
			GoalScoredFootballMission(player);
		}
		if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth) {
			GoalScoredFootballKoth(player);
		}
	}

	/// <summary>
	/// Item pickups count only while the game is running and the goal menu is closed, and only in
	/// missions and daily challenges. With a positive target the HUD shows progress, and reaching
	/// it scores for player 1; for example, with a target of 3 the third pickup calls
	/// ScoreForPlayer(1). A target of 0 or below, such as the challenge default of -1, shows only
	/// the count.
	/// </summary>
	public void CollectItem() {
		if (GameManager.Instance.gameEnded || _gameUI.GoalMenu.activeSelf) {
			return;
		}
		if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission) {
            itemsCollected++;
            if (_scoreCounter.trophiesToCollect > 0) {
                _gameUI._hudUiScript.SetCollectionAmount(itemsCollected, _scoreCounter.trophiesToCollect);
                if (itemsCollected >= _scoreCounter.trophiesToCollect) {
                    _scoreCounter.ScoreForPlayer(1);
                }
            } else {
                _gameUI._hudUiScript.SetCollectionAmount(itemsCollected);
            }
		} else if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth) {
            itemsCollected++;
            if (_scoreCounter.trophiesToCollect > 0) {
                _gameUI._hudUiScript.SetCollectionAmount(itemsCollected, _scoreCounter.trophiesToCollect);
                if (itemsCollected >= _scoreCounter.trophiesToCollect) {
                    _scoreCounter.ScoreForPlayer(1);
                }
            } else {
                _gameUI._hudUiScript.SetCollectionAmount(itemsCollected);
            }
		}
	}

	/// <summary>
	/// Warns the launcher 5 seconds ahead, then waits 5 s in scaled time. If sudden death is still
	/// on, it spawns balls every SuddenDeathBallInterval seconds until suddenDeathStarted is
	/// cleared, adding each one to the list that Update counts against the cap.
	/// </summary>
	private IEnumerator SpawnSuddenDeathBalls() {
		_scoreCounter.ballLauncher.GetComponent<BallLauncher>().StartDelayedSuddenDeath(5f);
		yield return new WaitForSeconds(5f);
		if (suddenDeathStarted) {
			GameObject o;
			// Classic balls are used only when the SpecialBallsEnabled preference is -1 and the
			// mode is neither a mission nor a daily challenge; otherwise the balls are of the
			// SuddenDeath type.
			if (PlayerPrefs.GetInt("SpecialBallsEnabled") == -1 && GameManager.Instance.matchSettings.gameMode != Utils.GameMode.FootballMission && GameManager.Instance.matchSettings.gameMode != Utils.GameMode.FootballKoth) {
				o = _scoreCounter.SpawnBall(Football.BallType.Classic);
			} else {
				o = _scoreCounter.SpawnBall(Football.BallType.SuddenDeath);
			}
			_scoreCounter.spawnedSuddenDeathBalls.Add(o);
		}
		while (suddenDeathStarted) {
			GameObject o;
			if (PlayerPrefs.GetInt("SpecialBallsEnabled") == -1 && GameManager.Instance.matchSettings.gameMode != Utils.GameMode.FootballMission && GameManager.Instance.matchSettings.gameMode != Utils.GameMode.FootballKoth) {
				o = _scoreCounter.SpawnBall(Football.BallType.Classic);
			} else {
				o = _scoreCounter.SpawnBall(Football.BallType.SuddenDeath);
			}
			_scoreCounter.spawnedSuddenDeathBalls.Add(o);
			yield return new WaitForSeconds(SuddenDeathBallInterval);
		}
	}

	/// <summary>
	/// Overrides the base method with an empty body, so the base statistics update does not run for
	/// this scene.
	/// </summary>
	protected override void UpdatePlayerStatistics() {
	}

	/// <summary>
	/// While both scores are below matchLength, a goal plays the theme's horn and one of two crowd
	/// cheers at random. Once either score has reached matchLength, it plays the victory crowd
	/// instead. Football and AmericanFootball maps use a different horn for that final goal; themes
	/// not listed get no horn.
	/// </summary>
	protected void PlayGoalSoundEffects() {
        if(this.mapScript.theme == Utils.LevelTheme.Football || this.mapScript.theme == Utils.LevelTheme.AmericanFootball) {
		    if (GameManager.Instance.footballScore1 < GameManager.Instance.matchLength && GameManager.Instance.footballScore2 < GameManager.Instance.matchLength) {
				AudioManager.Instance.FXPlayOneShot("Goal_Horn_var2");
                AudioManager.Instance.PlayRandomFXOneShot(new string[2]{ "Crowd_Goal_01", "Crowd_Goal_02" });
		    } else {
				AudioManager.Instance.FXPlayOneShot("Goal_Horn");
				AudioManager.Instance.FXPlayOneShot("Crowd_Victory");
		    }
        } else if(this.mapScript.theme == Utils.LevelTheme.Icehockey) {
		    if (GameManager.Instance.footballScore1 < GameManager.Instance.matchLength && GameManager.Instance.footballScore2 < GameManager.Instance.matchLength) {
				AudioManager.Instance.FXPlayOneShot("ice_hockey_goal_buzzer");
                AudioManager.Instance.PlayRandomFXOneShot(new string[2]{ "Crowd_Goal_01", "Crowd_Goal_02" });
		    } else {
				AudioManager.Instance.FXPlayOneShot("ice_hockey_goal_buzzer");
				AudioManager.Instance.FXPlayOneShot("Crowd_Victory");
		    }
        } else if(this.mapScript.theme == Utils.LevelTheme.Basketball || this.mapScript.theme == Utils.LevelTheme.StreetBasketball) {
		    if (GameManager.Instance.footballScore1 < GameManager.Instance.matchLength && GameManager.Instance.footballScore2 < GameManager.Instance.matchLength) {
				AudioManager.Instance.FXPlayOneShot("GoalHornBasketBall");
                AudioManager.Instance.PlayRandomFXOneShot(new string[2]{ "Crowd_Goal_01", "Crowd_Goal_02" });
		    } else {
				AudioManager.Instance.FXPlayOneShot("GoalHornBasketBall");
				AudioManager.Instance.FXPlayOneShot("Crowd_Victory");
		    }
        } else {
            if (GameManager.Instance.footballScore1 < GameManager.Instance.matchLength && GameManager.Instance.footballScore2 < GameManager.Instance.matchLength) {
                AudioManager.Instance.PlayRandomFXOneShot(new string[2]{ "Crowd_Goal_01", "Crowd_Goal_02" });
            } else {
                AudioManager.Instance.FXPlayOneShot("Crowd_Victory");
            }
        }
	}

	/// <summary>
	/// Does nothing unless the main ball has a BallExplosion. Otherwise, after the delay, it
	/// explodes the ball, deactivates it and parks it at the hidden position if one is set. It then
	/// explodes and destroys the sudden-death balls one at a time, 0.1 s apart, nulling each slot.
	/// </summary>
	protected IEnumerator ExplodeBallWithDelay(float delay) {
		BallExplosion ballExplosion = _scoreCounter.ball.GetComponent<BallExplosion>();
		if (ballExplosion != null) {
			yield return new WaitForSeconds(delay);
			ballExplosion.Explode(4500f);
			_scoreCounter.ball.SetActive(false);
			if (_scoreCounter.ballHiddenPosition != null) {
				_scoreCounter.ball.transform.position = _scoreCounter.ballHiddenPosition.transform.position;
			}
			yield return new WaitForSeconds(0.1f);
			for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++) {
				if (_scoreCounter.spawnedSuddenDeathBalls[i] != null) {
					BallExplosion be = _scoreCounter.spawnedSuddenDeathBalls[i].GetComponent<BallExplosion>();
					if (be != null) {
						be.Explode(500f);
					}
					Destroy(_scoreCounter.spawnedSuddenDeathBalls[i]);
					_scoreCounter.spawnedSuddenDeathBalls[i] = null;
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
	}

	protected IEnumerator HideBallWithDelay(float delay) {
		yield return null;
	}

    public void BallOutOfBounds() {
        _scoreCounter.RespawnBall();
    }

	/// <summary>
	/// The mission Started event is logged only after base initialization has run.
	/// </summary>
	protected override void Initialize()
    {
		base.Initialize();
		if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission) {
            AnalyticsManager.Instance.LogMissionEvent(AnalyticsManager.MissionEvent.Started, NewSportsMissionManager.Instance.GetCurrentMission().MissionID);
        }
    }

	/// <summary>
	/// Stores both players' car choices with helmet -1. The spawn points come from the map, raised
	/// 45 units and pushed 45 units outward: left for player 1, right for player 2.
	/// </summary>
	public void SetCars(int car1, int car2, Vector3 spawn1, Vector3 spawn2, bool p1AI, bool p2AI) {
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
		car1set.spawn += new Vector3(-45f, 45f, 0f);
		car2set.spawn = mapScript.SpawnPositionP2;
		car2set.spawn += new Vector3(45f, 45f, 0f);
	}

	/// <summary>
	/// Adds one extra car per side, each placed by the free-point search from its side's spawn
	/// position.
	/// </summary>
	public void CreateCarDoubles() {
		DuplicateCar(p1: true);
		DuplicateCar(p1: false);
	}

	public void DuplicateCar(bool p1) {
		if (p1) {
			car1dup = LoadCar(_gman.matchSettings.p1Car, -1, 1, _gman.matchSettings.p1AIOn, GetSpawnPointForCar(mapScript.SpawnPositionP1, 1)).gameObject;
		} else {
			car2dup = LoadCar(_gman.matchSettings.p2Car, -1, 2, _gman.matchSettings.p2AIOn, GetSpawnPointForCar(mapScript.SpawnPositionP2, 2)).gameObject;
		}
	}

	/// <summary>
	/// Requires both car1dup and car2dup to exist. Only the most recent pair is removed from cars
	/// and destroyed.
	/// </summary>
	public void DestroyCarDoubles() {
		cars.Remove(car1dup.GetComponent<CarBehavior>());
		UnityEngine.Object.Destroy(car1dup);
		cars.Remove(car2dup.GetComponent<CarBehavior>());
		UnityEngine.Object.Destroy(car2dup);
	}

	/// <summary>
	/// Applies each setting of the current mission; several types need nothing here. Any other type
	/// throws ArgumentOutOfRangeException, so a new setting type needs its own case.
	/// </summary>
	private void SetupMission() {
		foreach (SportsMissionSetting missionSetting in NewSportsMissionManager.Instance.GetCurrentMission().MissionSettings) {
			switch (missionSetting.GetMissionSettingType) {
			case SportsMissionSettingType.CollectItems:
				// The parameter must be an integer, or int.Parse throws. The HUD starts at 0 of N,
				// and CollectItem is registered with the item collection every time the round is
				// set up.
				_scoreCounter.trophiesToCollect = int.Parse(missionSetting.GetMissionSettingParameter);
				_gameUI.panelFootballModeUI.GetComponent<FootballModeUI>().HideStarCompletely();
				_gameUI._hudUiScript.SetCollectionAmount(0, _scoreCounter.trophiesToCollect);
				if (_scoreCounter.itemCollection != null) {
					_scoreCounter.itemCollection.AddDelegate(CollectItem);
				}
				break;
			case SportsMissionSettingType.ScoreP1_P2:
				break;
			case SportsMissionSettingType.ScaleP1_P2:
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
			case SportsMissionSettingType.EndAfterTime_PlayerToWin:
				{
					// The part before '_' is the time limit in seconds; Update later reads the
					// last character to pick the winner.
					char[] separator = new char[1] { '_' };
					string[] array = missionSetting.GetMissionSettingParameter.Split(separator);
					_gman.matchSettings.timer = float.Parse(array[0]);
					_gameUI.panelFootballModeUI.GetComponent<FootballModeUI>().HideStarCompletely();
					_gameUI._hudUiScript.usePulse = true;
					break;
				}
			case SportsMissionSettingType.SuddenDeathAfterXSeconds:
				// "0" forces sudden death from the first frame, and "-1" turns it off; any other
				// value leaves sudden death timed by matchSettings.suddenDeathTime in Update.
				if (missionSetting.GetMissionSettingParameter == "0") {
					SuddenDeathImmediately();
				} else if (missionSetting.GetMissionSettingParameter == "-1") {
					_scoreCounter.useSuddenDeath = false;
				}
				break;
			case SportsMissionSettingType.CarAmountP1_P2:
				{
					// "x_y" gives the number of cars per side. For example, "3_2" adds two extra
					// player-1 cars and one extra player-2 car.
					char[] separator = new char[1] { '_' };
					string[] array = missionSetting.GetMissionSettingParameter.Split(separator);
					XVsY(int.Parse(array[0]), int.Parse(array[1]));
					break;
				}
			default:
				throw new ArgumentOutOfRangeException();
			}
		}
	}

	private void SetupKoth() {
		// Every flag is first reset to its default so one challenge's rules do not carry into
		// another. Challenge ids with no case keep these defaults.
		_scoreCounter.useSuddenDeath = false;
		_scoreCounter.enemyScoreEnds = false;
		_scoreCounter.scoreIsTime = false;
		_scoreCounter.scoreIsLength = false;
		_scoreCounter.fallMeansLosing = false;
		_scoreCounter.trophiesToCollect = -1;
		_gameUI._hudUiScript.usePulse = true;
		_gameUI.panelFootballModeUI.GetComponent<FootballModeUI>().HideStarCompletely();
		if (_scoreCounter.itemCollection != null) {
			_scoreCounter.itemCollection.AddDelegate(CollectItem);
		}
		DailyKothChallenge kothChallenge = GameManager.Instance.kothChallengeManager.GetKothChallenge();
		switch (kothChallenge.id) {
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
		// For example, id 4 is time-scored with a 30 s timer and 3 trophies: the HUD shows 0 of 3,
		// the collection counter stays visible because a target exists, and the pulse is turned
		// off.
		if (_scoreCounter.trophiesToCollect > 0) {
			_gameUI._hudUiScript.SetCollectionAmount(0, _scoreCounter.trophiesToCollect);
		}
		if (_scoreCounter.scoreIsTime) {
			if (_scoreCounter.trophiesToCollect <= 0) {
				_gameUI._hudUiScript.HideCollection();
			}
			_gameUI._hudUiScript.usePulse = false;
		}
	}

	/// <summary>
	/// Adds x - 1 extra opponents so player 2's side totals x cars. At quality level 0, x is capped
	/// at 10, so x = 15 adds 9 cars.
	/// </summary>
	private void OneVsX(int x) {
		if (QualitySettingsManager.Instance.GetQualityLevel() == 0 && x > 10) {
			x = 10;
		}
		for (int i = 0; i < x - 1; i++) {
			DuplicateCar(p1: false);
		}
	}

	private void SpecialBall(int ballType) {
		_scoreCounter.overrideBall = true;
		_scoreCounter.overrideBallWithThis = (Football.BallType)ballType;
	}

	private void SuddenDeathImmediately() {
		_scoreCounter.useSuddenDeath = true;
		_scoreCounter.suddenDeathNow = true;
	}

	/// <summary>
	/// Adds x - 1 extra pairs; x of 1 or less adds none.
	/// </summary>
	private void XVsX(int x) {
		for (int i = 0; i < x - 1; i++) {
			CreateCarDoubles();
		}
	}

	/// <summary>
	/// Brings the sides to x and y cars; counts of 1 or less add nothing to that side.
	/// </summary>
	private void XVsY(int x, int y) {
		for (int i = 0; i < x - 1; i++) {
			DuplicateCar(p1: true);
		}
		for (int j = 0; j < y - 1; j++) {
			DuplicateCar(p1: false);
		}
	}

	/// <summary>
	/// Uses the per-round gameTime, not _gameTimer. It reset at each reload and is -10 just after a
	/// goal, so the check can differ from the HUD timer.
	/// </summary>
	public bool isOutOfTime() {
		if (_gman.matchSettings.timer > 0f && _gman.matchSettings.gameMode == Utils.GameMode.FootballMission && gameTime >= _gman.matchSettings.timer) {
			return true;
		}
		return false;
	}

	public void HideTimer() {
		_gameUI._hudUiScript.Hide();
	}

	private partial class carsettings {
		public int car;
		public int helmet;
		public bool ai;
		public int player;
	}
}
