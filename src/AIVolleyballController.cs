/*
 * Steering for volleyball. The AI keeps to its own half (the side of the net, x = 0, where its car
 * is when it first steers): while the ball is over its half it drives to just behind the ball, on
 * the side away from the net, so its hits send the ball back over; otherwise it waits at its home
 * spot in the middle of its half. It jumps when the ball drops to within reach above it. Tipped past
 * flippingAngle + flippingTolerance degrees it steers against the tip until level again.
 * GetControl returns -1, 0 or 1, +1 steering toward smaller x as in the other AI controllers.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class AIVolleyballController : ICarController
{
	private readonly CarBehavior myCarBehaviour;
	private readonly Rigidbody2D myHead;
	private readonly Rigidbody2D myBody;
	private readonly ScoreCounter scoreCounter;

	private float flippingAngle = 80f;
	private float flippingTolerance = 10f;
	private float levelAngle = 2f;
	/// <summary>
	/// Half the arena width is 640, so home is in the middle of either half.
	/// </summary>
	private float homeDistance = GlobalConstants.LevelWidthInPixels / 4f;
	private float netMargin = 40f;
	private float hitOffset = 25f;
	private float deadZone = 8f;
	private float jumpMinHeight = 40f;
	private float jumpMaxHeight = 160f;
	private float jumpReach = 60f;

	/// <summary>
	/// +1 for the right half, -1 for the left; 0 until the first GetControl.
	/// </summary>
	private float side;
	/// <summary>
	/// Steering held while recovering from a tip, 0 when not recovering.
	/// </summary>
	private float recovering;
	private bool jump;

	public bool ControlsOn { get; set; }

	public AIVolleyballController(GameObject owner, List<CarBehavior> cars, Utils.LevelTheme levelType)
	{
		myCarBehaviour = owner.GetComponent<CarBehavior>();
		myHead = myCarBehaviour.Helmet;
		myBody = myCarBehaviour.Body;
		ControlsOn = true;
		scoreCounter = Object.FindObjectOfType<ScoreCounter>();
	}

	public float GetJump(GameUI ui)
	{
		if (jump)
		{
			jump = false;
			return 1f;
		}
		return 0f;
	}

	public float GetControl()
	{
		Vector3 myPosition = myHead.position;
		if (side == 0f)
		{
			side = myPosition.x >= 0f ? 1f : -1f;
		}

		// A recovery holds its steering until the body is back within levelAngle of level.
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

		float targetX = side * homeDistance;
		if (scoreCounter != null && scoreCounter.ball != null && scoreCounter.ball.activeSelf)
		{
			Vector3 ball = scoreCounter.ball.transform.position;
			if (ball.x * side > 0f)
			{
				targetX = ball.x + side * hitOffset;

				float above = ball.y - myPosition.y;
				if (above > jumpMinHeight && above < jumpMaxHeight && Mathf.Abs(ball.x - myPosition.x) < jumpReach && myCarBehaviour.IsOnGround())
				{
					jump = true;
				}
			}
		}

		// Never past the net.
		if (targetX * side < netMargin)
		{
			targetX = side * netMargin;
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
}
