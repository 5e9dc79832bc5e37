/*
 * Moves an object back and forth along each axis independently. Each axis reverses direction when
 * the distance travelled on it reaches its limit. Steps are fixed amounts per frame and are not
 * scaled by frame time.
 */
using UnityEngine;

/// <summary>
/// let objects float around
/// </summary>
public class ShakeEffect : MonoBehaviour
{
	#region Properties

	public float horizontalDistance;
	public float verticalDistance;
	public float horizontalSpeed;
	public float verticalSpeed;

	private Transform myTransform;

	private int horizontalDirection;
	private int verticalDirection;

	private float movedVertical;
	private float movedHorizontal;

	#endregion

	#region Messages

	void Awake ()
	{
		myTransform = transform;
	}

	void OnEnable()
	{
		// Counters start at half the distance, so the first leg is half as long and the motion
		// swings evenly around the starting position.
		movedVertical = verticalDistance / 2f;
		movedHorizontal = horizontalDistance / 2f;
		horizontalDirection = 1;
		verticalDirection = 1;
	}

	// Update is called once per frame
	void Update ()
	{
		float fittingHorizontalSpeed = horizontalSpeed;
		float fittingVerticalSpeed = verticalSpeed;

		movedVertical += verticalSpeed;
		movedHorizontal += horizontalSpeed;

		if(movedVertical > verticalDistance)
		{
			// Trims the last step so the leg ends exactly at the limit: with distance 1, speed 0.3
			// and 0.9 already moved, the total becomes 1.2 and the step shrinks to 0.3 − 0.2 =
			// 0.1.
			fittingVerticalSpeed = verticalSpeed - (movedVertical - verticalDistance);
		}
		if(movedHorizontal > horizontalDistance)
		{
			fittingHorizontalSpeed = horizontalSpeed - (movedHorizontal -  horizontalDistance);
		}

		Vector3 movement = new Vector3(horizontalDirection * fittingHorizontalSpeed, verticalDirection * fittingVerticalSpeed, 0);

		myTransform.position += movement;
		// The counter restarts at zero, so every later leg covers the full distance in the
		// opposite direction.
		if(movedVertical >= verticalDistance )
		{
			movedVertical = 0;
			verticalDirection *= -1;
		}
		if(movedHorizontal >= horizontalDistance)
		{
			movedHorizontal = 0;
			horizontalDirection *= -1;
		}
	}

	#endregion
}
