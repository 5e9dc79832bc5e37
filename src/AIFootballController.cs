/*
 * Steering for soccer modes. GetControl returns -1, 0 or 1 to push toward the ball or the red
 * goal, or toward the first opponent on levels 304, 311 and 320, and can queue a one-shot jump for
 * GetJump. Movement summed over windows of calls flags a stuck car, reverses its direction for a
 * while, and jumps when the reversal ends. In the FootballKoth game mode, still windows in a row
 * report the car out of bounds. Tipping past 90 degrees starts a timed recovery.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class AIFootballController : ICarController
{
	public int minAIDifficulty = 1;

	private GameObject myGameObject;
	private Rigidbody2D myHead;
	private CarBehavior myCarBehaviour;
	private Rigidbody2D myBody;
	private ScoreCounter scoreCounter;
	private List<CarBehavior> opponentCarBehaviours;
	private float startMovingDelay;
	private Utils.LevelTheme levelType;

	#region Ours
	private float _timer1 = 0;
	private float _timer2 = 0;
	private float flippingAngle = 80f;
	private float flippingTolerance = 10f;
	private float onAirStabilizeAngle = 20f;
	private float levelAngle = 2f;
	private float takeDownDirection;
	private float opponentCloseDistanceSq = 3600f; // 60 * 60
	private float takeDownTimer = 0.0f;
	private float takeDownTime = 0.5f;

	private int controlFrame = 0;
	private int framesPerControl = 2;

	private int pwmOneFrames = 1;
	private int pwmWidth = 40;
	private int pwmPosition = 0;

	private bool wentAround = false;
    private bool jump = false;

	private int tries = 0;
	
	private int samples = 80;

	/// <summary>
	/// Counts consecutive windows with less than 35 units of movement; any window with more
	/// movement resets it.
	/// </summary>
	private int didNotMoveCount = 0;

	private bool invertMovementDirection = false;
    
    private BallLauncher _ballLauncher;
	#endregion

	#region ICarController implementation
	public bool ControlsOn { get; set; }

	public int GetMinAIDifficulty()
	{
		return minAIDifficulty;
	}

	public float GetJump(GameUI ui)
	{
		if(jump)
		{
			jump = false;

			return 1.0F;
		}
		else
		{
			return 0.0F;
		}
		
	}

	public float GetControl()
	{
		samples--;
		// A window ends first after 80 calls, then every 120.
		if(samples <= 0)
		{
			if(delta.magnitude < 35f)
			{
				didNotMoveCount++;
				
				// The sixth still window in a row, and each one after it, calls CarOutOfBounds on
				// this car in FootballKoth.
				if(didNotMoveCount > 5 && SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth)
				{
					scoreCounter.CarOutOfBounds(myCarBehaviour.transform);
				}
			}
			else
			{
				didNotMoveCount = 0;
			}

			// Less than 10 units turns reversal on. Any other outcome turns it off, and leaving
			// reversal also requests a jump.
			if(delta.magnitude < 10f && !invertMovementDirection)
			{
				invertMovementDirection = true;
			}
			else
			{
				if(invertMovementDirection)
				{
					jump = true;
				}

				invertMovementDirection = false;
			}

			samples = 120;
			delta = Vector2.zero;

			wentAround = false;
		}

		// Level 320 never uses reversed steering.
		if(SingletonBase<GameManager>.Instance.matchSettings.level == 320)
		{
			invertMovementDirection = false;
		}

		Vector3 myPosition = myHead.position;
		Vector3 closestOpponentPosition = Vector3.zero;

		// A zero lastPosition means unset, so the first call adds no movement.
		if(lastPosition == Vector2.zero)
		{
			lastPosition = myPosition;
		}

		Vector2 diff = (Vector2)myPosition;
		diff = lastPosition - diff;
		diff.x = Mathf.Abs(diff.x);
		diff.y = Mathf.Abs(diff.y);
		delta += diff;

		pwmPosition++;
		if(pwmPosition >= pwmWidth)
		{
			pwmPosition = 0;
		}

		Vector3 ballPosition = scoreCounter.ball.transform.position;
		Vector3 redGoalPosition = scoreCounter.redGoal.transform.position;
        
        if(_ballLauncher == null)
        {
            _ballLauncher = scoreCounter.ballLauncher.GetComponent<BallLauncher>();
        }

        // Before kickoff the ball is treated as sitting at the car, so the target is chosen as if
        // the car were on the ball.
        if(!_ballLauncher.ballLaunched)
        {
			ballPosition = myPosition;
        }

		if(SingletonBase<GameManager>.Instance.matchSettings.level == 110)
		{
			// On level 110, at the edges x ±275 most cars are pushed back. Ids 6 and 3 instead get
			// one push of 1, with a jump, per window.
			if(myPosition.x < -275)
			{
				if(myCarBehaviour.id != 6 && myCarBehaviour.id != 3)
				{
					return 1f;
				}
				else
				{
					if(!wentAround)
					{
						wentAround = true;
						jump = true;
						return 1f;
					}
				}
			}
			else if(myPosition.x > 275)
			{
				if(myCarBehaviour.id != 6 && myCarBehaviour.id != 3)
				{
					return -1f;
				}
				else
				{
					if(!wentAround)
					{
						wentAround = true;
						jump = true;
						return 1f;
					}
				}
			}
		}

		// The ball becomes the target only once the car is more than 30 units to its right.
		// Otherwise the target is a sudden-death ball to the car's left, or failing that,
		// whichever of the ball and the red goal lies further right.
		if(myPosition.x > ballPosition.x + 30)
		{
			closestOpponentPosition = ballPosition;
		}
		else
		{
	        if(scoreCounter.spawnedSuddenDeathBalls != null && scoreCounter.spawnedSuddenDeathBalls.Count > 0)
	        {
				bool found = false;
				
	            for(int j = 0; j < scoreCounter.spawnedSuddenDeathBalls.Count; j++)
	            {
					if(scoreCounter.spawnedSuddenDeathBalls[j] != null)
					{
		                if(myPosition.x > scoreCounter.spawnedSuddenDeathBalls[j].transform.position.x)
		                {
		                    closestOpponentPosition = scoreCounter.spawnedSuddenDeathBalls[j].transform.position;
							found = true;
		                    break;
		                }
					}
	            }
				
				if(!found)
				{
					if(ballPosition.x > redGoalPosition.x)
					{
						closestOpponentPosition = ballPosition;
					}
					else
					{
						closestOpponentPosition = redGoalPosition;
					}
				}
	        }
	        else
	        {
				if(ballPosition.x > redGoalPosition.x)
				{
					closestOpponentPosition = ballPosition;
				}
				else
				{
					closestOpponentPosition = redGoalPosition;
				}
	        }
		}

		// These levels target the first listed opponent instead, so they need at least one
		// opponent car.
		if(SingletonBase<GameManager>.Instance.matchSettings.level == 304 || SingletonBase<GameManager>.Instance.matchSettings.level == 311 || SingletonBase<GameManager>.Instance.matchSettings.level == 320)
		{
			closestOpponentPosition = opponentCarBehaviours[0].Helmet.position;
		}

		// Recovery comes before chasing: after 0.5 s tipped, steer one way until rotation returns
		// within 2 degrees.
		if(takeDownTimer >= takeDownTime)
		{
            if(takeDownDirection >= 0)
            {
                if(myBody.rotation > -levelAngle)
                {
                    takeDownTimer = 0;
                }

				lastPosition = myPosition;

				if(invertMovementDirection)
				{
					return 1f;
				}
				else
				{
					return -1f;
				}
            }
            else if(myBody.rotation < levelAngle)
            {
                takeDownTimer = 0;
            }

            lastPosition = myPosition;

			if(invertMovementDirection)
			{
				return -1f;
			}
			else
			{
				return 1f;
			}
		}
		else if(myPosition.x > closestOpponentPosition.x && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround())
		{
			// Target 40 to 90 units above and within 100 units horizontally: jump.
			if(myPosition.y + 40f < closestOpponentPosition.y && myPosition.y + 90f > closestOpponentPosition.y && Mathf.Abs(myPosition.x - closestOpponentPosition.x) < 100)
			{
				if(myBody.rotation > 0 || myBody.rotation < 180)
				{
					jump = true;
				}
			}

			lastPosition = myPosition;

			if(invertMovementDirection)
			{
				return -1f;
			}
			else
			{
				return 1f;
			}
		}
		else if(myPosition.x <= closestOpponentPosition.x && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround())
		{
			// Within 20 units horizontally while moving faster than 20 units per second: jump.
			if(Mathf.Abs(closestOpponentPosition.x - myPosition.x) < 20)
			{
				if(Mathf.Abs(myBody.velocity.x) > 20)
				{
					jump = true;
				}
			}

			lastPosition = myPosition;

			if(invertMovementDirection)
			{
				return 1f;
			}
			else
			{
				return -1f;
			}
		}
		else if(myBody.rotation >= flippingAngle + flippingTolerance)
		{
			takeDownTimer += Time.deltaTime;
			takeDownDirection = -1;

			lastPosition = myPosition;

			if(invertMovementDirection)
			{
				return -1f;
			}
			else
			{
				return 1f;
			}
		}
		else if(myBody.rotation < -flippingAngle - flippingTolerance)
		{
			takeDownTimer += Time.deltaTime;
			takeDownDirection = 1;
			lastPosition = myPosition;

			if(invertMovementDirection)
			{
				return 1f;
			}
			else
			{
				return -1f;
			}
		}
		else
		{
			lastPosition = myPosition;

			if(invertMovementDirection)
			{
				return -1f;
			}
			else
			{
				return 1f;
			}
		}
	}
    #endregion

    /// <summary>
    /// Call this when the controller is discarded so the static events stop referencing it.
    /// </summary>
    public void Destroy()
    {
        BaseScene.CarAdded -= new BaseScene.CarAddedEventHandler(CarAdded);
        BaseScene.CarRemoved -= new BaseScene.CarRemovedEventHandler(CarRemoved);
    }
    private void CarAdded(CarBehavior carScript)
    {
        if(carScript.gameObject == myGameObject) { return; }
        // Opponents are cars of a different player number; the car's own object is skipped.
        if (carScript.GetPlayer() != myCarBehaviour.GetPlayer()) { opponentCarBehaviours.Add(carScript); }
    }

    private void CarRemoved(CarBehavior carScript)
    {
        if(carScript == myGameObject) { return; }
        if (carScript.GetPlayer() != myCarBehaviour.GetPlayer()) { opponentCarBehaviours.Remove(carScript); }
    }

	#region Other methods
	public AIFootballController(GameObject owner, List<CarBehavior> cars, Utils.LevelTheme levelType)
	{
		myGameObject = owner;
		myCarBehaviour = owner.GetComponent<CarBehavior>();
		myHead = myCarBehaviour.Helmet;
		myBody = myCarBehaviour.Body;
		this.levelType = levelType;

		opponentCarBehaviours = new List<CarBehavior>(1);
		for(int i = 0; i < cars.Count; i++)
		{ 
			CarAdded(cars[i]); 
		}

        BaseScene.CarAdded += new BaseScene.CarAddedEventHandler(CarAdded);
        BaseScene.CarRemoved += new BaseScene.CarRemovedEventHandler(CarRemoved);

        // Looked up once and assumed present; every GetControl call reads the ball, goal and
        // launcher from it.
        scoreCounter = UnityEngine.Object.FindObjectOfType<ScoreCounter>();
	}

	private float PwmControl(float speed)
	{
		// Returns 1 for phases up to floor(40 × speed): speed 0.25 gives 10, so 11 of every 40
		// calls return 1.
		int threshold = (int)Mathf.Floor(pwmWidth * speed);

		if(pwmPosition <= threshold)
		{
			return 1f;
		}
		else
		{
			return 0f;
		}
	}

	#endregion
}
