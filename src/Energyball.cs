/*
 * Ball that charges from hard car hits and then fires itself at a goal. Each charging hit adds
 * power steps and fades the middle sprite; at PowerUpStepsBeforeBlast it freezes, calls the force
 * explosion, rises for PreBlastAirHangTime in unscaled time and is launched at the goal tied to
 * the last player who charged it. BlastCooldown then blocks another blast and keeps clearing the
 * charge.
 */
using System.Collections;

using UnityEngine;

using UnityEngine.UI;



public class Energyball : Football

{

	public float BallVelocityAfterBlast = 1000f;

	public float BlastCooldown = 2f;

	public float PreBlastAirHangTime = 0.8f;

	public float EnergyBlastForce = 4000f;

	/// <summary>
	/// Compared with relative speed squared times combined mass, the same measure the cow ball uses
	/// for its sounds.
	/// </summary>
	public float RequiredImpactForceToPowerUp = 10000000f;

	public int PowerUpStepsBeforeBlast = 10;

	protected BallForceExplosion bfe;

	protected bool exploding;

	/// <summary>
	/// Time left before another blast is allowed; StartExplosion does nothing while it is above
	/// zero.
	/// </summary>
	protected float dontExplode;

	protected int currentPowerUpStep;

	protected float alphaStep;

	protected SpriteRenderer middleRenderer;

	/// <summary>
	/// Set only by hits strong enough to charge, so weaker touches never change which goal is
	/// chosen.
	/// </summary>
	protected bool lastHitByP1;

	private void Start()

	{

		base.Start();

		// Integer division: with 10 steps this is 255 / 9 = 28, so the last step lands past 255
		// and is clamped. A value of 1 divides by zero.
		alphaStep = 255 / (PowerUpStepsBeforeBlast - 1);

		bfe = GetComponent<BallForceExplosion>();

		middleRenderer = transform.Find("Middle").GetComponent<SpriteRenderer>();

	}

	private void Update()

	{

		base.Update();

	}

	private void OnEnable()

	{

		base.OnEnable();

		// OnEnable runs before Start the first time, when the renderer has not been found yet.
		if (middleRenderer != null)

		{

			UpdateBallGraphics();

		}

	}

	private void OnDisable()

	{

		base.OnDisable();

		exploding = false;

		// Clears the charge and the cooldown so a ball that is enabled again starts uncharged.
		currentPowerUpStep = 0;

		dontExplode = 0f;

	}

	private void OnDestroy()

	{

		exploding = false;

		currentPowerUpStep = 0;

		dontExplode = 0f;

	}

	private void OnCollisionEnter2D(Collision2D collision)

	{

		GameObject hitObject = collision.gameObject;

		Rigidbody2D otherBody = hitObject.GetComponent<Rigidbody2D>();

		if (otherBody == null)

		{

			return;

		}

		Vector2 ballVelocity = Vector2.zero;

		Vector2 relativeVelocity = Vector2.zero;

		ballVelocity = this._rigidBody2D.velocity;

		Vector2 velocity = otherBody.velocity;

		relativeVelocity = velocity - ballVelocity;

		float relativeSpeedSquared = relativeVelocity.magnitude * relativeVelocity.magnitude;

		float totalMass = otherBody.mass + this._rigidBody2D.mass;

		float impactForce = relativeSpeedSquared * totalMass;

		if (hitObject.CompareTag("Body") || hitObject.CompareTag("InvisibleTyre") || hitObject.CompareTag("Helmet") || hitObject.CompareTag("Tyre") || hitObject.CompareTag("Part"))

		{

			// With the default 10,000,000, an impact of 25,000,000 passes this test and the next
			// one and adds 2 steps.
			if (impactForce > RequiredImpactForceToPowerUp)

			{

				currentPowerUpStep++;

				UpdateBallGraphics();

				GameObject carObject = hitObject;

				// Walks up from the hit part to the first object whose name contains "Car"; some
				// ancestor must have such a name.
				while (!carObject.name.Contains("Car"))

				{

					carObject = carObject.transform.parent.gameObject;

				}

				if (carObject.GetComponent<CarBehavior>().GetPlayer() == 1)

				{

					lastHitByP1 = true;

				}

				else

				{

					lastHitByP1 = false;

				}

			}

			if (impactForce > RequiredImpactForceToPowerUp * 2f)

			{

				currentPowerUpStep++;

			}

			// Above 10,000,000 × 10 × 1.5 = 150,000,000 a single hit fills the charge at once.
			if (impactForce > RequiredImpactForceToPowerUp * PowerUpStepsBeforeBlast * 1.5f)

			{

				currentPowerUpStep = PowerUpStepsBeforeBlast;

			}

		}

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

		// Checked after the sounds, so a charging hit still plays its kick sound.
		if (currentPowerUpStep >= PowerUpStepsBeforeBlast)

		{

			StartExplosion();

		}

	}

	private void StartExplosion()

