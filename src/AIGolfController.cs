/*
 * Drives a computer car in the golf mode by returning a steering value from GetControl and a
 * one-shot jump through GetJump. It picks a target each call. Depending on where the first
 * opponent and the ball are and who last touched the ball, it chases that opponent's helmet or the
 * nearest ball. It then applies flip recovery, ground-based steering and stuck-detection inversion
 * in that order. Opponents are tracked through static scene events until Destroy is called.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AIGolfController : ICarController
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
	private int tries;
	private int samples = 80;
	private bool invertMovementDirection = false;

	private BallLauncher _ballLauncher;

	public AIGolfController (GameObject owner, List<CarBehavior> cars, Utils.LevelTheme levelType)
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
		BaseScene.CarAdded += new BaseScene.CarAddedEventHandler (CarAdded);
		BaseScene.CarRemoved += new BaseScene.CarRemovedEventHandler (CarRemoved);
		scoreCounter = UnityEngine.Object.FindObjectOfType<ScoreCounter>();
	}

	public int GetMinAIDifficulty()
	{
		return minAIDifficulty;
	}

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
		// Returns neutral if the car or helmet reference is gone, before any counters advance.
		if (myCarBehaviour == null || myHead == null)
		{
			return 0f;
		}
		samples--;
		// After the first 80 calls, each window is 120 calls. A window with less than 10 units of
		// total movement inverts outputs for the next window, then the inversion is undone.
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
		if (lastPosition == Vector2.zero)
			lastPosition = myPos;
		Vector2 dlt = myPos;
		dlt = lastPosition - dlt;
		dlt.x = Mathf.Abs (dlt.x);
		dlt.y = Mathf.Abs (dlt.y);
		delta += dlt;
		
		//pwm control, to be more precise with high speeds
		pwmPosition++;
		if (pwmPosition >= pwmWidth)
			pwmPosition = 0;

		// The ball, red goal and ball launcher must all exist in the ScoreCounter, or these
		// lookups throw.
		Vector3 ballPosition = this.scoreCounter.ball.transform.position;
		Vector3 redGoalPosition = this.scoreCounter.redGoal.transform.position;

		if (_ballLauncher == null)
			_ballLauncher = this.scoreCounter.ballLauncher.GetComponent<BallLauncher>();

		// Indexes opponent 0, so at least one opponent must be registered. The opponent is chased
		// when it is to the right and the ball was not last touched by player 1. It is also chased
		// when it is to the left, the ball is to the right and player 2 touched it last. Otherwise
		// the nearest ball is chased.
		if (opponentCarBehaviours [0].Helmet.position.x > myPos.x && this.scoreCounter.ball.GetComponent<GolfBall>().lastTouchedPlayer != 1)
		{
			currentTarget = opponentCarBehaviours [0].Helmet.position;
		}
		else if (opponentCarBehaviours [0].Helmet.position.x < myPos.x && ballPosition.x > myPos.x && this.scoreCounter.ball.GetComponent<GolfBall>().lastTouchedPlayer == 2)
		{
			currentTarget = opponentCarBehaviours [0].Helmet.position;
		}
		else
		{
			// The far (10000, 10000) start point lets any real ball win the distance test.
			if (Vector2.Distance (myPos, ballPosition) < Vector2.Distance (myPos, currentTarget))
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
		}

		// Once flipped for 0.5 seconds, it holds the recovery direction until rotation crosses the
		// 2-degree level band.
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

		// Unlike basketball there is no ground check here, so a car resting upside down also
		// counts as flipped.
		if (myBody.rotation >= flippingAngle + flippingTolerance)
		{
			takeDownTimer += Time.deltaTime;
			takeDownDirection = -1;
			lastPosition = myPos;
			if (invertMovementDirection)
				return -1f;
			return 1f;
		}
		else if (myBody.rotation < -flippingAngle - flippingTolerance)
		{
			takeDownTimer += Time.deltaTime;
			takeDownDirection = 1;
			lastPosition = myPos;
			if (invertMovementDirection)
				return 1f;
			return -1f;
		}
		
		
		// On the ground with the target to the left, it returns +1 (or -1 when inverted).
		if (myPos.x > currentTarget.x && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround())
		{
			lastPosition = myPos;
			if (invertMovementDirection)
				return -1f;
			return 1f;
		}
		
		// On the ground with the target to the right or level, it returns -1. It also requests a
		// jump when within 20 units of the target while moving faster than 20 horizontally.
		if (myPos.x <= currentTarget.x && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround())
		{
			if (Mathf.Abs(currentTarget.x - myPos.x) < 20)
			{
				if (Mathf.Abs(myBody.velocity.x) > 20)
				{
					jump = true;
				}
			}
			
			lastPosition = myPos;
			if (invertMovementDirection)
				return 1f;
			return -1f;
		}

		// Airborne and not flipped, it defaults to +1 (or -1 when inverted).
		lastPosition = myPos;
		if (invertMovementDirection)
			return -1f;
		return 1f;
	}

	public void Destroy()
	{
		BaseScene.CarAdded -= new BaseScene.CarAddedEventHandler (CarAdded);
		BaseScene.CarRemoved -= new BaseScene.CarRemovedEventHandler (CarRemoved);
	}

	private void CarAdded
	(
		CarBehavior carScript
	)
	{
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
