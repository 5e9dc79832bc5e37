/*
 * Drives a computer bike in the stunt mode from body rotation and horizontal speed alone.
 * GetControl folds the rotation into 0 to 360 degrees. It sets a one-shot jump when the nose is in
 * a narrow band and the speed is high, and returns +1 or -1 to rotate toward a chosen range.
 * Opponents are tracked through the static scene events, but steering does not read them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AIMotorSportsController : ICarController
{
	public int minAIDifficulty = 1;
	public bool tryToJump = false;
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
	/// A smaller flip angle than the ball modes; GetControl uses its own fixed bands instead.
	/// </summary>
	private float flippingAngle = 40f;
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

	public AIMotorSportsController (GameObject owner, List<CarBehavior> cars, Utils.LevelTheme levelType)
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
		//pwm control, to be more precise with high speeds
		pwmPosition++;
		if (pwmPosition >= pwmWidth)
			pwmPosition = 0;

		float rotation = myBody.rotation;

		// Folds the angle into 0 to 360 degrees; for example, -30 becomes 330 and 400 becomes 40.
		for (; rotation > 360; rotation -= 360)
			;
		for (; rotation < 0; rotation += 360)
			;

		// Between 300 and 330 degrees, and faster than 150 to the right, it requests a jump and
		// clears tryToJump.
		if (rotation > 300 && rotation < 330)
		{
			if (myBody.velocity.x > 150)
			{
				tryToJump = false;
				jump = true;
			}
		}

		// The rotation here has already been folded into 0 to 360.
		if (tryToJump && rotation > 310 && rotation < 350)
		{
			if (myBody.velocity.x > 150)
			{
				tryToJump = false;
				jump = true;
			}
		}

		// Airborne near level (below 60 or above 320 degrees) at a speed over 150 either way, it
		// returns +1.
		if (!myCarBehaviour.IsOnGround ())
		{
			if (rotation < 60 || rotation > 320)
			{
				if (Mathf.Abs(myBody.velocity.x) > 150)
				{
					return 1f;
				}
			}
		}

		// From 180 to 300 degrees it always returns -1.
		if (rotation < 300 && rotation > 180)
			return -1f;
		// From 40 to 180 degrees it returns +1 only while airborne; on the ground it falls through
		// to -1.
		if (rotation > 40 && rotation <= 180)
		{
			if (!myCarBehaviour.IsOnGround())
				return 1f;
		}

		return -1f;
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
