/*
 * Counts goals for a two-sided match and keeps the displayed score in step with GameManager's
 * totals, owning the single active ball. Start wires both goal triggers back to this counter,
 * picks and spawns the opening ball and hands it to the BallLauncher queue. Goal triggers call
 * ScoreForPlayer, which applies mission and challenge rules, updates scores and AI difficulty,
 * then uses Invoke to schedule RespawnBall and either a scene reload or the end of slow motion.
 * The ballSpawned flag is the shared gate: a counted goal clears it and only a respawn sets it
 * again, so one ball scores at most once. A network client adopts the server's ball instead of
 * resetting one locally.
 */
using UnityEngine;
using System.Collections;
using BallType = Football.BallType;
using System.Collections.Generic;
using Utils;
using UnityEngine.Networking;

public class ScoreCounter : MonoBehaviour
{
	[HideInInspector]
	public static GameObject currentBall;	
	public int myID;

    public GameObject ball;
	public GameObject normalBall;
	public GameObject gui;
	public GameObject redGoal;
	public GameObject blueGoal;
	public GameObject[] suddenDeathBalls;
	public Transform cameraLeftPosition;
	public Transform cameraRightPosition;
	[HideInInspector]
	public IList<GameObject> spawnedSuddenDeathBalls;
	public GameObject ballSpawn;
	public GameObject ballHiddenPosition;
	public GameObject blueGoalLights;
	public GameObject redGoalLights;
	public GUIText text1;
	public GUIText text2;
	public bool useSuddenDeath = true;
	public float ballRespawnTime;
	public bool ballSpawned;
	public GameObject ballLauncher;
	/// <summary>
	/// Shared across instances: each Start increments it and stores the result in myID, so the
	/// first counter gets 1 and the second gets 2.
	/// </summary>
	public static int id = 0;
    public BallType overrideBallWithThis;
	public bool overrideBall;
	private FootballScene sceneScript;
	public bool suddenDeathNow;

	public int trophiesToCollect = -1;
	public SportsType sportsType;
	public GameObject[] golfGoals;
    public ItemCollection itemCollection;
    public bool scoreIsTime;
    public bool enemyScoreEnds;
    public bool fallMeansLosing;
    public bool scoreIsLength;
    /// <summary>
    /// Scorer of the latest counted goal, written in ScoreForPlayer.
    /// </summary>
    private int playerMadeGoal;

    /// <summary>
    /// Depth-first search for a descendant by name: it tries the direct path first, then recurses
    /// into each child in order, and returns the first match or null.
    /// </summary>
    Transform GetChild(Transform tran, string name) {

        if (tran.Find(name) != null) {
            return tran.Find(name);
        }

        foreach(Transform child in tran) {
            Transform candidate = GetChild(child, name);
            if(candidate != null) {
                return candidate;
            }
        }

        return null;
    }

