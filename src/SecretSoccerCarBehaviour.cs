/*
 * Drives a two-wheeled physics car in secret soccer from a human or AI controller. Update turns
 * jump input into impulses, gated by a recharging meter and a short cooldown and aimed at the
 * nearest ball. It then refills the meter and builds a shoot charge while a ball is in range.
 * FixedUpdate turns drive input into tyre spin, body torque and a glue force. Init must run before
 * the first Update, because it finds the body, tyres and joints and creates the stack that jump
 * and RechargeJump share. Events report meter levels, regained jumps, shoot charge and
 * destruction.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecretSoccerCarBehaviour : CarBehavior
{
    [Header("spiritual aid wheels")]
    public bool _useForwardHelpSpeed;
    /// <summary>
    /// When true, jumps aim at the nearest ball's predicted position rather than along the body's
    /// up direction.
    /// </summary>
    public bool _airBallTargeting;
    /// <summary>
    /// Read only by the jump aiming code, as the case where no tyre touches the ground but the car
    /// still counts as grounded.
    /// </summary>
    protected bool onGround;
    /// <summary>
    /// Set every frame by CalculateJumpDirection when a ball is within _aimBallDistance. While it
    /// is true, GainShootCharge increases the shoot charge.
    /// </summary>
    public bool IsAiming;
    /// <summary>
    /// Towards the nearest ball, and the way the next jump goes; both set by CalculateJumpDirection.
    /// </summary>
    public Vector2 AimDirection;
    public Vector2 JumpDirection;
    public bool IsGainingShootPower;
    private Transform _transform;
    protected float _chargeTimer;
    /// <summary>
    /// Extra jump meter gained per second, on top of the tyre-based refill in RechargeJump.
    /// </summary>
    public float _jumpChargeBonus;
    /// <summary>
    /// Added to the shoot charge every frame without scaling by frame time, so its effect depends
    /// on frame rate.
    /// </summary>
    public float _shootPowerBonus;


    /// <summary>
    /// Holds one entry per spent jump: the meter level at which that jump counts as regained. The
    /// lowest level sits on top, so RechargeJump pops the entries in order and raises OnGainingJump
    /// once for each.
    /// </summary>
    private Stack<float> notifyFlags;

    public delegate void DoOnGainingCharge(float currentCharge);
    public delegate void DoOnGainingJump();
    public delegate void DoOnCarEvent();

    /// <summary>
    /// Kept within 0..1 by GainShootCharge. Write it through ShootCharge so that listeners are told
    /// of the change.
    /// </summary>
    public float _shootCharge;

    [Header("AI settings")]
    public float flippingAngle = 80f;
    public float flippingTolerance = 10f;
    private float currentFlippingAngle = 80f;
    private float currentFlippingTolerance = 10f;

    #region Secret Soccer Variables
    [Header("Rotation speed")]
    public float _airRotationSpeed = 2f;
    public float _groundRotationSpeed = 1f;
    public int _jumpCharges = 4;
    public event DoOnGainingJump OnGainingJump = delegate () { };
    public event DoOnGainingCharge OnGainingJumpCharge = delegate (float currentCharge) { };
    public float _airForwardForce = 1000f;
    public float _forwardHelpForce = 500f;
    /// <summary>
    /// Distance from the body within which a ball counts as targeted. Beyond it, jumps and
    /// JumpDirection fall back to the car's own orientation.
    /// </summary>
    public float _aimBallDistance = 100f;

    [Header("Frame Skipping")] [SerializeField] private AnimationCurve _sloMoEasing;
    private bool _isSloMoing = false;
    public bool UseChargeTimer = true;
    public float ChargeTimer = 2f;
    /// <summary>
    /// Every write raises OnGainingShootCharge, even when the value is unchanged. GainShootCharge
    /// writes up to three times a frame, so listeners fire that often.
    /// </summary>
    public float ShootCharge
    {
        get
        {
            return _shootCharge;
        }

        private set
        {
            _shootCharge = value;
            if (OnGainingShootCharge != null)
            {
                OnGainingShootCharge(_shootCharge);
            }
        }
    }

    [Header("jump charging")]

    [SerializeField] private float _jumpChargeCost = 50f;
    [SerializeField] private float _jumpRechargeRate = 1f;
    [SerializeField] private float _maxJumpCharge = 100f;
    public float _jumpCharge = 100f;
    /// <summary>
    /// True while the meter can pay for one more jump. RechargeJump refreshes it every frame.
    /// </summary>
    public bool HasJump = true;

    [Header("shoot charging")]
    [SerializeField] private float _shootChargeRate = 0.1f;
    public event DoOnGainingCharge OnGainingShootCharge = delegate (float currentCharge) { };

    [Header("Aimbot variables")]
    public float ChargeBonus = 20000f;
    public float BaseForce = 10000f;
    public float DribbleForce = 20000f;

    [SerializeField] private float _sloMoTime = 0.1f;
    private GameObject debugJumpTarget;
    /// <summary>
    /// Seconds until the debug marker looks up the balls again.
    /// </summary>
    private float checkBalls;
    private GameObject[] DebugBalls;
    /// <summary>
    /// Time.time of the last jump, used to keep at least 0.2 seconds between jumps.
    /// </summary>
    private float _lastJumpTime;
    #endregion Secret Soccer Variables

    public event DoOnCarEvent OnCarDestroyEvent = delegate () { };

    /// <summary>
    /// Finds the scene manager and sorts the direct children by tag into tyres, body, helmet and
    /// parts. Body must be found here before any joints are created. notifyFlags is created last,
    /// so Update and jump must not run before Init.
    /// </summary>
    public override void Init()
    {
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        foreach (Transform child in transform)
        {
            Rigidbody2D rb2d = child.gameObject.GetComponent<Rigidbody2D>();
            if (child.CompareTag("Tyre") || child.CompareTag("InvisibleTyre"))
            {
                _tyres.Add(child.gameObject);
                _tyresBeh.Add(child.GetComponent<TyreBehaviour>());
            }

            if (child.CompareTag("Body"))
                Body = rb2d;

            if (child.CompareTag("Helmet"))
            {
                Helmet = rb2d;
            }

            if (child.CompareTag("Part"))
                _parts.Add(child.gameObject);

            // Mass is summed over every child with a Rigidbody2D, whatever its tag.
            if (rb2d != null)
                totalMass += rb2d.mass;
        }

        // Tyres flagged addWheelJointAutomatically get a new WheelJoint2D on the body, anchored at
        // the tyre's local position. Other tyres take the first existing child joint already
        // connected to their rigidbody. A tyre with no such joint keeps its current wheelJoint.
        if (autoAddJoints)
        {
            foreach (GameObject tyre in _tyres)
            {
                TyreBehaviour tyreBeh = tyre.GetComponent<TyreBehaviour>();
                if (tyreBeh.addWheelJointAutomatically)
                {
                    Transform tyreTransform = tyre.transform;
                    WheelJoint2D wheelJoint = Body.gameObject.AddComponent<WheelJoint2D>();
                    wheelJoint.anchor = new Vector2(tyreTransform.localPosition.x, tyreTransform.localPosition.y);
                    wheelJoint.connectedAnchor = Vector2.zero;
                    wheelJoint.suspension = new JointSuspension2D
                    {
                        dampingRatio = suspensionDamping,
                        frequency = suspensionFrequency,
                        angle = suspensionAngle
                    };
                    wheelJoint.connectedBody = tyre.GetComponent<Rigidbody2D>();
                    tyre.GetComponent<TyreBehaviour>().wheelJoint = wheelJoint;
                }
                else
                {
                    foreach (
                        WheelJoint2D wheelJoint in GetComponentsInChildren<WheelJoint2D>())
                    {
                        if (wheelJoint.connectedBody == tyre.GetComponent<Rigidbody2D>())
                        {
                            tyre.GetComponent<TyreBehaviour>().wheelJoint = wheelJoint;
                            break;
                        }
                    }
                }
            }

            if (Helmet != null)
            {
                HelmetBehavior helmetBehavior = Helmet.GetComponent<HelmetBehavior>();
            }
        }

        notifyFlags = new Stack<float>();
    }

    protected override void Start()
    {
        InitAudioSource();
        // The unscaled tyre speed is kept because the ground speed limit below is based on it, not
        // on the value scaled by the ratio.
        float oldTyreVelocity = tyreAngularVelocity;
        tyreAngularVelocity *= (float)Utils.GlobalConstants.TyreVelocityRatio;
        _airRotationSpeed *= (float)Utils.GlobalConstants.BodyRotationSpeedRatio;
        bodyTorqueFactorGround *= (float)Utils.GlobalConstants.BodyTorqueRatio;
        bodyTorqueFactorAir *= (float)Utils.GlobalConstants.BodyTorqueRatio;

        //calculate max linear velocity
        float biggestTyreRadius = 0;
        foreach (GameObject tyre in _tyres)
        {
            float tyreRadius = tyre.GetComponent<CircleCollider2D>().radius;
            if (tyreRadius > biggestTyreRadius)
                biggestTyreRadius = tyreRadius;
        }

        // Angular speed times radius gives the linear speed of the largest tyre's rim. For
        // example, 10 with a largest radius of 2 gives 20. FixedUpdate uses this as the speed
        // limit for the glue force.
        _maxGroundVelocity = oldTyreVelocity * biggestTyreRadius;

        _substanceSlowdownFactor = _defaultSlowdownFactor;

        InitTyreDust();
        ui = FindObjectOfType<GameUI>();

        // Headlights stay on only in levels with the ice hockey theme.
        if (_sceneScript.mapScript.theme != Utils.LevelTheme.Icehockey)
            HeadLights.SetActive(false);

        _transform = transform;

        // Player 2's sprites move 50 sorting steps back, so where the cars overlap, player 1 is
        // drawn on top.
        if (_player == 2)
        {
            SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sprite in spriteRenderers)
            {
                sprite.sortingOrder -= 50;
            }
        }

        DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Spawned, this);
    }

    /// <summary>
    /// Gives this car to every SecretSoccerBar tagged SecretSoccerUI whose Player matches this
    /// car's, so each bar tracks its own car.
    /// </summary>
    private void InitUI()
    {
        GameObject[] SecretSoccerUIs = GameObject.FindGameObjectsWithTag("SecretSoccerUI");
        for (int i = 0; i < SecretSoccerUIs.Length; ++i)
        {
            SecretSoccerBar bar = SecretSoccerUIs[i].GetComponent<SecretSoccerBar>();
            if (bar.Player == GetPlayer())
            {
                bar.Init(this);
            }
        }
    }

    /// <summary>
    /// The handler is always removed first, so calling with true several times still leaves exactly
    /// one subscription.
    /// </summary>
    private void SubscribeToGoalEvents(bool subscribe)
    {
        FootballGoal.OnGoal -= OnGoal;

        if(subscribe)
        {
            FootballGoal.OnGoal += OnGoal;
        }
    }

    void OnEnable()
    {
        SubscribeToGoalEvents(true);
    }

    void OnDisable()
    {
        SubscribeToGoalEvents(false);
    }

    /// <summary>
    /// Each frame, returns early with no controller or while paused and holds an AI car until its
    /// delay ends. It then updates the air and glue timers and reads drive and jump input. Finally
    /// it updates jump aim, jump meter and shoot charge, in that order.
    /// </summary>
    protected override void Update()
    {
        if (_controller == null)
            return;

        if (Time.timeScale == 0)
            return;

        //stop AI actions when game not started
        if (AIControlled)
        {
            // AI controls follow the global started flag, so AI cars stay idle during the
            // countdown.
            _controller.ControlsOn = SingletonBase<GameManager>.Instance.gameStarted;

            if (_timeUntilAiStarts > 0)
            {
                // The start delay uses unscaled time, so slow motion does not stretch it.
                _timeUntilAiStarts -= Time.unscaledDeltaTime;
                return;
            }
        }

        // While no tyre is grounded, _groundAirRatio rises from 0 to 1 over timeToReachFullAir.
        // With 0.5 s, for example, 0.25 s in the air gives 0.5. Any grounded tyre resets both the
        // timer and the ratio to 0.
        if (_onGroundTyres.Count <= 0 && _fullAirTimer < timeToReachFullAir)
        {
            _fullAirTimer += Time.deltaTime;
            _groundAirRatio = Mathf.Min(_fullAirTimer / timeToReachFullAir, 1);
        }
        else if (_onGroundTyres.Count > 0 && _fullAirTimer > 0)
        {
            _fullAirTimer = 0;
            _groundAirRatio = 0;
        }

        if (_glueForceTimer < fullGlueForceTime)
            _glueForceTimer += Time.deltaTime;

        if (_controller != null)
        //get input from controller (AI or human)
        {
            _input = _controller.GetControl();
        }
        else
        {
            _input = 0;
        }

        HandleEngineSound(_input);

        // The glue timer restarts when the input leaves its sign, for example going from 1 to 0 or
        // -1. The glue force then waits a full fullGlueForceTime after each change of direction.
        if ((_input >= 0 && _previousInput < 0) || (_input <= 0 && _previousInput > 0))
            _glueForceTimer = 0;
        _previousInput = _input;

        // Counts down and turns the tyre effects off once, at the moment the timer crosses zero.
        if (fadeTyreEffects > 0)
        {
            fadeTyreEffects -= Time.deltaTime;
            if (fadeTyreEffects <= 0)
            {
                for (int i = 0; i < tyreEffects.Length; i++)
                {
                    tyreEffects[i].SetActive(false);
                }
            }
        }

        // Held jump input calls jump on every frame. jump enforces the 0.2 second gap and the
        // meter cost, so holding the button fires about five jumps a second while the charge
        // lasts.
        lastJumpInput = _controller.GetJump(ui);
        if (lastJumpInput == 0)
        {
            jumpReleased = true;
        }
        else
        {
            jump();
        }
        // CalculateJumpDirection must run before GainShootCharge, which reads the IsAiming value
        // it sets.
        CalculateJumpDirection();
        RechargeJump();
        GainShootCharge();

        // The debug marker appears only in debug builds, for player 1, with the FPS counter on.
        if (Debug.isDebugBuild && GetPlayer() == 1 && SingletonBase<GameManager>.Instance.FPSCounterOn)
        {
            ShowJumpTarget();
        }
    }

    /// <summary>
    /// Debug aid that puts a sphere on the point a jump would aim at, using the same nearest-ball
    /// and prediction rules as jump. It yields a position instead of a direction. Balls are looked
    /// up again once a second, and destroyed ones are skipped.
    /// </summary>
    void ShowJumpTarget()
    {
        checkBalls -= Time.deltaTime;
        if (checkBalls < 0f || DebugBalls == null)
        {
            DebugBalls = GameObject.FindGameObjectsWithTag("Football");
            checkBalls = 1f;
        }
        if (debugJumpTarget == null)
        {
            debugJumpTarget = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            debugJumpTarget.transform.localScale = new Vector3(20, 20, 20);
        }

        Vector2 jumpDirection = Vector2.zero;
        bool hasForfeited = false;
        Vector3 targetPos = Vector3.zero;
        Transform selectedBall = null;
        float distance = Mathf.Infinity;
        for (int i = 0; i < DebugBalls.Length; ++i)
        {
            if (DebugBalls[i] == null)
                continue;
            float d = Vector3.Distance(Body.position, DebugBalls[i].transform.position);
            if (d < distance)
            {
                distance = d;
                selectedBall = DebugBalls[i].transform;
            }
        }

        if (_airBallTargeting)
        {
            if (_onGroundTyres.Count > 0)
            {
                if (distance <= _aimBallDistance)
                {
                    // The predicted point is the ball's position plus (velocity + gravity * 0.15)
                    // * 0.15. For velocity (10, 0) and gravity (0, -10), that is (1.5, -0.225)
                    // ahead of the ball.
                    Vector2 ballVelocity = (selectedBall.GetComponent<Rigidbody2D>().velocity + Physics2D.gravity * 0.15f) * 0.15f;
                    targetPos = selectedBall.transform.position + new Vector3(ballVelocity.x, ballVelocity.y, 0);
                }
                else
                {
                    targetPos = Body.transform.position;
                }
            }
            else if (_onGroundTyres.Count == 0 && onGround)
            {
                if (distance <= _aimBallDistance)
                {
                    Vector2 ballVelocity = (selectedBall.GetComponent<Rigidbody2D>().velocity + Physics2D.gravity * 0.15f) * 0.15f;
                    targetPos = selectedBall.transform.position + new Vector3(ballVelocity.x, ballVelocity.y, 0);
                }
                else
                {
                    targetPos = Body.transform.position;
                }
            }
            else
            {
                hasForfeited = true;
                if (selectedBall != null)
                {
                    Vector2 ballVelocity = (selectedBall.GetComponent<Rigidbody2D>().velocity + Physics2D.gravity * 0.15f) * 0.15f;
                    targetPos = selectedBall.transform.position + new Vector3(ballVelocity.x, ballVelocity.y, 0);
                }
                else
                {
                    targetPos = Body.transform.position;
                }
            }
        }
        else
        {
            targetPos = Body.transform.position;
        }
        debugJumpTarget.transform.position = targetPos;
    }

    protected override void jump()
    {
        // Jumping is refused within 0.2 s of the last jump or when the meter is below the cost.
        // For example, from a charge of 120 at cost 50, two jumps leave 20 and a third is refused
        // until the meter refills.
        float timeSinceLastJump = Time.time - _lastJumpTime;
        if (timeSinceLastJump < 0.2f || (_jumpCharge - _jumpChargeCost < 0))
            return;

        _jumpCharge -= _jumpChargeCost;
        _lastJumpTime = Time.time;
        // Pushes the level at which this jump counts as regained. With max 100 and cost 50, a
        // first jump pushes 100 and a second pushes 50, so the lower target sits on top.
        notifyFlags.Push(_maxJumpCharge - notifyFlags.Count * _jumpChargeCost);
        _timeSinceLastJump = 0; // start cooldown
        float superJumpForce = 0;
        // A super jump happens on jump material, with a tyre grounded and more than 0.2 s since
        // the last super jump. It adds 75 to the force per unit mass of the impulse.
        if (OnJumpMat && _onGroundTyres.Count > 0 && _timeSinceLastSuperJump > 0.2f)
        {
            _timeSinceLastSuperJump = 0; // start super cooldown
            superJumpForce = 75;

            _jumpTimer = 0;
            CanJump();
            superJumped = true;
        }

        Vector2 jumpDirection = Vector2.zero;
        bool hasForfeited = false;

        // Picks the ball nearest the body. With no balls, selectedBall stays null and distance
        // stays infinite.
        GameObject[] balls = GameObject.FindGameObjectsWithTag("Football");
        Transform selectedBall = null;
        float distance = Mathf.Infinity;
        for (int i = 0; i < balls.Length; ++i)
        {
            float d = Vector3.Distance(Body.position, balls[i].transform.position);
            if (d < distance)
            {
                distance = d;
                selectedBall = balls[i].transform;
            }
        }

        // With a tyre grounded, a ball in range is aimed at its predicted point, otherwise the
        // jump goes along body up. With no tyre down but onGround set, it is the same except the
        // fallback is world up. Fully airborne, the car aims at the nearest ball at any range and
        // cancels its current velocity first. With no balls, the infinite distance always takes
        // the fallback.
        if (_airBallTargeting)
        {
            if (_onGroundTyres.Count > 0)
            {
                if (distance <= _aimBallDistance)
                {
                    Vector2 ballVelocity = (selectedBall.GetComponent<Rigidbody2D>().velocity + Physics2D.gravity * 0.15f) * 0.15f;
                    jumpDirection = (selectedBall.transform.position + new Vector3(ballVelocity.x, ballVelocity.y, 0) - (Body.transform.position)).normalized;
                }
                else
                {
                    jumpDirection = new Vector2(Body.transform.up.x, Body.transform.up.y);
                }
            }
            else if (_onGroundTyres.Count == 0 && onGround)
            {
                if (distance <= _aimBallDistance)
                {
                    Vector2 ballVelocity = (selectedBall.GetComponent<Rigidbody2D>().velocity + Physics2D.gravity * 0.15f) * 0.15f;
                    jumpDirection = (selectedBall.transform.position + new Vector3(ballVelocity.x, ballVelocity.y, 0) - (Body.transform.position)).normalized;
                }
                else
                {
                    jumpDirection = Vector2.up;
                }
            }
            else
            {
                hasForfeited = true;
                if (selectedBall != null)
                {
                    Vector2 ballVelocity = (selectedBall.GetComponent<Rigidbody2D>().velocity + Physics2D.gravity * 0.15f) * 0.15f;
                    jumpDirection = (selectedBall.transform.position + new Vector3(ballVelocity.x, ballVelocity.y, 0) - (Body.transform.position)).normalized;
                }
                else
                {
                    jumpDirection = new Vector2(Body.transform.up.x, Body.transform.up.y);
                }
            }
        }
        else
        {
            jumpDirection = new Vector2(Body.transform.up.x, Body.transform.up.y);
        }

        // Each child rigidbody gets an impulse scaled by its own mass, so every part gains the
        // same velocity change of (JumpForce + superJumpForce) along jumpDirection. Fully airborne
        // jumps first zero each part's velocity, so the new direction replaces the old motion.
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Rigidbody2D rb = gameObject.transform.GetChild(i).GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                if (hasForfeited)
                {
                    rb.velocity = Vector2.zero;
                }
                rb.AddForce(jumpDirection * rb.mass * JumpForce + jumpDirection * rb.mass * superJumpForce,
                    ForceMode2D.Impulse);
            }
        }

        // The jump controller is looked up on the first jump and given its stream colour.
        // playerColor 1 gets the non-red stream and every other value the red one. The animation
        // and sound play only when a controller exists.
        if (jumpController == null)
        {
            jumpController = GetComponentInChildren<JumpController>();
            if (jumpController != null)
            {
                if (playerColor == 1)
                {
                    jumpController.SetRedStream(false);
                }
                else
                {
                    jumpController.SetRedStream(true);
                }
            }
        }

        if (jumpController != null)
        {
            jumpController.ShowJumpAnimation();
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Rocket_Jump", 0.6f, 1f, 0f, false);
        }
    }

    /// <summary>
    /// When the first tyre lands (count becomes 1), the air timer and the ground-air ratio reset
    /// and the body's spin is stopped.
    /// </summary>
    public override void TyreTouchedGround(GameObject tyre)
    {
        base.TyreTouchedGround(tyre);
        // first tyre touching ground
        if (_onGroundTyres.Count == 1)
        {
            _fullAirTimer = 0;
            _groundAirRatio = 0;
            Body.angularVelocity = 0f;
        }
    }

    /// <summary>
    /// Runs every frame. AimDirection points at the nearest ball at any range and keeps its last
    /// value when there are no balls. JumpDirection and IsAiming point at the ball only within
    /// _aimBallDistance, and fall back to body up otherwise.
    /// </summary>
    private void CalculateJumpDirection()
    {
        Transform selectedBall = null;
        float distance = Mathf.Infinity;
        GameObject[] footballs = GameObject.FindGameObjectsWithTag("Football");
        for (int i = 0; i < footballs.Length; i++)
        {
            float d = Vector3.Distance(Body.position, footballs[i].transform.position);
            if (d < distance)
            {
                {
                    distance = d;
                    selectedBall = footballs[i].transform;
                }
            }
        }


        if (selectedBall != null)
        {
            AimDirection = (selectedBall.position - Body.transform.position).normalized;
        }

        if ((distance <= _aimBallDistance) && selectedBall != null)
        {
            JumpDirection = ((selectedBall.position - Body.transform.position).normalized);
            IsAiming = true;
        }
        else
        {
            JumpDirection = Body.transform.up;
            IsAiming = false;
        }
    }

    /// <summary>
    /// The refill rate grows with grounded tyres: (1 + grounded) * _jumpRechargeRate per second,
    /// plus the bonus. At rate 1 with two tyres down and no bonus that is 3 per second, so
    /// regaining one jump of 50 takes about 17 s.
    /// </summary>
    private void RechargeJump()
    {
        _jumpCharge += (1 + _onGroundTyres.Count) * _jumpRechargeRate * Time.deltaTime + _jumpChargeBonus * Time.deltaTime;
        _jumpCharge = Mathf.Clamp(_jumpCharge, 0, _maxJumpCharge);
        if (OnGainingJumpCharge != null)
        {
            OnGainingJumpCharge(_jumpCharge);
        }
        HasJump = _jumpCharge >= _jumpChargeCost;

        // The GameManager flag is true while this car cannot pay for a jump. Any player number
        // other than 1 writes Player2Jumped.
        if (_player == 1)
        {
            SingletonBase<GameManager>.Instance.Player1Jumped = !HasJump;
        }
        else
        {
            SingletonBase<GameManager>.Instance.Player2Jumped = !HasJump;
        }

        // At most one flag is popped per frame. After two jumps from 100, the charge is 0 and the
        // flags are 50 (top) and 100. Reaching 50 pops the first flag and fires OnGainingJump, and
        // reaching 100 pops the second.
        if (notifyFlags.Count > 0 && _jumpCharge >= notifyFlags.Peek())
        {
            notifyFlags.Pop();
            if (OnGainingJump != null)
            {
                OnGainingJump();
            }
        }
    }

    /// <summary>
    /// While aiming, the charge grows by _shootChargeRate per second. The bonus is added every
    /// frame, and the result is clamped to 0..1.
    /// </summary>
    private void GainShootCharge()
    {
        if (IsAiming)
            ShootCharge += (Time.deltaTime * _shootChargeRate);
        ShootCharge += _shootPowerBonus;
        ShootCharge = Mathf.Clamp01(ShootCharge);
    }

    /// <summary>
    /// On each physics step, a live car with a controller and nonzero input spins its tyres and
    /// torques its body. An AI car also waits out its start delay first.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (Time.timeScale == 0)
            return;

        if (alive)
        {
            //AI waits till game starts before starting (e.g. waits till countdown is complete);
            if (AIControlled && _timeUntilAiStarts > 0)
                return;

            if (_controller == null)
                return;

            _input = _controller.GetControl();
            if (_input != 0)
            {
                
                float tyreAngularVel = _input > 0
                    ? tyreAngularVelocity
                    : -tyreAngularVelocity;
                tyreAngularVel = _input * tyreAngularVelocity;

                // The final tyre speed is input times tyreAngularVelocity times the substance
                // slowdown factor, and it goes to every tyre.
                tyreAngularVel *= _substanceSlowdownFactor;

                //set tyre angular velocity
                foreach (TyreBehaviour tyreBeh in _tyresBeh)
                {
                    tyreBeh.SetVelocity(tyreAngularVel);
                }

                float rotationSpeed = _onGroundTyres.Count > 0 ? _groundRotationSpeed : _airRotationSpeed;
                // The cap runs from half to full rotation speed as _groundAirRatio goes from 0 to
                // 1. For example, speed 2 at ratio 0.5 gives 1.5.
                float rotationSpeedCurr = rotationSpeed * .5f + (_groundAirRatio) * (rotationSpeed * .5f);
                //body torque equations
                float torqueFactor = bodyTorqueFactorGround * (1f - _groundAirRatio) + bodyTorqueFactorAir * _groundAirRatio;
                torqueFactor *= _substanceSlowdownFactor;
                Vector3 newUp = Body.transform.up;   //the local y axis of the body
                float angle = Mathf.Abs(Vector2.SignedAngle(Vector2.up, newUp));
                // With only one tyre down, a large torque against the input and a push along the
                // body's local down, scaled by |input|, work to bring the other tyre back down.
                // The air timer also stays at 0.
                if (_onGroundTyres.Count == 1)
                {
                    float singleWheelForce = 10000000f * -_input;
                    _fullAirTimer = 0;
                    Body.AddTorque(singleWheelForce);
                    
                    Body.AddForce(Mathf.Abs(_input) * 1000000 * -Body.transform.up);
                }
                else if ((tyreAngularVel < 0 && Body.angularVelocity < rotationSpeedCurr))
                {
                    Body.AddTorque(Body.mass * torqueFactor);
                }
                else if ((tyreAngularVel > 0 && Body.angularVelocity > -rotationSpeedCurr))
                {
                    Body.AddTorque(Body.mass * -torqueFactor);
                }


                //forward help speed
                float glueForceAngle = Mathf.Deg2Rad * Body.rotation;
                Vector2 dirVector = new Vector2((float)Mathf.Cos(glueForceAngle),
                    (float)Mathf.Sin(glueForceAngle));
                float forwardSpeed = Vector2.Dot(Body.velocity, dirVector);

                if (_useForwardHelpSpeed)
                {
                    Body.AddForce(new Vector2(Body.transform.right.x, Body.transform.right.y) * _forwardHelpForce *
                                 _input);
                    Debug.Log("added forceeeeeeeeeeeeeeeeee");
                }


                // The glue force applies only once the timer has filled since the last change of
                // direction, while the car is partly airborne (ratio above 0 and below 0.5) and
                // slower than _maxGroundVelocity. It pushes along the body's local down, the
                // rotation minus 90°, which is (0, -1) for a level body.
                if (_glueForceTimer >= fullGlueForceTime && _groundAirRatio > 0 && _groundAirRatio < .5f && forwardSpeed < _maxGroundVelocity)
                {
                    float localYAxisRotation = -Mathf.PI * .5f + glueForceAngle;
                    Vector2 grabGlueForceVector = new Vector2(Mathf.Cos(localYAxisRotation),
                        Mathf.Sin(localYAxisRotation));
                    Body.AddForce(grabGlueForceVector * Body.mass * glueForce);
                }
            }
        }
    }

    public void ReceiveKnockback(Vector3 direction)
    {

    }

    private void OnDestroy()
    {
        if (OnCarDestroyEvent != null)
        {
            OnCarDestroyEvent();
        }
    }

    /// <summary>
    /// Sets the player identity and creates either an AISuperSoccerController, given the scene's
    /// cars and level type, or a HumanController. AI controls start off until Update sees the game
    /// started, and an AI car's tyre speed and body torques are scaled by its difficulty. Always
    /// returns an empty list.
    /// </summary>
    public override List<string> InitCar(int player, int helmetID, bool ai, Multiplayer multiplayer)
    {
        Multiplayer = multiplayer;
        SetPlayer(player, helmetID, player);
        AIControlled = ai;
        float difficulty = 1f;
        if (ai)
        {
            _controller = new AISuperSoccerController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
            _controller.ControlsOn = false;
        }
        else
        {
            _controller = new HumanController(_player);
        }

        if (ai)
        {
            if ((SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission))
            {
                if (_sceneScript.mapScript.theme == Utils.LevelTheme.Volleyball)
                {
                    difficulty = 0.25f + SingletonBase<GameManager>.Instance.PlayerData.AIDifficultyChallenges / 30.0f;
                }
                else
                {
                    difficulty = 0.5f + SingletonBase<GameManager>.Instance.PlayerData.AIDifficultyChallenges / 30.0f;
                }
            }
            else if ((SingletonBase<GameManager>.Instance.PlayerData.AIDifficulty < (float)_sceneScript.mapScript.aiMinDifficulty))
            {
                difficulty = 0.5f + _sceneScript.mapScript.aiMinDifficulty / 30.0f;
            }
            else if (_sceneScript.mapScript.id == 1)
            {
                difficulty = 1f;
            }
            else
            {
                difficulty = 0.5f + SingletonBase<GameManager>.Instance.PlayerData.AIDifficulty / 30.0f;
            }
            tyreAngularVelocity *= difficulty;
            bodyTorqueFactorAir *= difficulty;
            bodyTorqueFactorGround *= difficulty;
        }


        return new List<string>();
    }

    /// <summary>
    /// The upgrade getters ignore upgradeLevel and return the maximum values, so this car always
    /// plays fully upgraded.
    /// </summary>
    public override float GetCurrentDensityValue(int upgradeLevel)
    {
        return densityMax;
    }

    public override float GetCurrentAirTorqueValue(int upgradeLevel)
    {
        return bodyTorqueFactorAirMax;
    }

    public override float GetCurrentJumpForceValue(int upgradeLevel)
    {
        return JumpForceMax;
    }

    public override float GetCurrentJumpFrequencyValue(int upgradeLevel)
    {
        return JumpFrequencyMax;
    }

    protected override float GetCurrentTyreFrictionValue(int upgradeLevel)
    {
        return tyreFrictionMax;
    }

    protected override float GetCurrentRotationSpeedValue(int upgradeLevel)
    {
        return rotationSpeedMax;
    }

    public bool IsCarGrounded()
    {
        return _onGroundTyres.Count > 0;
    }

    /// <summary>
    /// Only the scoring car's shoot charge resets to 0. The conceding car keeps its charge.
    /// </summary>
    private void OnGoal(int scoringPlayer)
    {
        if (scoringPlayer == GetPlayer())
        {
            ShootCharge = 0;
        }
    }
}
