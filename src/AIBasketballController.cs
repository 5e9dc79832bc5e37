/*
 * Drives a computer car in the basketball mode by returning one steering value per call to
 * GetControl and a one-shot jump through GetJump. Each call picks the nearest ball, counting
 * sudden-death balls too, and steers toward it horizontally. It jumps when a ball is just above.
 * It overrides chasing when the airborne body is flipped past 90 degrees. Every sampling window it
 * checks how far the head has moved, and if the car is stuck it inverts all outputs for the next
 * window. GetJump depends on GetControl having set the jump flag. Opponents are tracked through
 * the static scene events until Destroy is called.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AIBasketballController : ICarController
{
	public int minAIDifficulty = 1;
	private GameObject myGameObject;
	private Rigidbody2D myHead;
	private CarBehavior myCarBehaviour;
	private Rigidbody2D myBody;
	public bool ControlsOn
	{
		get;
		set;
	}

	private ScoreCounter scoreCounter;
	private List<CarBehavior> opponentCarBehaviours;

	private float startMovingDelay; 

	private Utils.LevelTheme levelType;

	private float _timer1;
	private float _timer2;

	/// <summary>
	/// Rotation beyond plus or minus 90 degrees (80 plus the 10 tolerance) while airborne counts as
	/// flipped. A recovery ends once rotation comes back within levelAngle of zero.
	/// </summary>
	private float flippingAngle = 80f;
	private float flippingTolerance = 10f;
	private float onAirStabilizeAngle = 20f;
	private float levelAngle = 2f;
	private float takeDownDirection;
	private float opponentCloseDistanceSq = 3600f;
	private float takeDownTimer = 0;
	private float takeDownTime = 0.5f;

	private int controlFrame = 0;
	private int framesPerControl = 2;

	private int pwmOneFrames = 1;
	private int pwmWidth = 40;
	private int pwmPosition = 0;
	private bool wentAround = false;
	private bool jump = false;
	private Vector2 lastPosition = Vector2.zero;
	private Vector2 delta = Vector2.zero;

	private bool reverseOnStart;

	private int tries;
	private int samples = 80;
	private bool invertMovementDirection = false;
	private float waitTimer = 0;
	private float reverseTimer = 0;

	private BallLauncher _ballLauncher;

	public AIBasketballController (GameObject owner, List<CarBehavior> cars, Utils.LevelTheme levelType)
	{
		myGameObject = owner;
		myCarBehaviour = owner.GetComponent<CarBehavior> ();
		myHead = myCarBehaviour.Helmet;
		myBody = myCarBehaviour.Body;
		this.levelType = levelType;
        opponentCarBehaviours = new List<CarBehavior>(1);

		for (int i = 0; i < cars.Count; i++)
		{
			CarAdded (cars [i]);
		}
		// These are static events, so they keep this controller reachable and calling CarAdded
		// until Destroy unsubscribes.
		BaseScene.CarAdded += new BaseScene.CarAddedEventHandler (CarAdded);
		BaseScene.CarRemoved += new BaseScene.CarRemovedEventHandler (CarRemoved);
		scoreCounter = UnityEngine.Object.FindObjectOfType<ScoreCounter>();
		// The integer Random.Range excludes 10, so 0, 1 or 2 out of ten values gives a 30% chance
		// of reversing at the start.
		if (UnityEngine.Random.Range (0, 10) < 3)
			reverseOnStart = true;
	}


	public int GetMinAIDifficulty()
	{
		return minAIDifficulty;
	}
	
	/// <summary>
	/// Returns 1 once after GetControl has set the flag, then clears it, so each request gives a
	/// single press; ui is not read.
	/// </summary>
	public float GetJump (GameUI ui)
	{
		if (jump)
		{
			jump = false;
			return 1;
		}
		return 0;
	}

	public float GetControl ()
	{
		// The first window is 80 calls and later ones are 120. If the head moved less than 10
		// units in total during a window, outputs are inverted for the next window. An inverted
		// window always flips back afterwards.
		samples--;
		if (samples <= 0)
		{
			if (delta.magnitude < 10f && !invertMovementDirection)
				invertMovementDirection = true;
			else if (invertMovementDirection)
				invertMovementDirection = false;
			samples = 120;
			delta = Vector2.zero;
			wentAround = false;
		}
		Vector3 myPos = myHead.position;
		//focus on target ball
		Vector3 currentTarget = new Vector3 (10000, 10000, 0);
		// On the first call lastPosition is seeded with the current position, so no movement is
		// counted for that call.
		if (lastPosition == Vector2.zero)
			lastPosition = myPos;
		// Adds the absolute x and y displacement since lastPosition to the window total that the
		// stuck check reads.
		Vector2 dlt = myPos;
		dlt = lastPosition - dlt;
		dlt.x = Mathf.Abs (dlt.x);
		dlt.y = Mathf.Abs (dlt.y);
		delta += dlt;
		
		//pwm control, to be more precise with high speeds
		pwmPosition++;
		if (pwmPosition >= pwmWidth)
			pwmPosition = 0;

		Vector3 ballPosition = this.scoreCounter.ball.transform.position;
		Vector3 redGoalPosition = this.scoreCounter.redGoal.transform.position;

		if (_ballLauncher == null)
			_ballLauncher = this.scoreCounter.ballLauncher.GetComponent<BallLauncher>();
		// In reverse-start mode it returns -1 for the first 4 seconds of calls. Otherwise it
		// returns 0 until the ball has been launched and a further 0.3 seconds have passed.
		if (reverseOnStart)
		{
			waitTimer += Time.fixedDeltaTime;
			reverseTimer += Time.fixedDeltaTime;
			if (reverseTimer < 4)
				return -1;
		}
		else
		{
			if (_ballLauncher.ballLaunched)
				waitTimer += Time.fixedDeltaTime;
			if (waitTimer < 0.3f)
			return 0;
		}


		// The target starts at (10000, 10000), so the main ball is chosen unless it is farther
		// away than that point. Any sudden-death ball that is closer then replaces it.
		if (Vector2.Distance(myPos, ballPosition) < Vector2.Distance(myPos, currentTarget))
		{
			currentTarget = ballPosition;
		}

		if (this.scoreCounter.spawnedSuddenDeathBalls != null)
		{
			if (this.scoreCounter.spawnedSuddenDeathBalls.Count > 0)
			{
				for (int i = 0; i < this.scoreCounter.spawnedSuddenDeathBalls.Count; i++)
				{
					if (this.scoreCounter.spawnedSuddenDeathBalls[i] != null)
					{
						if (Vector2.Distance(myPos, this.scoreCounter.spawnedSuddenDeathBalls[i].transform.position) < Vector2.Distance(myPos, currentTarget))
						{
							currentTarget = this.scoreCounter.spawnedSuddenDeathBalls[i].transform.position;
						}
					}
				}
			}
		}

		// Once a flip has lasted 0.5 seconds, it keeps steering the recovery way until rotation
		// passes the level angle. For example, with direction 1 it returns -1 until rotation
		// exceeds -2, then resets the timer for the next call.
		if (takeDownTimer >= takeDownTime)
		{
			if (takeDownDirection >= 0)
			{
				if (myBody.rotation > -levelAngle)
					takeDownTimer = 0f;
				lastPosition = myPos;
				if (invertMovementDirection)
					return 1f;
				return -1f;
			}
			if (myBody.rotation < levelAngle)
				takeDownTimer = 0f;
			lastPosition = myPos;
			if (invertMovementDirection)
				return -1f;
			return 1f;
		}

		// Accumulates flip time only while airborne. Over +90 degrees it returns +1, and under -90
		// degrees it returns -1, each swapped when inverted.
		if (myBody.rotation >= flippingAngle + flippingTolerance && !myCarBehaviour.IsOnGround())
		{
			takeDownTimer += Time.deltaTime;
			takeDownDirection = -1;
			lastPosition = myPos;
			if (invertMovementDirection)
				return -1f;
			return 1f;
		}
		else if (myBody.rotation < -flippingAngle - flippingTolerance && !myCarBehaviour.IsOnGround())
		{
			takeDownTimer += Time.deltaTime;
			takeDownDirection = 1;
			lastPosition = myPos;
			if (invertMovementDirection)
				return 1f;
			return -1f;
		}
	
		// A target within 60 units horizontally and up to 70 units above triggers a jump. The call
		// then falls through to the default +1.
		if (Mathf.Abs(currentTarget.x - myPos.x) < 60 && currentTarget.y > myPos.y && Mathf.Abs(currentTarget.y - myPos.y) < 70)
		{
			jump = true;
		}
		else
		{
			// Returns -1 when the target is to the right and +1 when it is to the left. These
			// paths are not swapped by invertMovementDirection.
			lastPosition = myPos;
			if (currentTarget.x > myPos.x)
				return -1f;
			if (currentTarget.x < myPos.x)
				return 1f;
		}


		lastPosition = myPos;
		if (invertMovementDirection)
			return -1f;
		return 1f;
	}

	public void Destroy()
	{
		// Removing a freshly created delegate works because delegates compare equal by target and
		// method.
		BaseScene.CarAdded -= new BaseScene.CarAddedEventHandler (CarAdded);
		BaseScene.CarRemoved -= new BaseScene.CarRemovedEventHandler (CarRemoved);
	}

	private void CarAdded
	(
		CarBehavior carScript
	)
	{
		// Skips its own car; only cars belonging to a different player are kept as opponents.
		if (carScript.gameObject == myGameObject)
			return;
		if (carScript.GetPlayer() != myCarBehaviour.GetPlayer())
		{
			opponentCarBehaviours.Add(carScript);
		}
	}

	private void CarRemoved
	(
		CarBehavior carScript
	)
	{
		if (carScript == myGameObject)
			return;
		if (carScript.GetPlayer() != myCarBehaviour.GetPlayer())
		{
			opponentCarBehaviours.Remove(carScript);
		}
	}

	private float PwmControl (float speed)
	{
		int delta = (int) Mathf.Floor (pwmWidth * speed);
		if (pwmPosition <= delta)
			return 1f;
		return 0f;
	}
}