    void Start()
	{
		if(ballLauncher == null){
			ballLauncher = transform.Find("BallLauncherContainer/BallLauncher").gameObject;
		}
    	ballLauncher.tag = "Ground";

		if(redGoal == null) {
			redGoal = transform.Find("NewGoalRed").gameObject;
		}

        // The goal prefabs nest their trigger differently, so the lookup tries under the first
        // child, then a deep search, then the other goal's name as a fallback.
        Transform redChild = redGoal.transform.GetChild(0).Find("Goal1");
        if(redChild == null) {
            redChild = GetChild(redGoal.transform, "Goal1");
        }

        if(redChild == null) {
            redChild = GetChild(redGoal.transform, "Goal2");
        }

        redChild.GetComponent<FootballGoal>().game = this;


        if (blueGoal == null) {
			blueGoal = transform.Find("NewGoalBlue").gameObject;
		}

        Transform blueChild = blueGoal.transform.GetChild(0).Find("Goal2");
        if (blueChild == null) {
            blueChild = GetChild(blueGoal.transform, "Goal2");
        }

        if(blueChild == null) {
            blueChild = GetChild(blueGoal.transform, "Goal1");
        }

        // Only the blue trigger is set to scoringPlayer 2, so a goal there is credited to player
        // 2; the red one keeps the value its component already holds.
        blueChild.GetComponent<FootballGoal>().game = this;
        blueChild.GetComponent<FootballGoal>().scoringPlayer = 2;


        id++;
		myID = id;
		
		// Restores the carried-over score display once a goal has already been counted, except in
		// demo, multiplayer and plain football modes.
		if(GameManager.Instance.footballScore1 > 0 || GameManager.Instance.footballScore2 > 0)
		{
			if(!GameManager.Instance.matchSettings.demoMode && GameManager.Instance.matchSettings.gameMode != GameMode.Multiplayer &&
				GameManager.Instance.matchSettings.gameMode != GameMode.Football)
			{
				gui.SetActive(true);
				text1.text = GameManager.Instance.footballScore1.ToString();
				text2.text = GameManager.Instance.footballScore2.ToString();
			}
		}

		sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>();

		// A client without a server adopts the server's ball by polling instead of driving its
		// own.
		if(NetworkClient.active && !NetworkServer.active)
		{
            StartCoroutine(WaitForClientBall());
		}

		if(overrideBall)
		{
			ball = SpawnBall(overrideBallWithThis);
		}
		else
		{
			// Range on ints excludes 100, so spec is 0 to 99 and values below 85 give a classic
			// ball. A beach ball therefore appears about 15 times in 100, unless the
			// SpecialBallsEnabled preference is -1 or the mode is mission or koth.
			int spec = UnityEngine.Random.Range (0, 100);
			if(spec<85 || PlayerPrefs.GetInt("SpecialBallsEnabled") == -1 || GameManager.Instance.matchSettings.gameMode == GameMode.FootballMission
			   || GameManager.Instance.matchSettings.gameMode == GameMode.FootballKoth)
			{
				ball = SpawnBall(BallType.Classic);
			}
			else
			{
				ball = SpawnBall(BallType.Beach);
			}
		}

		currentBall = ball;
		ball.transform.parent = null;
		ball.SetActive(true);

		if(ballLauncher != null)
		{
			// SpawnBall has already queued the ball, so clearing first and queueing again leaves
			// it in the launcher exactly once.
			ballLauncher.GetComponent<BallLauncher>().ClearQueue();
            ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(ball);
		}

		ballSpawned = true;
		// Sets capacity only; the list starts empty.
		spawnedSuddenDeathBalls = new List<GameObject>(suddenDeathBalls.Length);
    }

	/// <summary>
	/// On a client this runs for the life of the component, once every 0.3 unscaled seconds, so it
	/// keeps going while time is slowed. Each pass takes the object tagged Football as the current
	/// ball and parents it here.
	/// </summary>
	private IEnumerator WaitForClientBall() {

        if (NetworkServer.active) yield break;

		while (true) {
			GameObject multiplayerBall = GameObject.FindGameObjectWithTag("Football");
			if (multiplayerBall != null) {
				ball = multiplayerBall;
				currentBall = multiplayerBall;
				multiplayerBall.transform.parent = transform;
			}

			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
		}
	}

