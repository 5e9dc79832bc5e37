/*
 * Steering for Super Soccer (Secret Soccer). The AI attacks away from its own goal (the red goal
 * for player 2, the blue goal for player 1). When it is behind the ball, as seen from the goal it
 * attacks, it drives into the ball; otherwise it falls back to a spot _getBehindDistance behind
 * the ball to come at it again. It jumps for a ball dropping or bouncing within reach above it (the
 * car's jump meter decides whether the jump happens). While ControlsOn is false (the match has not
 * started) it neither steers nor jumps. Tipped past flippingAngle + flippingTolerance degrees it
 * steers against the tip until level again. GetControl returns -1, 0 or 1, +1 steering toward
 * smaller x as in the other AI controllers.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISuperSoccerController : ICarController
{
	private readonly CarBehavior myCarBehaviour;
	private readonly Rigidbody2D myHead;
	private readonly Rigidbody2D myBody;
	private readonly ScoreCounter scoreCounter;

	private float flippingAngle = 80f;
	private float flippingTolerance = 10f;
	private float levelAngle = 2f;
	private float behindMargin = 30f;
	private float getBehindDistance = 80f;
	private float deadZone = 8f;
	private float jumpMinHeight = 40f;
	private float jumpMaxHeight = 200f;
	private float jumpReach = 100f;

	private float recovering;
	private bool jump;

	public bool ControlsOn { get; set; }

	public AISuperSoccerController(GameObject owner, List<CarBehavior> cars, Utils.LevelTheme levelType)
	{
		myCarBehaviour = owner.GetComponent<CarBehavior>();
		myHead = myCarBehaviour.Helmet;
		myBody = myCarBehaviour.Body;
		scoreCounter = Object.FindObjectOfType<ScoreCounter>();
	}

	public float GetJump(GameUI ui)
	{
		if (jump && ControlsOn)
		{
			jump = false;
			return 1f;
		}
		jump = false;
		return 0f;
	}

	public float GetControl()
	{
		if (!ControlsOn || scoreCounter == null || scoreCounter.ball == null)
		{
			return 0f;
		}

		if (recovering != 0f)
		{
			if (Mathf.Abs(myBody.rotation) <= levelAngle)
			{
				recovering = 0f;
			}
			else
			{
				return recovering;
			}
		}
		if (myBody.rotation > flippingAngle + flippingTolerance)
		{
			recovering = 1f;
			return recovering;
		}
		if (myBody.rotation < -flippingAngle - flippingTolerance)
		{
			recovering = -1f;
			return recovering;
		}

		Vector3 myPosition = myHead.position;
		Vector3 ball = scoreCounter.ball.transform.position;
		float attack = AttackDirection();

		float targetX;
		if ((ball.x - myPosition.x) * attack > behindMargin)
		{
			targetX = ball.x;
		}
		else
		{
			targetX = ball.x - attack * getBehindDistance;
		}

		float above = ball.y - myPosition.y;
		if (above > jumpMinHeight && above < jumpMaxHeight && Mathf.Abs(ball.x - myPosition.x) < jumpReach && myCarBehaviour.IsOnGround())
		{
			jump = true;
		}

		if (Mathf.Abs(myPosition.x - targetX) < deadZone)
		{
			return 0f;
		}
		return myPosition.x > targetX ? 1f : -1f;
	}

	public void Destroy()
	{
		// Nothing is subscribed, so there is nothing to let go of.
	}

	/// <summary>
	/// +1 when the goal to attack lies toward larger x, -1 otherwise. Without both goals, player 2
	/// attacks toward smaller x and player 1 toward larger x.
	/// </summary>
	private float AttackDirection()
	{
		bool isPlayer2 = myCarBehaviour.GetPlayer() == 2;
		if (scoreCounter.redGoal != null && scoreCounter.blueGoal != null)
		{
			GameObject ownGoal = isPlayer2 ? scoreCounter.redGoal : scoreCounter.blueGoal;
			GameObject otherGoal = isPlayer2 ? scoreCounter.blueGoal : scoreCounter.redGoal;
			return otherGoal.transform.position.x >= ownGoal.transform.position.x ? 1f : -1f;
		}
		return isPlayer2 ? -1f : 1f;
	}
}
