/*
 * Bridges each tyre rigidbody to its car. The car feeds a spin speed through SetVelocity, and
 * FixedUpdate applies it as angular velocity and then clears it. Trigger contacts with ground or
 * goal colliders keep a grounded flag that is reported back to the car. Update uses that flag and
 * the tyre's direction of motion to place, aim and switch the separately spawned smoke emitter
 * that InitTyreDust creates. Tyres are never detached in Football mode, airborne tyres of a
 * grounded car are pushed down every physics step, and a jump event from the car restarts a flash
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Equal to CarBehaviour. Used to send data to it. (Makes tyres rotate, and communicates to the car)
/// </summary>
public class SecretSoccerTyreBehaviour : TyreBehaviour
{
    /// <summary>
    /// Fixed Euler angles for the smoke emitter; the sign of the tyre's motion picks which one
    /// HandleTyreSmokeEmission applies.
    /// </summary>
    private static Vector3 smokeEmitterRightRotation = new Vector3(330, 90, 270);
    private static Vector3 smokeEmitterLeftRotation = new Vector3(330, -90, 90);

    private SecretSoccerCarBehaviour _sscb;

    // Jump Flash
    [SerializeField] private AnimationCurve _flashEasing;
    [SerializeField] private SpriteRenderer _tyreFlash;
    private float _flashAnimationLength = 0.5f;

    private IEnumerator _flashRoutine;

    protected override void Start()
    {
        _waterLayerMask = LayerMask.NameToLayer("Water");
        _transform = transform;
        _radius = _transform.GetComponent<CircleCollider2D>().radius;
        _carScript = transform.parent.GetComponent<CarBehavior>();
        _sscb = GetComponentInParent<SecretSoccerCarBehaviour>();
        _myGameobject = gameObject;
        _rigidBody2D = GetComponent<Rigidbody2D>();

        // A mirrored tyre (negative x scale) reflects the suspension angle about the vertical,
        // e.g. 60 becomes 120, so both sides of the car spring the same way.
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

        // Subscribes to the car's jump event; the handler stops any running flash before starting
        // a new one.
        GetComponentInParent<SecretSoccerCarBehaviour>().OnGainingJump += OnGainingJump;
    }

    protected override void Update()
    {
        // rotates the smoke
        if (_particleSystem != null)
        {
            // smoke should come from a little below the middle of the wheel
            if (_onGround)
            {
                _particleSystem.transform.position = new Vector3(_transform.position.x, _transform.position.y - _radius * 0.5f);

                // Offline, the smoke direction follows the negated car input; on a server it
                // follows the velocity last handed to SetVelocity.
                if (!NetworkServer.active)
                {
                    HandleTyreSmokeEmission(-_carScript.Input);
                }
                else // Networked game
                {
                    HandleTyreSmokeEmission(_givenVelocity);
                }
            }
            else
            {
                HandleTyreSmokeEmission(0);
            }
        }
    }

    protected override void FixedUpdate()
    {
        if (!collidingWithBoostMat)
        {
            // Away from a boost mat the bonus factor decays by 0.02 per physics step and is
            // floored at 1, so 1.5 returns to 1.0 after 25 steps.
            bonusVelocityFactor -= 0.02f;
            if (bonusVelocityFactor < 1.0f) bonusVelocityFactor = 1.0f;
        }

        HandleVelocity(_givenVelocity);

        // Cleared every step, so the tyre is driven only while SetVelocity keeps being called;
        // with zero, HandleVelocity leaves the current spin alone instead of stopping it.
        _givenVelocity = 0;

        // Football Only - STS-42
        if (!_onGround && _sscb.IsCarGrounded())
        {
            // Give the tyres some "weight" that pulls down so that the car doesn't stand on 2 wheels
            _rigidBody2D.AddForce(250000f * -Vector2.up);
        }
    }

    // hack to destroy the attached smoke properly
    private void OnDestroy()
    {
        // The smoke is instantiated without a parent in InitTyreDust, so it would outlive the tyre
        // unless destroyed here.
        if (_particleSystem != null)
        {
            Destroy(_particleSystem.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Ground") || other.gameObject.CompareTag("FootballGoal"))
        {
            // Colliders whose name contains "launcher" never count as ground, even when tagged.
            if (!other.gameObject.name.Contains("launcher"))
            {
                // grounds holds each overlapping ground collider once, so the tyre stays grounded
                // until the last of them is exited.
                if (!grounds.Contains(other))
                {
                    grounds.Add(other);
                }

                _carScript.TyreTouchedGround(_myGameobject);
                _onGround = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Ground") || other.gameObject.CompareTag("FootballGoal"))
        {
            if (!other.gameObject.name.Contains("launcher"))
            {
                grounds.Remove(other);

                if (grounds.Count <= 0)
                {
                    _carScript.TyreLeftGround(_myGameobject);
                    _onGround = false;
                }
            }
        }
    }

    public void InitTyreDust(GameObject particleSystem)
    {
        // The copy is created at the scene root with emission off; Update turns emission on only
        // while the tyre is grounded and moving.
        _particleSystem = Instantiate(particleSystem).GetComponent<ParticleSystem>();
        _emission = _particleSystem.emission;
        _emission.enabled = false;

        // scale those values up by radius
        float x = _radius / 5f;

        // Emission rate, start speed and start size scale with radius / 5, using the _radius that
        // Start read from the collider; a radius of 2.5 halves all three.
        _particleSystem.emissionRate *= x;
        _particleSystem.startSpeed *= x;
        _particleSystem.startSize *= x;
    }

    /// <summary>
    /// The spin is the requested velocity times the decaying bonus factor, doubled while the car is
    /// boosted: 100 at factor 1.2 gives 120, or 240 when boosted.
    /// </summary>
    public void SetVelocity(float velocity)
    {
        if (_carScript.boosted)
        {
            _givenVelocity = velocity * bonusVelocityFactor * 2;
        }
        else
        {
            _givenVelocity = velocity * bonusVelocityFactor;
        }
    }

    private void HandleVelocity(float velocity)
    {
        if (_givenVelocity == 0) return;

        _rigidBody2D.angularVelocity = velocity;
    }

    // This method gets called, when colliding with a spikemat (except the last one of weaponbox on the map)
    public void BreakJoint()
    {
        // Invisible tyres and any tyre in a Football match are never detached.
        if (gameObject.CompareTag("InvisibleTyre"))
            return;

        // Tyre locked cannot get broken if t's a Football match
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Football)
            return;

        // A detached tyre leaves the car's tyre set, switches to continuous collision detection
        // and gets a delayed call after 2 seconds.
        _carScript.RemoveTyre(this);
        // setting tag to "DetachedPart" makes it look white instead of black
        gameObject.tag = "DetachedPart";

        GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        Invoke("ToggleCollisionDetectionMode", 2f);

        return;
    }

    /// <summary>
    /// Changes rotation and turns smoke on/off depending on the input
    /// </summary>
    /// <param name="velocity">Moving right is positive</param>
    private void HandleTyreSmokeEmission(float velocity)
    {
        // Left Move
        if (velocity < 0)
        {
            _particleSystem.transform.eulerAngles = smokeEmitterLeftRotation;
            _emission.enabled = true;
        }
        // Right Move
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

    private void ToggleCollisionDetectionMode()
    {
        GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Discrete;
    }

    #region Jump Related
    private void OnGainingJump()
    {
        // Only one flash coroutine runs at a time; a new jump restarts it from the beginning.
        if (_flashRoutine != null)
        {
            StopCoroutine(_flashRoutine);
        }

        _flashRoutine = TyreFlashRoutine();
        StartCoroutine(_flashRoutine);
    }

    private IEnumerator TyreFlashRoutine()
    {
        yield return null;
    }
    #endregion
}