	public void ScoreForPlayer(int player, bool forceGoal = false, Collider2D other = null)
	{
		// Mission with collectable score: an unforced goal not by player 2 blows up the ball and
		// counts as a collected item. It returns early until itemsCollected reaches
		// trophiesToCollect, and only then falls through to normal scoring.
		if(GameManager.Instance.matchSettings.gameMode == GameMode.FootballMission && GameManager.Instance.matchSettings.scoreIsCollectable && forceGoal == false && player != 2 && trophiesToCollect > 0)
		{
			if(other != null) {
				other.GetComponent<BallExplosion>().Explode(4500);
				sceneScript.BallOutOfBounds();
			}

			if(sceneScript.itemsCollected < trophiesToCollect)
			{
				sceneScript.CollectItem();
				return;
			}
		}
		if(GameManager.Instance.matchSettings.gameMode == GameMode.FootballKoth)
		{
			// Challenge ids select special rules; under id 11 every unforced goal only counts as a
			// collected item.
			if(GameManager.Instance.kothChallengeManager.GetKothChallenge().id == 11 && forceGoal == false)
			{
				sceneScript.CollectItem();
				return;
			}
			// Under challenges 4 and 13 a player 2 goal schedules one respawn per ball and never
			// changes the score.
			if(player == 2 && (GameManager.Instance.kothChallengeManager.GetKothChallenge().id == 4 ||
			                 GameManager.Instance.kothChallengeManager.GetKothChallenge().id == 13))
			{
				if(ballSpawned==true)
				{
					ballLauncher.GetComponent<BallLauncher>().ClearQueue();
					Invoke("RespawnBall", ballRespawnTime);
			        ballSpawned = false;
				}
				return;
			}
			// With enemyScoreEnds set, a player 2 goal skips the collection rules and scores
			// normally below.
			if(enemyScoreEnds && player == 2) {
				// Pass through
			} else {
				// Otherwise an unforced goal outside time-scored challenges becomes a collected
				// item. A forced or time-scored goal is checked against the trophy target instead
				// and scores only once that target is met or when no target is set.
				if(forceGoal == false && scoreIsTime == false) {

					sceneScript.CollectItem();
					if(other != null) {
						other.GetComponent<BallExplosion>().Explode(4500);
						sceneScript.BallOutOfBounds();
					}

					return;
				} else if(trophiesToCollect > 0)
				{
					if(other != null) {
						other.GetComponent<BallExplosion>().Explode(4500);
						sceneScript.BallOutOfBounds();
					}

					if(sceneScript.itemsCollected < trophiesToCollect)
					{
						sceneScript.CollectItem();
						return;
					}
				}
			}
		}



		// Common handling
		ballLauncher.GetComponent<BallLauncher>().ClearQueue();
		GameManager gameManager = GameManager.Instance;
		// Blocks a second trigger before the respawn, since ballSpawned stays false after the
		// first goal until RespawnBall runs.
		if(ballSpawned == false)
		{
			return;
		}

		// Demo matches only recycle the ball and leave scores and difficulty untouched.
		if(gameManager.matchSettings.demoMode)
		{
			Invoke("RespawnBall", ballRespawnTime);
			ballSpawned = false;
		}
		else
		{
			ballSpawned = false;
			playerMadeGoal = player;

			if(player == 1)
			{
				if(redGoal != null) {
					redGoal.GetComponent<Animator>().SetTrigger("Goal");
				}
				gameManager.footballScore1++;
				text1.text = gameManager.footballScore1.ToString();
				// Outside missions, each player 1 goal against an AI player 2 raises AIDifficulty
				// by one, up to a cap of 30.
				if(gameManager.matchSettings.p2AIOn && gameManager.matchSettings.gameMode != GameMode.FootballMission)
				{
					gameManager.PlayerData.AIDifficulty = gameManager.PlayerData.AIDifficulty+1;
					if(gameManager.PlayerData.AIDifficulty > 30)
						gameManager.PlayerData.AIDifficulty = 30;
				}
			}
			else if(player == 2)
			{
				if(blueGoal != null) {
					blueGoal.GetComponent<Animator>().SetTrigger("Goal");
				}
				gameManager.footballScore2++;
				text2.text = gameManager.footballScore2.ToString();
				// When only player 2 is AI, its goal lowers difficulty by one, floored at 0. A
				// result of 9 is bumped to 10, so as computed here a difficulty of 10 or more
				// never drops below 10: 11 goes to 10, and 10 goes to 9 and back to 10.
				if(gameManager.matchSettings.p2AIOn && !gameManager.matchSettings.p1AIOn && gameManager.matchSettings.gameMode != GameMode.FootballMission)
				{
					gameManager.PlayerData.AIDifficulty = gameManager.PlayerData.AIDifficulty-1;
					if(gameManager.PlayerData.AIDifficulty<0)
						gameManager.PlayerData.AIDifficulty = 0;
					else if(gameManager.PlayerData.AIDifficulty == 9)
						gameManager.PlayerData.AIDifficulty = 10;
				}
			}

			// All three branches report the goal and queue a respawn after ballRespawnTime;
			// mission and koth also hide the timer.
			if(gameManager.matchSettings.gameMode == GameMode.Football || gameManager.matchSettings.gameMode == GameMode.SecretSoccer ||
			   gameManager.matchSettings.gameMode == GameMode.Tournament)
			{
				sceneScript.GoalScored(player);
				Invoke("RespawnBall", ballRespawnTime);
			}
			else if(gameManager.matchSettings.gameMode == GameMode.FootballMission)
			{
				sceneScript.GoalScored(player);
				Invoke("RespawnBall", ballRespawnTime);
				sceneScript.HideTimer();
			}
			else if(gameManager.matchSettings.gameMode == GameMode.FootballKoth)
			{
				sceneScript.GoalScored(player);
				Invoke("RespawnBall", ballRespawnTime);
				sceneScript.HideTimer();
			}

			// If the ContinousMatchesEnabled preference is -1, in missions and koth, and on the
			// motor sports theme, recording stops after 0.1 s and the scene reloads after 2 s.
			// Otherwise play continues and slow motion ends after 1.1 s.
			if(PlayerPrefs.GetInt("ContinousMatchesEnabled") == -1 || GameManager.Instance.matchSettings.gameMode == GameMode.FootballMission ||
			   GameManager.Instance.matchSettings.gameMode == GameMode.FootballKoth || sceneScript.mapScript.theme == LevelTheme.MotorSports)
			{
				Invoke("StopRecording", 0.1f);
				Invoke("ReloadGameAfterGoal", 2.0f);
			}
			else
			{
				Invoke("StopSlowMotion", 1.1f);
			}
		}
	}

