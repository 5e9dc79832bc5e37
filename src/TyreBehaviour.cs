/*
 * A car's tyre. The car sets the spin it wants through SetVelocity every physics step, and
 * FixedUpdate turns it into the tyre's angular velocity (doubled while the car is boosted, raised
 * by a boost mat's bonus that wears off again). Trigger contacts keep the tyre's ground state, tell
 * the car when the tyre touches or leaves the ground or water, and note a jump mat or boost mat
 * under the tyre. A smoke emitter, made by InitTyreDust, puffs below the tyre while it is grounded
 * and driven. The car links each tyre to a wheel joint; a tyre can ask for a custom suspension
 * angle, mirrored for tyres flipped on the x axis.
 */
using System.Collections.Generic;
using UnityEngine;

public class TyreBehaviour : MonoBehaviour
{
	/// <summary>
	/// Bonus spin factor a boost mat gives; away from the mat it falls back to 1 by 0.02 a step.
	/// </summary>
	protected const float BoostMatVelocityFactor = 1.5f;

	private static Vector3 smokeEmitterRightRotation = new Vector3(330, 90, 270);
	private static Vector3 smokeEmitterLeftRotation = new Vector3(330, -90, 90);

	/// <summary>
	/// When true the car creates the wheel joint for this tyre on its body; otherwise it looks for
	/// a joint already connected to the tyre.
	/// </summary>
	public bool addWheelJointAutomatically = true;
	public WheelJoint2D wheelJoint;

	public bool useCustomSuspensionAngle;
	public float customSuspensionAngle = 90f;

	/// <summary>
	/// The jump mat the tyre is on, or null.
	/// </summary>
	public GameObject collidingWithJumpMat;
	public bool collidingWithBoostMat;
	public float bonusVelocityFactor = 1f;

	protected CarBehavior _carScript;
	protected Transform _transform;
	protected GameObject _myGameobject;
	protected Rigidbody2D _rigidBody2D;
	protected float _radius;
	protected int _waterLayerMask;
	protected bool _onGround;
	protected float _givenVelocity;
	protected List<Collider2D> grounds = new List<Collider2D>();
	protected ParticleSystem _particleSystem;
	protected ParticleSystem.EmissionModule _emission;

	protected virtual void Start()
	{
		_waterLayerMask = LayerMask.NameToLayer("Water");
		_transform = transform;
		CircleCollider2D circle = GetComponent<CircleCollider2D>();
		_radius = circle != null ? circle.radius : 0.5f;
		_carScript = GetComponentInParent<CarBehavior>();
		_myGameobject = gameObject;
		_rigidBody2D = GetComponent<Rigidbody2D>();

		if (useCustomSuspensionAngle && wheelJoint != null)
		{
			JointSuspension2D suspension = wheelJoint.suspension;
			if (_transform.localScale.x < 0)
			{
				customSuspensionAngle = 180 - customSuspensionAngle;
			}
			suspension.angle = customSuspensionAngle;
			wheelJoint.suspension = suspension;
		}
	}

	protected virtual void Update()
	{
		if (_particleSystem == null)
		{
			return;
		}

		if (_onGround && _carScript != null)
		{
			// The smoke comes from a little below the middle of the wheel, blown against the drive.
			_particleSystem.transform.position = new Vector3(_transform.position.x, _transform.position.y - _radius * 0.5f);
			HandleTyreSmokeEmission(-_carScript.Input);
		}
		else
		{
			HandleTyreSmokeEmission(0);
		}
	}

	protected virtual void FixedUpdate()
	{
		if (!collidingWithBoostMat)
		{
			bonusVelocityFactor -= 0.02f;
			if (bonusVelocityFactor < 1.0f) bonusVelocityFactor = 1.0f;
		}

		// Zero leaves the current spin alone; the car sets a new value every step it drives.
		if (_givenVelocity != 0 && _rigidBody2D != null)
		{
			_rigidBody2D.angularVelocity = _givenVelocity;
		}
		_givenVelocity = 0;
	}

	public void SetVelocity(float velocity)
	{
		float factor = bonusVelocityFactor;
		if (_carScript != null && _carScript.boosted)
		{
			factor *= 2;
		}
		_givenVelocity = velocity * factor;
	}

	/// <summary>
	/// Copies the smoke prefab with emission off and scales its rate, speed and size by the tyre
	/// radius over 5.
	/// </summary>
	public void InitTyreDust(GameObject particleSystem)
	{
		_particleSystem = Instantiate(particleSystem).GetComponent<ParticleSystem>();
		_emission = _particleSystem.emission;
		_emission.enabled = false;

		float x = _radius / 5f;
		_particleSystem.emissionRate *= x;
		_particleSystem.startSpeed *= x;
		_particleSystem.startSize *= x;
	}

	private void HandleTyreSmokeEmission(float velocity)
	{
		if (velocity < 0)
		{
			_particleSystem.transform.eulerAngles = smokeEmitterLeftRotation;
			_emission.enabled = true;
		}
		else if (velocity > 0)
		{
			_particleSystem.transform.eulerAngles = smokeEmitterRightRotation;
			_emission.enabled = true;
		}
		else
		{
			_emission.enabled = false;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		GameObject otherGO = other.gameObject;

		if (otherGO.CompareTag("JumpMat"))
		{
			collidingWithJumpMat = otherGO;
		}
		if (otherGO.CompareTag("BoostMat"))
		{
			collidingWithBoostMat = true;
			bonusVelocityFactor = BoostMatVelocityFactor;
		}
		if (otherGO.layer == _waterLayerMask && _carScript != null)
		{
			_carScript.TyreEnteredWater(_myGameobject);
		}
		if (otherGO.CompareTag("Ground"))
		{
			if (!grounds.Contains(other))
			{
				grounds.Add(other);
			}
			_onGround = true;
			if (_carScript != null)
			{
				_carScript.TyreTouchedGround(_myGameobject);
			}
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		GameObject otherGO = other.gameObject;

		if (otherGO.CompareTag("JumpMat") && collidingWithJumpMat == otherGO)
		{
			collidingWithJumpMat = null;
		}
		if (otherGO.CompareTag("BoostMat"))
		{
			collidingWithBoostMat = false;
		}
		if (otherGO.layer == _waterLayerMask && _carScript != null)
		{
			_carScript.TyreExitedWater(_myGameobject);
		}
		if (otherGO.CompareTag("Ground"))
		{
			grounds.Remove(other);
			if (grounds.Count <= 0)
			{
				_onGround = false;
				if (_carScript != null)
				{
					_carScript.TyreLeftGround(_myGameobject);
				}
			}
		}
	}

	private void OnDestroy()
	{
		// The smoke is made without a parent, so it would outlive the tyre.
		if (_particleSystem != null)
		{
			Destroy(_particleSystem.gameObject);
		}
	}
}