	{

		if (dontExplode > 0f || exploding)

		{

			return;

		}

		// The charge is cleared at the start, so hits during the flight cannot set off a second
		// blast.
		currentPowerUpStep = 0;

		// Freezing position and rotation holds the ball in the air while the homing coroutine
		// moves its transform directly.
		_rigidBody2D.constraints =  UnityEngine.RigidbodyConstraints2D.FreezeAll;

		_rigidBody2D.angularVelocity = 0f;

		_rigidBody2D.velocity = Vector2.zero;

		if (bfe != null)

		{

			bfe.ForceExplode(EnergyBlastForce);

		}

		HomingExplosion(PreBlastAirHangTime);

	}

	private void ShowBallOnClient()

	{

		base.ShowBallOnClient();

	}

	private void HideBallOnClient()

	{

		base.HideBallOnClient();

	}

	private IEnumerator DelayedExplosion(float time)

	{

		exploding = true;

		// Runs alongside the wait and raises the ball until exploding is cleared.
		StartCoroutine(moveBallUp());

		dontExplode = 0f;

		yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(time));

		exploding = false;

		_rigidBody2D.velocity = Vector2.zero;

		// Each component lies in [-1, 1], so the launch speed ranges from zero up to about 1.41
		// times BallVelocityAfterBlast.
		Vector2 randomDirection = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));

		randomDirection *= BallVelocityAfterBlast;

		_rigidBody2D.constraints =  UnityEngine.RigidbodyConstraints2D.None;

		_rigidBody2D.AddRelativeForce(randomDirection,  UnityEngine.ForceMode2D.Impulse);

		dontExplode = BlastCooldown;

		UpdateBallGraphics();

		StartCoroutine(explosionCooldown());

	}

	private void HomingExplosion(float time)

	{

		exploding = true;

		// Player 1's last charging hit sends the ball at "Goal1", otherwise at "Goal2"; the object
		// must exist in the scene.
		string name = ((!lastHitByP1) ? "Goal2" : "Goal1");

		Vector3 target = GameObject.Find(name).transform.position;

		StartCoroutine(homing(target));

	}

	private IEnumerator moveBallUp()

	{

		while (exploding)

		{

			Vector3 position = gameObject.transform.position;

			position.y++;

			gameObject.transform.position = position;

			// Unscaled waits keep the rise going at the same pace when time scale is changed.
			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.02f));

		}

	}

	private IEnumerator explosionCooldown()

	{

		float lastTime = 0f;

		float updateTime = 0.2f;

		// Counts down dontExplode and clears the charge every 0.2 seconds, so hits during the
		// cooldown never build toward a blast.
		while (dontExplode > 0f)

		{

			dontExplode -= updateTime;

			currentPowerUpStep = 0;

			lastTime = Time.time;

			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.2f));

			// The first pass takes off a fixed 0.2; later passes take off the scaled time that
			// passed, so a slowed time scale makes the cooldown longer.
			updateTime = Time.time - lastTime;

		}

	}

	private IEnumerator homing(Vector3 target)

	{

		float steps = 0f;

		Vector3 ballPosition = transform.position;

		float yDiff = Mathf.Abs(ballPosition.y - target.y);

		// With the default 0.8 seconds this gives 40 steps of 0.02 seconds.
		steps = PreBlastAirHangTime / 0.02f;

		// Each step moves the ball by a 40th of its height gap to the goal.
		float stepY = yDiff / steps;

		float rotationSteps = _rigidBody2D.rotation / 0.02f;

		// Works out to 0.02 for any non-zero rotation, since it divides the rotation by itself
		// over 0.02.
		float rotationStep = _rigidBody2D.rotation / rotationSteps;

		while (steps > 0f)

		{

			steps--;

			var newPosition = gameObject.transform.position;

			// Always added upward, whether the goal is above or below, so the ball ends at the
			// ball's start height plus the gap.
			newPosition.y += stepY;

			transform.position = newPosition;

			_rigidBody2D.rotation -= rotationStep;

			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.02f));

		}

		ballPosition = transform.position;

		exploding = false;

		_rigidBody2D.velocity = Vector2.zero;

		// With rotation at zero, the relative force below points the same way as the world
		// direction to the goal.
		_rigidBody2D.rotation = 0f;

		Vector2 direction = target - ballPosition;

		direction.Normalize();

		direction *= BallVelocityAfterBlast;

		_rigidBody2D.constraints =  UnityEngine.RigidbodyConstraints2D.None;

		_rigidBody2D.AddRelativeForce(direction,  UnityEngine.ForceMode2D.Impulse);

		// The cooldown starts only after launch, not while the ball hangs in the air.
		dontExplode = BlastCooldown;

		UpdateBallGraphics();

		StartCoroutine(explosionCooldown());

	}

	private void UpdateBallGraphics()

	{

		float fadeAmount = alphaStep * currentPowerUpStep;

		Color color = middleRenderer.color;

		// Clamps the fade so alpha never goes below zero, as when step 10 gives 28 × 10 = 280.
		if (255f - fadeAmount < 0f)

		{

			fadeAmount = 255f;

		}

		color.a = (255f - fadeAmount) / 255f;

		middleRenderer.color = color;

	}

	public override void SetSortingOrder(int sortingOrder)

	{

		// Child 0 must hold the trail and children 1 to 5 the sprites, so the ball needs at least
		// six children in that order.
		transform.GetChild(0).GetComponent<TrailRenderer>().sortingOrder = sortingOrder;

		for (int i = 1; i < 6; i++)

		{

			transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;

		}

	}

}
