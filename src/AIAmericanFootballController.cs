/*
 * Steering for the American football mode. Each GetControl call returns -1, 0 or 1 to drive toward
 * the ball or the red goal, and may set a pending jump that GetJump hands out once. It never
 * targets other cars; the opponent list is only kept current through the scene's static add and
 * remove events. Movement is summed over windows of calls to spot a stuck car and reverse its
 * direction for a while, and a timed routine steers the car back when it tips past 90 degrees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class AIAmericanFootballController : ICarController
{
	public int minAIDifficulty = 15;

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
	private float opponentCloseDistanceSq = 3600f; // 60.0F * 60.0F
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
	
	/// <summary>
	/// Calls left before the first stuck check; later windows last 120 calls.
	/// </summary>
	private int samples = 80;

	private bool invertMovementDirection = false;
    
    private BallLauncher _ballLauncher;

	private int startMovingCounter;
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
			// The flag is cleared on read, so each request yields exactly one 1.0.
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
		// At the end of a window, less than 10 units of summed movement turns reversed steering
		// on. A window that starts with reversal on turns it off, so reversal lasts one window.
		if(samples <= 0)
		{
			if(delta.magnitude < 10f && !invertMovementDirection)
			{
				invertMovementDirection = true;
			}
			else if(invertMovementDirection)
			{
				invertMovementDirection = false;
			}

			samples = 120;
			delta = Vector2.zero;

			wentAround = false;
		}

		Vector3 myPosition = myHead.position;
		Vector3 closestOpponentPosition = Vector3.zero;

		// A zero lastPosition counts as unset, so the first call adds no movement.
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
        if (_ballLauncher == null)
        {
            _ballLauncher = scoreCounter.ballLauncher.GetComponent<BallLauncher>();
        }

        // Before kickoff the car waits: it returns 0 for the first 120 calls, then 1. These early
        // returns skip the lastPosition updates further down.
        if (!_ballLauncher.ballLaunched)
        {
            startMovingCounter++;
            if (startMovingCounter > 120)
                return 1F;
            else
                return 0;
        }

		if(SingletonBase<GameManager>.Instance.matchSettings.level == 110)
		{
			// On level 110, at the edges x ±275 most cars are pushed back inward. Ids 6 and 3
			// instead get a single push of 1 per window, which clears when the window resets.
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
						return 1F;
					}
				}
			}
		}

		// Target choice: the ball when the car is to its right; otherwise the first sudden-death
		// ball to the car's left; failing that, whichever of the ball and the red goal lies
		// further right.
		if(myPosition.x > ballPosition.x)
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

		// US football opponents do not attack other players, just try to go to the ball or goal (depending which is further)
		float distanceX = Mathf.Abs(myPosition.x - closestOpponentPosition.x);
		float distanceY = Mathf.Abs(myPosition.y - closestOpponentPosition.y);

		// Jump when the target is within 30 units to the left and within 50 units vertically, and
		// the car is moving left.
		if(myPosition.x > closestOpponentPosition.x && distanceX < 30f)
		{
			if(myBody.velocity.x < 0f && distanceY < 50f)
			{
				jump = true;
			}
		}

		// Recovery is checked first. Once tipping has lasted 0.5 s, keep one steering direction
		// until rotation is back within 2 degrees. For example, at -95 degrees the direction is 1,
		// so -1 is returned until rotation rises above -2.
		if (takeDownTimer >= takeDownTime)
		{
			if (takeDownDirection >= 0)
			{
				if (myBody.rotation > -levelAngle)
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
			else if (myBody.rotation < levelAngle)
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
    /// Must be called when the controller is dropped; otherwise the static events keep it alive and
    /// keep calling CarAdded and CarRemoved.
    /// </summary>
    public void Destroy()
    {
        BaseScene.CarAdded -= new BaseScene.CarAddedEventHandler(CarAdded);
        BaseScene.CarRemoved -= new BaseScene.CarRemovedEventHandler(CarRemoved);
    }
    private void CarAdded(CarBehavior carScript)
    {
        if (carScript.gameObject == myGameObject) { return; }
        // Any car with a different player number counts as an opponent; the car's own object is
        // skipped.
        if (carScript.GetPlayer() != myCarBehaviour.GetPlayer()) { opponentCarBehaviours.Add(carScript); }
    }

    private void CarRemoved(CarBehavior carScript)
    {
        if (carScript == myGameObject) { return; }
        if (carScript.GetPlayer() != myCarBehaviour.GetPlayer()) { opponentCarBehaviours.Remove(carScript); }
    }

	#region Other methods
	public AIAmericanFootballController(GameObject owner, List<CarBehavior> cars, Utils.LevelTheme levelType)
	{
		myGameObject = owner;
		myCarBehaviour = owner.GetComponent<CarBehavior>();
		myHead = myCarBehaviour.Helmet;
		myBody = myCarBehaviour.Body;
		this.levelType = levelType;

		opponentCarBehaviours = new List<CarBehavior>(1);
		// Seed opponents from the cars already present; cars added later arrive through the events
		// subscribed below.
		for(int i = 0; i < cars.Count; i++)
		{ 
			CarAdded(cars[i]); 
		}

        BaseScene.CarAdded += new BaseScene.CarAddedEventHandler(CarAdded);
        BaseScene.CarRemoved += new BaseScene.CarRemovedEventHandler(CarRemoved);

        // Looked up once; every GetControl call reads the ball, goal and launcher from it.
        scoreCounter = UnityEngine.Object.FindObjectOfType<ScoreCounter>();
	}

	private float PwmControl(float speed)
	{
		// pwmPosition cycles from 0 to 39, one step per GetControl call. Output is on for phases
		// up to floor(40 × speed): speed 0.5 gives 20, so 21 of every 40 calls return 1.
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