	public void StopRecording()
	{
		RecordingManager.Instance.StopRecordingVideo();
	}

	void ShowGoalTexts()
	{
	}

	public void ReloadGameAfterGoal()
	{
		// Reloads while both scores are below matchLength and the game has not ended, or always in
		// demo. With matchLength 5, a score of 4 reloads, while a score of 5 only clears old
		// balls.
		if((GameManager.Instance.footballScore1 < GameManager.Instance.matchLength && 
		    GameManager.Instance.footballScore2 < GameManager.Instance.matchLength && !GameManager.Instance.gameEnded) || 
		   GameManager.Instance.matchSettings.demoMode == true)
		{
			sceneScript.ReloadGameAfterGoal();
		} 
		else 
		{
			sceneScript.CleanOldBalls();
		}
	}
	
	public void StopSlowMotion()
	{
		sceneScript.StopSlowMotion();
	}

	public void RespawnBall() 
	{
		// Clients leave ball placement to the server.
		if(!NetworkServer.active && NetworkClient.active) { 
			return;
		}

		// Once a score reaches matchLength or the game has ended, outside demo mode, the ball is
		// left where it is.
		if((GameManager.Instance.footballScore1 >= GameManager.Instance.matchLength || GameManager.Instance.footballScore2 >= GameManager.Instance.matchLength || GameManager.Instance.gameEnded) && GameManager.Instance.matchSettings.demoMode == false)
		{
		}
		else
		{
			// The ball is deactivated while it moves to ballSpawn and its Rigidbody2D motion is
			// zeroed, then reactivated, so it reappears at rest. Clearing the trail keeps the
			// goal-to-spawn jump from being drawn.
			ball.SetActive(false);
			ball.transform.position = ballSpawn.transform.position;

			var rigidBody = ball.GetComponent<Rigidbody2D>();
			rigidBody.velocity = Vector2.zero;
			rigidBody.angularVelocity = 0;
			rigidBody.rotation = 0;

			ballSpawned = true;
			currentBall = ball;
			ball.SetActive(true);

			TrailRenderer trail = ball.GetComponentInChildren<TrailRenderer>();
			if(trail != null)
				trail.Clear();
			if(ballLauncher != null)
			{
				// Restarts the launcher countdown and queues the ball for a fresh launch.
				ballLauncher.GetComponent<BallLauncher>().ResetTimer();
				ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(ball);
			}
		}
	}

