/*
 * Steering for battle modes. Each GetControl call finds the nearest car of another player by
 * helmet distance and returns -1, 0 or 1. In the air it levels the car first. On the ground it
 * chases, but steers the opposite way when a bigger or higher car is near or after lingering close
 * for a while. It runs a timed recovery when tipped past 50 degrees. It never jumps and reports a
 * minimum difficulty of 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIController : ICarController
{
	private GameObject myGameObject;
	private Rigidbody2D myHead;
	private CarBehavior myCarBehaviour;
	private Rigidbody2D myBody;
	private List<CarBehavior> opponentCarBehaviours;
	private float startMovingDelay;
	private Utils.LevelTheme levelType;

	#region Ours
	private float _timer1 = 0;
	private float _timer2 = 0;
	private float flippingAngle = 40f;
	private float flippingTolerance = 10f;
	private float onAirStabilizeAngle = 20f;
	private float levelAngle = 2f;
	private float takeDownDirection;
	private float opponentCloseDistanceSq = 3600f; // 60.0F * 60.0F
	private float takeDownTimer = 0.0f;
	private float takeDownTime = 0.5f;
	private int controlFrame = 0;
	private int framesPerControl = 2;
	#endregion

	#region ICarController implementation
	public bool ControlsOn { get; set; }

	public float GetJump(GameUI ui)
	{
		return 0;
	}

	public int GetMinAIDifficulty()
	{
		return 0;
	}

	public float GetControl()
	{
		Vector3 myPosition = myHead.position;
		Vector3 closestOpponentPosition = Vector3.zero;
		// Starts at float.MaxValue so any opponent is closer. With no opponents, the target stays
		// at the origin and the behavior stays null.
		float closestOpponentDistanceSq = float.MaxValue;
		CarBehavior closestOpponentBehavior = null;

		for(int i = 0; i < opponentCarBehaviours.Count; i++)
		{
			Vector3 opponentPosition = opponentCarBehaviours[i].Helmet.position;
			float distSq = Vector3.SqrMagnitude(opponentPosition - myPosition);

			if(distSq < closestOpponentDistanceSq)
			{
				closestOpponentDistanceSq = distSq;
				closestOpponentPosition = opponentPosition;
				closestOpponentBehavior = opponentCarBehaviours[i];
			}
		}

		if(levelType.Equals("Circuit"))
		{
			opponentCloseDistanceSq = 22500f; // 150.0F * 150.0F;
		}

		// Within 40 units (1600 squared), time builds up in _timer1; only the reset further down
		// lowers it.
		if(closestOpponentDistanceSq < 1600)
		{
			_timer1 += Time.deltaTime;
		}

		// A ratio of 1 or more is treated as airborne. Rotation beyond ±20 degrees is corrected
		// first; otherwise the car steers by the target, which is the origin when there are no
		// opponents.
		if(myCarBehaviour.GroundAirRatio >= 1)
		{
			if(myBody.rotation < -onAirStabilizeAngle)
			{
			   return -1f;
			}
			else if(myBody.rotation > onAirStabilizeAngle)
			{
			   return 1f;
			}
			else if(myPosition.x > closestOpponentPosition.x) 
			{
				return 1f;
			}
			else if(myPosition.x <= closestOpponentPosition.x)
			{
				return -1f;
			}
		}
		else
		{
			// On the ground with no opponent, the car stops.
			if(closestOpponentBehavior == null)
			{
				return 0F;
			}

			// Opponent close and higher up: the signs here are the reverse of the default chase
			// below, which returns 1 when the target is to the left.
			if(closestOpponentDistanceSq < opponentCloseDistanceSq && closestOpponentPosition.y > myPosition.y + 10f && !levelType.Equals("Tower") && !levelType.Equals("Outside"))
			{
				if(myPosition.x > closestOpponentPosition.x && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround())
				{
					return -1f;
				}
				else if(myPosition.x <= closestOpponentPosition.x && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround())
				{
					return 1f;
				}
			}
			else if(closestOpponentBehavior.size > myCarBehaviour.size && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround() && closestOpponentPosition.y > myPosition.y && closestOpponentDistanceSq < 10000 && myPosition.x > closestOpponentPosition.x && !levelType.Equals("Tower") && !levelType.Equals("Outside"))
			{
				return -1;
			}
			else if(closestOpponentBehavior.size > myCarBehaviour.size && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround() && closestOpponentPosition.y > myPosition.y && closestOpponentDistanceSq < 10000 && myPosition.x < closestOpponentPosition.x)
			{
				return 1;
			}
			else if(_timer1 >= 5f)
			{
				if(myPosition.x > closestOpponentPosition.x && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround())
				{
					return -1;
				}
				else if(myPosition.x <= closestOpponentPosition.x && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround())
				{
					return 1;
				}
				
				_timer2 += Time.deltaTime;

				if(_timer2 >= 2f)
				{
					_timer1 = 0f;
					_timer2 = 0f;
				}
			}
			else
			{
                // Recovery: after 0.5 s tipped, keep one direction until rotation is back within 2
                // degrees. For example, at 55 degrees the direction is -1, so 1 is returned until
                // rotation drops below 2.
                if(takeDownTimer >= takeDownTime)
                {
                    if(takeDownDirection >= 0)
                    {
                        if(myBody.rotation > -levelAngle)
                        {
                            takeDownTimer = 0;
                        }

                        return -1;
                    }
                    else if(myBody.rotation < levelAngle)
                    {
                        takeDownTimer = 0;
                    }
                    return 1;
                }
                else if(myPosition.x > closestOpponentPosition.x && myBody.rotation >= -flippingAngle && myCarBehaviour.IsOnGround())
                {
                    return 1F;
                }
                else if(myPosition.x <= closestOpponentPosition.x && myBody.rotation <= flippingAngle && myCarBehaviour.IsOnGround())
                {
                    return -1;
                }
                else if(myBody.rotation >= flippingAngle + flippingTolerance)
                {
                    takeDownTimer += Time.deltaTime;
                    takeDownDirection = -1;
                    return 1;
                }
                else if(myBody.rotation < -flippingAngle - flippingTolerance)
                {
                    takeDownTimer += Time.deltaTime;
                    takeDownDirection = 1;
                    return -1;
                }
			}
		}
		// Reached when no branch matched, for example with the target to the right while tilted
		// between 40 and 50 degrees.
		return 0;
	}
	#endregion

    /// <summary>
    /// Unsubscribes from the static events; without this the controller stays referenced and keeps
    /// receiving car changes.
    /// </summary>
    public void Destroy()
    {
        BaseScene.CarAdded -= new BaseScene.CarAddedEventHandler(CarAdded);
        BaseScene.CarRemoved -= new BaseScene.CarRemovedEventHandler(CarRemoved);
    }
    private void CarAdded(CarBehavior carScript)
    {
        if(carScript.gameObject == myGameObject) { return; }
        // Opponents are cars with a different player number.
        if (carScript.GetPlayer() != myCarBehaviour.GetPlayer()) { opponentCarBehaviours.Add(carScript); }
    }

    private void CarRemoved(CarBehavior carScript)
    {
        if(carScript == myGameObject) { return; }
        if (carScript.GetPlayer() != myCarBehaviour.GetPlayer()) { opponentCarBehaviours.Remove(carScript); }
    }

	#region Other methods
	public AIController(GameObject owner, List<CarBehavior> cars, Utils.LevelTheme levelType)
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
	}
	#endregion
}
