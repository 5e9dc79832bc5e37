/*
 * Football that walks off when the cars leave it alone: Update counts the time since the last car
 * contact and, past TimeBeforeMoving, starts a coroutine that kicks the ball and swings its legs.
 * A car touching the body or the head, which forwards collisions through HeadCollision, resets the
 * timer and ends the walk. Sounds use the same impact rule and shared timers as the base ball.
 */
using UnityEngine;

using System.Collections;

using UnityEngine.UI;

public class Cowball : Football
{

	public GameObject[] legs;

	public float TimeBeforeMoving = 5f;

	private PolygonCollider2D[] legColliders;

	private Rigidbody2D[] legRigidBodies;

	/// <summary>
	/// Grows every frame and goes back to zero on any contact with a car part, so it measures idle
	/// time in seconds.
	/// </summary>
	private float timeSinceLastHit;

	/// <summary>
	/// Degrees added to each leg's rotation per swing; its sign flips each pass so the legs rock
	/// back and forth.
	/// </summary>
	private float moveSpeed = 40f;

	private bool movementActive;

	private Rigidbody2D ballRigidbody;

	private bool activeBall = true;

	void Start()

	{

		base.Start();

		legColliders = new PolygonCollider2D[legs.Length];

		legRigidBodies = new Rigidbody2D[legs.Length];

		for (int i = 0; i < legs.Length; i++)

		{

			legColliders[i] = legs[i].GetComponent<PolygonCollider2D>();

			legRigidBodies[i] = legs[i].GetComponent<Rigidbody2D>();

		}

		ballRigidbody = GetComponent<Rigidbody2D>();

	}

	void Update()

	{

		base.Update();

		timeSinceLastHit += Time.deltaTime;

		// The movementActive guard starts the walk only once per idle spell instead of once per
		// frame.
		if (movementActive == false && timeSinceLastHit > TimeBeforeMoving)

		{

			StartMoving();

		}

	}

	private void OnEnable()

	{

		base.OnEnable();

		// Resetting the flag lets Update start walking again; the idle time is not reset, so a
		// ball idle long enough walks on the next frame.
		movementActive = false;

	}

	private void OnDisable()

	{

		base.OnDisable();

		movementActive = false;

	}

	private void OnDestroy()

	{

	}

	public void HeadCollision(Collision2D collision)

	{

		OnCollisionEnter2D(collision);

	}

	private void OnCollisionEnter2D(Collision2D collision)

	{

		GameObject hitObject = collision.gameObject;

		Rigidbody2D otherBody = hitObject.GetComponent<Rigidbody2D>();

		// Tyres stop the walk but, unlike the other car parts, never play the kick sound below.
		if (hitObject.CompareTag("Body") || hitObject.CompareTag("InvisibleTyre") || hitObject.CompareTag("Helmet") || hitObject.CompareTag("Tyre"))

		{

			timeSinceLastHit = 0f;

			if (movementActive)

			{

				StopMoving();

			}

		}

		if (otherBody == null)

		{

			return;

		}

		Vector2 ballVelocity = Vector2.zero;

		Vector2 relativeVelocity = Vector2.zero;

		ballVelocity = this._rigidBody2D.velocity;

		Vector2 velocity = otherBody.velocity;

		relativeVelocity = velocity - ballVelocity;

		// The speed squared times the combined mass, so a relative speed of 100 with masses adding
		// to 200 gives 2,000,000, above the kick threshold of 1,000,000.
		float relativeSpeedSquared = relativeVelocity.magnitude * relativeVelocity.magnitude;

		float totalMass = otherBody.mass + this._rigidBody2D.mass;

		float impactForce = relativeSpeedSquared * totalMass;

		// The 0.2 second timer keeps several contacts in one impact from playing the sound more
		// than once.
		if ((hitObject.CompareTag("Body") || hitObject.CompareTag("InvisibleTyre") || hitObject.CompareTag("Helmet")) && (_shoeTimer <= 0f && impactForce > 1000000f))

		{

			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[2] { "Football_Kick1", "Football_Kick2" });

			_shoeTimer = 0.2f;

		}

		if (hitObject.CompareTag("FootballGoal"))

		{

			if (_poleTimer <= 0f)

			{

				SingletonBase<AudioManager>.Instance.FXPlayOneShot("Ylarima");

				SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[2] { "Crowd_Miss_01", "Crowd_Miss_02" });

				_poleTimer = 0.2f;

			}

		}

		else if (hitObject.tag.Equals("Ground") && _groundTimer <= 0f && impactForce > 100000000f)

		{

			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[2] { "Football_Bounce1", "Football_Bounce2" });

			_groundTimer = 0.2f;

		}

	}

	private void ShowBallOnClient()

	{

		base.ShowBallOnClient();

	}

	private void HideBallOnClient()

	{

		base.HideBallOnClient();

	}

	private void StartMoving()

	{

		movementActive = true;

		PolygonCollider2D[] array = legColliders;

		foreach (PolygonCollider2D polygonCollider2D in array)

		{

			polygonCollider2D.enabled = true;

		}

		// The coroutine runs only while movementActive is true, which StopMoving or a disable sets
		// back to false.
		StartCoroutine(MoveLegs());

	}

	private void StopMoving()

	{

		movementActive = false;

		PolygonCollider2D[] array = legColliders;

		foreach (PolygonCollider2D polygonCollider2D in array)

		{

			polygonCollider2D.enabled = false;

		}

	}

	private IEnumerator MoveLegs()

	{

		// The flag is checked only at the top, so after a stop the rest of the current pass over
		// the legs still runs.
		while (movementActive)

		{

			Debug.Log("Move");

			// The impulse is relative to the ball's rotation, so the direction of the hop depends
			// on how the ball lies.
			ballRigidbody.AddRelativeForce(new Vector2(5000f, 3500f),  UnityEngine.ForceMode2D.Impulse);

			moveSpeed *= -1f;

			Rigidbody2D[] array = legRigidBodies;

			foreach (Rigidbody2D rigidbody2D in array)

			{

				rigidbody2D.MoveRotation(rigidbody2D.rotation + moveSpeed);

				// The wait is inside the leg loop, so with 4 legs each impulse comes about 0.4
				// seconds after the last; the legs array must not be empty, or the loop never
				// gives back control.
				yield return new WaitForSeconds(0.1f);

			}

		}

	}

}