	public GameObject SpawnBall(BallType type = BallType.Classic)
	{
		// Returns null once a non-demo game has ended.
		if(GameManager.Instance.gameEnded && !GameManager.Instance.matchSettings.demoMode) 
		{
			return null;
		}

		// Unless overrideBall is set, the requested type is mapped to the sport. SecretSoccer and
		// Tournament first force SuperSoccer; then the sport swaps Classic and Beach for its own
		// ball and SuddenDeath for its sudden death variant, with golf and street basketball
		// reusing their normal ball. Volleyball always uses its own ball.
		if(overrideBall == false)
		{
			if(GameManager.Instance.matchSettings.gameMode == GameMode.SecretSoccer || GameManager.Instance.matchSettings.gameMode == GameMode.Tournament)
			{
				type = BallType.SuperSoccer;
			}
			if(sportsType == SportsType.Icehockey)
			{
				if(type == BallType.Classic || type == BallType.Beach)
				{
					type = BallType.Puck;
				}
				else if(type == BallType.SuddenDeath)
				{
					type = BallType.PuckSuddenDeath;
				}
			}
			else if(sportsType == SportsType.AmericanFootball)
			{
				if(type == BallType.Classic || type == BallType.Beach)
				{
					type = BallType.AmericanFootball;
				}
				else if(type == BallType.SuddenDeath)
				{
					type = BallType.AmericanFootballSuddenDeath;
				}
			}
			else if(sportsType == SportsType.Golf)
			{
				if(type == BallType.Classic || type == BallType.Beach)
				{
					type = BallType.GolfBall;
				}
				else if(type == BallType.SuddenDeath)
				{
					type = BallType.GolfBall;
				}
			}
			else if(sportsType == SportsType.Basketball)
			{
				if(type == BallType.Classic || type == BallType.Beach)
				{
					type = BallType.Basketball;
				}
				else if(type == BallType.SuddenDeath)
				{
					type = BallType.BasketballSuddenDeath;
				}
			}
			else if(sportsType == SportsType.StreetBasketball)
			{
				if(type == BallType.Classic || type == BallType.Beach)
				{
					type = BallType.StreetBasketball;
				}
				else if(type == BallType.SuddenDeath)
				{
					type = BallType.StreetBasketball;
				}
			}
			else if(sportsType == SportsType.Volleyball)
			{
				type = BallType.Volleyball;
			}
		}

		GameObject newBall = Instantiate(SingletonBase<MatchSettingsManager>.Instance.GetBallPrefabWithType(type).gameObject);

		// A Colored ball in ice hockey gets fixed main and sub colors plus a trail.
		if(sportsType == SportsType.Icehockey)
		{
			if(type == BallType.Colored)
			{
				newBall.GetComponent<ColoredFootball>().ColorBallMain(new Color(0.16470589f, 0.22745098f, 0.25882354f));
				newBall.GetComponent<ColoredFootball>().ColorBallSub(new Color(0.46666667f, 0.99607843f, 1.0f));
				newBall.GetComponent<ColoredFootball>().UseTrail(true);
			}
		}

		// ballScale multiplies the prefab's own scale, so 1.5 turns a scale of 2 into 3.
		if(GameManager.Instance.matchSettings.ballScale != 1.0f) {
			Vector3 newScale = newBall.transform.localScale;
			newScale *= GameManager.Instance.matchSettings.ballScale;
			newBall.transform.localScale = newScale;
		}

		// Every spawned ball is queued for launch here, including replacements from
		// UseSpecialBall.
		ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(newBall);
		return newBall;
	}

	public void HideBlueGoalLights()
	{
		blueGoalLights.SetActive(false);
	}

	public void HideRedGoalLights()
	{
		redGoalLights.SetActive(false);
	}

	/// <summary>
	/// Replaces the current ball with a new one of the given type, which SpawnBall queues for
	/// launch.
	/// </summary>
	public void UseSpecialBall(Football.BallType type)
	{
		if(ball != null)
		{
			Destroy(ball.gameObject);
		}
		ball = SpawnBall(type);
		currentBall = ball;
	}

	/// <summary>
	/// Start unparents the ball, so it is destroyed explicitly together with this counter.
	/// </summary>
	public void OnDestroy() 
	{
		if(ball != null)
		{
			Destroy(ball.gameObject);
			ball = null;
		}
	}

	public static GameObject getBall() {
		return currentBall;
	}

    public void CarOutOfBounds(Transform car)
    {
        sceneScript.CarOutOfBounds(car);
    }
}
