/*
 * Drives a two-dimensional physics vehicle built from child rigidbodies. Init sorts the children
 * by tag and attaches or finds a wheel joint for each tyre. InitCar then picks a human, network or
 * AI controller, applies the upgrade curves and difficulty scaling, and mirrors the car for player
 * 2. Update handles the air timer, the jump cooldown, the jump effects and the engine sound, while
 * FixedUpdate turns controller input into tyre spin, body torque and a glue force. Tyres report
 * ground and water contact back through the Tyre* methods, which feed the shared ground set and
 * the slowdown factor. Init must run before InitCar and Start, because both read _sceneScript and
 * the tyre lists that Init fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;

/// <summary>
/// Subclasses can override Init, Start, Update, FixedUpdate, jump, InitCar and most upgrade curves,
/// so base behaviour runs only when an override calls it.
/// </summary>
public class CarBehavior : MonoBehaviour
{

    public GameObject HeadLights;


    public Utils.LevelTheme theme;

    public bool isWaterVehicle;
    public bool leavesSmoke;
    public GameObject smokeParticleSystem = null;
    public float smokeIntensity = 0f;
    public int missionDifficulty;

    public int id = -1;
    public string nameKey = string.Empty;
    public string localizationKey = string.Empty;

    public Utils.UnlockedBy unlockedBy;

    public GameObject starEffect;
    public GameObject superStarEffect;
    public GameObject starTrail;
    public GameObject superStarTrail;

    public GameObject[] tyreEffects;
    /// <summary>
    /// Seconds left before the tyre effects are hidden again; FlashTyreEffectsWhite sets it to 1
    /// and Update counts it down.
    /// </summary>
    protected float fadeTyreEffects;
    /// <summary>
    /// True while a jump cooldown runs and the effects are shown; it makes the end-of-cooldown
    /// flash fire only once per cooldown.
    /// </summary>
    protected bool grayTyreEffectsOn;
    public int defaultHelmet = 1;

    public Rigidbody2D Body { get; protected set; }
    public Rigidbody2D Helmet { get; protected set; }
    /// <summary>
    /// Sum of the masses of all direct children that have a Rigidbody2D, added up in Init, so a
    /// second Init call would count them twice.
    /// </summary>
    public float totalMass = 0f;
    /// <summary>
    /// Each Min/Max pair is the start and the limit of an upgrade curve in the Get* methods below.
    /// </summary>
    public float tyreAngularVelocityMin = 20;

    public float tyreAngularVelocityMax = 40;
    public float tyreAngularVelocity = 30;
    public float densityMin = 1;
    public float densityMax = 3;
    public float rotationSpeedMin = 1;
    public float rotationSpeedMax = 3;
    public float rotationSpeed = 2;
    public float bodyTorqueFactorGround = 100;
    public float bodyTorqueFactorAirMin = 3000;
    public float bodyTorqueFactorAirMax = 8000;
    public float tyreFrictionMin = 0.3f;
    public float tyreFrictionMax = 1.7f;
    /// <summary>
    /// Fraction of the remaining gap to the maximum that each upgrade level closes.
    /// </summary>
    public float speedGrowthFactor = 0.02f;
    public float densityGrowthFactor = 0.02f;
    public float handlingGrowthFactor = 0.02f;

    protected BaseScene _sceneScript;
    protected ICarController _controller;
    protected int _player;
    /// <summary>
    /// Stays 0 while any tyre touches ground and rises linearly to 1 over timeToReachFullAir
    /// seconds in the air; it blends the rotation limit and torque between ground and air values.
    /// </summary>
    protected float _groundAirRatio = 0f;
    protected float _fullAirTimer = 0f;

    public float bodyTorqueFactorAir = 7000;
    public float timeToReachFullAir = 0.3f;
    /// <summary>
    /// Prefab tyre angular velocity times the largest tyre radius, set in Start before global
    /// scaling; the glue force is applied only while forward speed is below it.
    /// </summary>
    protected float _maxGroundVelocity = 0f;
    /// <summary>
    /// Reset to 0 whenever the input changes sign; the glue force waits until it reaches
    /// fullGlueForceTime.
    /// </summary>
    protected float _glueForceTimer = 0f;
    public string engineSoundName = "engine2";

    protected float _previousInput = 0;
    protected float _input = 0;
    public bool AIControlled { get; protected set; }

    protected bool _inputActive = false;


    /// <summary>
    /// A set, so repeated touch reports from one tyre count once; its size is the grounded tyre
    /// count.
    /// </summary>
    protected HashSet<GameObject> _onGroundTyres = new HashSet<GameObject>();
    public int TyresOnGround { get { return _onGroundTyres.Count; } }

    /// <summary>
    /// True as soon as any tyre reports a non-null collidingWithJumpMat.
    /// </summary>
    public bool OnJumpMat
    {
        get
        {
            for (int i = 0; i < _tyresBeh.Count; i++)
            {
                if (_tyresBeh[i].collidingWithJumpMat != null) return true;
            }
            return false;
        }
    }

    public float GroundAirRatio
    {
        get { return _groundAirRatio; }
    }

    /// <summary>
    /// Tyres currently in water; the slowdown factor returns to default only when this set becomes
    /// empty.
    /// </summary>
    protected HashSet<GameObject> _inWaterTyres = new HashSet<GameObject>();

    public int size = 1;
    public int maxDensityLevel = 100;
    public int maxVelocityLevel = 90;
    public int maxHandlingLevel = 80;
    public int zOrder = 5;
    public bool availableInSlotmachine = true;
    public float glueForce = 5;
    /// <summary>
    /// Set by a jump and cleared only after landing with the cooldown done and the button released,
    /// or by CanJump.
    /// </summary>
    protected bool haveJumped = false;
    public float JumpForce = 250;
    public float JumpForceMin = 250f;
    public float JumpForceMax = 280f;
    public float JumpFrequencyMax = 3f;
    public float JumpFrequencyGrowthFactor = 0.02f;
    /// <summary>
    /// Jump cooldown in seconds: 1 after a normal jump, 0 after a super jump.
    /// </summary>
    public float _jumpTimer = 0;
    public bool alive = true;
    /// <summary>
    /// AI waits this long in unscaled seconds before Update or FixedUpdate act on its controller.
    /// </summary>
    protected float _timeUntilAiStarts = 0.6f;
    public float _timeSinceLastJump = 0f;
    /// <summary>
    /// superJumped clears once this passes 0.2 s, and another super jump also needs more than 0.2
    /// s.
    /// </summary>
    public float _timeSinceLastSuperJump = 0f;

    protected GameUI ui;
    [SerializeField]
    protected float fullGlueForceTime = 0.3f;

    public List<GameObject> _tyres = new List<GameObject>();
    protected List<TyreBehaviour> _tyresBeh = new List<TyreBehaviour>();

    protected List<GameObject> _parts = new List<GameObject>();
    protected List<GameObject> _turrets = new List<GameObject>();
    /// <summary>
    /// Filled from the jump frequency curve in InitCar.
    /// </summary>
    protected float _timeBetweenJumps = 2f;
    protected JumpController jumpController;
    /// <summary>
    /// Value 1 selects the blue helmet suffix and the non-red jump stream.
    /// </summary>
    protected int playerColor = 0;

    public Multiplayer Multiplayer
    {
        get; set;
    }

    /// <summary>
    /// Offline or on the server this returns the locally read input. On a pure client it returns
    /// the host player's input for player 1, the negated Multiplayer input for player 2, and 0 when
    /// neither source exists.
    /// </summary>
    public float Input
    {
        get
        {
            var local = _input;

            if (NetworkClient.active && !NetworkServer.active)
            {
                if (GetPlayer() == 1 && MyNetworkManager.HostPlayer != null)
                {
                    local = MyNetworkManager.HostPlayer.input;
                }
                else if (GetPlayer() == 2 && Multiplayer != null)
                {
                    local = -Multiplayer.input;
                }
                else
                {
                    local = 0;
                }
            }

            return local;
        }
    }

    /// <summary>
    /// Seconds left in the current boost; Boost refills it to 1.
    /// </summary>
    protected float boostTime = 1f;
    public bool boosted = false;

    public bool autoAddJoints = true;
    public float suspensionDamping = 0.95f;
    public float suspensionFrequency = 10f;
    public float suspensionAngle = 90f;

    /// <summary>
    /// A new jump needs the jump input to have read 0 on a frame since the previous jump.
    /// </summary>
    protected bool jumpReleased = true;

    protected float lastInput = 0f;
    protected float lastJumpInput = 0f;
    public bool superJumped;
    public float DistanceToStartStall = 5f;
    public float VelocityToStartStall = 20f;
    public float VelocityDistanceRatioToStall = 10f;
    public float VolleyballOffset = 10f;
    public SportsCustomOutfit CurrentOutfit;
    /// <summary>
    /// Multiplies tyre velocity and torque in FixedUpdate; it switches between the default 1 and
    /// the water 0.95.
    /// </summary>
    protected float _substanceSlowdownFactor = 1f;
    protected float _defaultSlowdownFactor = 1f;
    protected float _waterSlowdownFactor = 0.95f;

    /// <summary>
    /// Scans direct children only. It collects Tyre and InvisibleTyre children with their
    /// TyreBehaviour, the Body and Helmet rigidbodies, and Part objects, then links every tyre to a
    /// WheelJoint2D. Any tyre that adds its joint automatically needs a Body-tagged child.
    /// </summary>
    public virtual void Init()
    {
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

        foreach (Transform tr in transform)
        {
            Rigidbody2D otherBody = tr.gameObject.GetComponent<Rigidbody2D>();

            if (tr.CompareTag("Tyre") || tr.CompareTag("InvisibleTyre"))
            {
                _tyres.Add(tr.gameObject);
                _tyresBeh.Add(tr.GetComponent<TyreBehaviour>());
            }
            if (tr.CompareTag("Body"))
            {

                Body = otherBody;
            }
            if (tr.CompareTag("Helmet"))
            {
                Helmet = otherBody;
            }
            if (tr.CompareTag("Part"))
            {
                _parts.Add(tr.gameObject);
            }
            // Mass counts for every child rigidbody, whatever its tag.
            if (otherBody != null)
                totalMass += otherBody.mass;
        }

        if (autoAddJoints)
        {
            foreach (GameObject tyre in _tyres)
            {
                TyreBehaviour tyreBehaviour = tyre.GetComponent<TyreBehaviour>();

                if (tyreBehaviour.addWheelJointAutomatically)
                {
                    Transform t = tyre.transform;
                    // The joint lives on the Body and is anchored at the tyre's local position,
                    // with the connected anchor at the tyre centre.
                    var joint = Body.gameObject.AddComponent<WheelJoint2D>();
                    joint.anchor = new Vector2(t.localPosition.x, t.localPosition.y);
                    joint.connectedAnchor = new Vector2(0f, 0f);
                    // JointSuspension2D is a struct, so it is filled in fully and then assigned to
                    // the joint as a whole.
                    JointSuspension2D testSus = new JointSuspension2D();
                    testSus.dampingRatio = suspensionDamping;
                    testSus.frequency = suspensionFrequency;
                    testSus.angle = suspensionAngle;
                    joint.suspension = testSus;
                    joint.connectedBody = tyre.GetComponent<Rigidbody2D>();
                    tyre.GetComponent<TyreBehaviour>().wheelJoint = joint;
                }
                else
                {
                    // The first wheel joint among all descendants whose connectedBody is this tyre
                    // wins; if none matches, wheelJoint stays unset and RemoveTyre ignores that
                    // tyre.
                    foreach (var my in GetComponentsInChildren<WheelJoint2D>())
                    {
                        if (my.connectedBody == tyre.GetComponent<Rigidbody2D>())
                        {
                            tyre.GetComponent<TyreBehaviour>().wheelJoint = my;
                            break;
                        }
                    }
                }
            }

            if (Helmet != null)
            {
                var helmet = Helmet.GetComponent<HelmetBehavior>();
            }
        }
    }

    protected virtual void Start()
    {
        InitAudioSource();

        // The unscaled value is kept so that _maxGroundVelocity uses the prefab speed rather than
        // the globally scaled one.
        float oldTyreAngularVelocity = tyreAngularVelocity;
        tyreAngularVelocity *= (float)Utils.GlobalConstants.TyreVelocityRatio;
        rotationSpeed *= (float)Utils.GlobalConstants.BodyRotationSpeedRatio;
        bodyTorqueFactorGround *= (float)Utils.GlobalConstants.BodyTorqueRatio;
        bodyTorqueFactorAir *= (float)Utils.GlobalConstants.BodyTorqueRatio;

        // Example: tyre radii 0.5 and 0.6 with tyreAngularVelocity 30 give _maxGroundVelocity = 30
        // * 0.6 = 18.
        float maxRadius = 0f;
        foreach (GameObject tyre in _tyres)
        {
            float radius = tyre.GetComponent<CircleCollider2D>().radius;
            if (radius > maxRadius) maxRadius = radius;
        }
        _maxGroundVelocity = oldTyreAngularVelocity * maxRadius;

        _substanceSlowdownFactor = _defaultSlowdownFactor;

        InitTyreDust();

        ui = FindObjectOfType<GameUI>();

        // Headlights stay active only on Icehockey maps.
        if (_sceneScript.mapScript.theme != Utils.LevelTheme.Icehockey )
            HeadLights.SetActive(false);
        DDSportsEventManager.AddSportsEvent((DDSportsEvents.Car_Spawned), this);
    }

    /// <summary>
    /// Shows every tyre effect, starts a one-second hide countdown and clears the gray flag so the
    /// next cooldown can show them again.
    /// </summary>
    protected virtual void FlashTyreEffectsWhite()
    {
        for (int i = 0; i < tyreEffects.Length; i++)
        {
            tyreEffects[i].SetActive(true);
        }
        fadeTyreEffects = 1f;
        grayTyreEffectsOn = false;
    }

    /// <summary>
    /// Per-frame logic. Timers advance first, pure clients only update the engine sound, and the
    /// rest waits for a controller, an unpaused game and the AI start delay. After that it updates
    /// the air ratio, the glue timer, input, sound, the jump effects and finally the jump state
    /// machine.
    /// </summary>
    protected virtual void Update()
    {
        // These timers advance before every early return, so super-jump timing also runs on
        // clients.
        _timeSinceLastJump += Time.deltaTime;
        _timeSinceLastSuperJump += Time.deltaTime;

        if (_timeSinceLastSuperJump > 0.2f)
        {
            superJumped = false;
        }
        // A client that is not also the server runs no driving or jump logic here; it only drives
        // the engine sound from the networked Input.
        if (!NetworkServer.active && NetworkClient.active)

        {
            HandleEngineSound(Input);
            return;
        }

        if (_controller == null)
            return;

        if (Time.timeScale == 0.0f)
            return;

        if (AIControlled && _timeUntilAiStarts > 0.0f)
        {
            // Unscaled time keeps the start delay independent of slow motion.
            _timeUntilAiStarts -= Time.unscaledDeltaTime;
            return;
        }

        // Example: with timeToReachFullAir 0.3, after 0.15 s with no tyre on the ground the ratio
        // is 0.5. Any grounded tyre snaps both the timer and the ratio back to 0.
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
        {
            _glueForceTimer += Time.deltaTime;
        }

        if (_controller != null)
        {
            _input = _controller.GetControl();
        }
        else
        {
            _input = 0f;
        }
        HandleEngineSound(_input);

        // A change of sign, including a drop to 0 (1 then 0, or -1 then 1), restarts the glue
        // timer.
        if ((_input >= 0 && _previousInput < 0) ||
            (_input <= 0 && _previousInput > 0))
        {
            _glueForceTimer = 0;
        }
        _previousInput = _input;

        // The cooldown just ended while the effects were shown, so they flash, the reload sound
        // plays, and they hide after one second.
        if (_jumpTimer <= 0f && grayTyreEffectsOn)
        {
            FlashTyreEffectsWhite();
            AudioManager.Instance.FXPlayOneShot("Rocket_Jump_Load", 0.4f);
        }
        else if (_jumpTimer > 0f && grayTyreEffectsOn == false)
        {
            for (int i = 0; i < tyreEffects.Length; i++)
            {
                tyreEffects[i].SetActive(true);
            }
            grayTyreEffectsOn = true;
        }

        if (_jumpTimer > 0)
        {
            _jumpTimer -= Time.deltaTime;
        }

        if (fadeTyreEffects > 0f)
        {
            fadeTyreEffects -= Time.deltaTime;
            if (fadeTyreEffects <= 0f)
            {
                for (int i = 0; i < tyreEffects.Length; i++)
                {
                    tyreEffects[i].SetActive(false);
                }
            }
        }

        // A jump needs a non-zero jump input, a finished cooldown, the previous jump re-armed, and
        // a release since the last press.
        if (_controller.GetJump(ui) != 0 && _jumpTimer <= 0f && !haveJumped && jumpReleased)
        {
            haveJumped = true;
            _jumpTimer = 1f;
            if (!AIControlled)
            {
                if (_player == 1)
                {
                    // Only human jumps are reported to GameManager.
                    GameManager.Instance.Player1Jumped = true;
                }
                else
                {
                    GameManager.Instance.Player2Jumped = true;
                }
            }
            jump();
            // Storing the press here keeps jumpReleased false this frame, so holding the button
            // cannot trigger a second jump.
            lastJumpInput = _controller.GetJump(ui);
            jumpReleased = false;
        }
        else if (haveJumped && _onGroundTyres.Count > 0 && _jumpTimer <= 0f && jumpReleased)
        {
            haveJumped = false;
            if (_player == 1)
            {
                GameManager.Instance.Player1Jumped = false;
            }
            else
            {
                GameManager.Instance.Player2Jumped = false;
            }
        }

        // The value tested is the reading from the previous frame, or from this frame's jump
        // press, so the release is seen one frame late.
        if (lastJumpInput == 0)
        {
            jumpReleased = true;
        }
        lastJumpInput = _controller.GetJump(ui);
    }

    /// <summary>
    /// Re-arms jumping without touching the cooldown or the release requirement; jump calls it
    /// after a super jump.
    /// </summary>
    public void CanJump()
    {
        haveJumped = false;
        if (_player == 1)
        {
            GameManager.Instance.Player1Jumped = false;
        }
        else
        {
            GameManager.Instance.Player2Jumped = false;
        }
    }

    /// <summary>
    /// Applies an upward impulse to every direct child rigidbody, adding a super-jump bonus when
    /// the car stands on a jump mat, then shows the jump animation if a JumpController exists.
    /// </summary>
    protected virtual void jump()
    {
        _timeSinceLastJump = 0;

        float superJumpForce = 0;

        // A super jump needs a jump mat, at least one grounded tyre and more than 0.2 s since the
        // last one. It also zeroes the cooldown and re-arms, so another jump can follow right
        // after a release.
        if (OnJumpMat && _onGroundTyres.Count > 0 && _timeSinceLastSuperJump > 0.2f)
        {
            _timeSinceLastSuperJump = 0;
            superJumpForce = 75;

            _jumpTimer = 0;
            CanJump();
            superJumped = true;
        }


        // The impulse is along the body's current up and scales with each rigidbody's mass, so
        // every part gets the same velocity change: JumpForce 250 plus a super jump of 75 gives
        // 325 along up.
        Vector2 direction = Body.transform.up;
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Rigidbody2D rb = gameObject.transform.GetChild(i).GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.AddForce(direction * rb.mass * JumpForce + direction * rb.mass * superJumpForce,
                        ForceMode2D.Impulse);
            }
        }

        // Looked up lazily, and the stream colour is set only on the first successful lookup; if
        // no JumpController exists, the lookup repeats on every jump.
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
            AudioManager.Instance.FXPlayOneShot("Rocket_Jump", 0.6f);
        }
    }

    public void setController(ICarController controller)
    {
        _controller = controller;
    }

    /// <summary>
    /// Physics step: while alive, active and not paused, it reads the controller again and, for
    /// non-zero input, sets tyre spin, adds body torque up to a rotation limit, and adds a downward
    /// glue force early in a jump.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (Time.timeScale == 0.0f)
            return;

        if (alive)
        {
            if (AIControlled && _timeUntilAiStarts > 0.0f)
                return;

            if (_controller == null)
                return;

            _input = _controller.GetControl();

            // At exactly 0 input no tyre velocity, torque or glue force is applied in this step.
            if (_input != 0)
            {
                float angVel = _input > 0 ? tyreAngularVelocity : -tyreAngularVelocity;
                angVel = _input * tyreAngularVelocity;
                // Example: input 0.5, tyreAngularVelocity 30 and water slowdown 0.95 give 0.5 * 30
                // * 0.95 = 14.25.
                angVel *= _substanceSlowdownFactor;

                foreach (var tyre in _tyresBeh)
                {
                    tyre.SetVelocity(angVel);
                }

                // The limit goes from half of rotationSpeed on the ground to all of it in the air,
                // and torque blends ground to air. With rotationSpeed 2, ground 100, air 7000 and
                // a ratio of 0.5, the limit is 1.5 and the torque factor is 3550.
                float rotationSpeedThisFrame = rotationSpeed * 0.5f + _groundAirRatio * rotationSpeed * 0.5f;
                float bodyTorqueFactor = bodyTorqueFactorGround * (1 - _groundAirRatio) + bodyTorqueFactorAir * _groundAirRatio;
                bodyTorqueFactor *= _substanceSlowdownFactor;

                // Torque runs opposite to the tyre direction and is added only while the body's
                // angular velocity is still inside the limit in that direction.
                if (angVel < 0 && Body.angularVelocity < rotationSpeedThisFrame)
                {
                    Body.AddTorque(Body.mass * bodyTorqueFactor);
                }
                else if (angVel > 0 && Body.angularVelocity > -rotationSpeedThisFrame)
                {
                    Body.AddTorque(Body.mass * -bodyTorqueFactor);
                }

                // Body.rotation is in degrees; bodyDirection is the body's local x axis, used to
                // measure forward speed.
                float angleInRad = (Mathf.PI / 180) * (Body.rotation);
                Vector2 bodyDirection = new Vector2(Mathf.Cos(angleInRad), Mathf.Sin(angleInRad));
                float speedInCarDirection = Vector2.Dot(Body.velocity, bodyDirection);


                // Glue pushes only after input has held its sign for fullGlueForceTime, during the
                // first half of the climb to full air (ratio above 0 and below 0.5), and below
                // _maxGroundVelocity forward.
                if (_glueForceTimer >= fullGlueForceTime &&
                    _groundAirRatio > 0 && _groundAirRatio < 0.5f &&
                    speedInCarDirection < _maxGroundVelocity)
                {
                    // Rotating the forward angle by -90 degrees points along the body's local
                    // down.
                    float glueAngleInRad = (Mathf.PI / 2) * -1 + angleInRad;
                    Vector2 glueForceDirection = new Vector2(Mathf.Cos(glueAngleInRad), Mathf.Sin(glueAngleInRad));

                    Body.AddForce(glueForceDirection * Body.mass * glueForce);
                }
            }
        }

    }


    public void FadeOut(float waitTime, float fadeTime)
    {

    }


    /// <summary>
    /// Lets the controller release whatever it holds when the car is destroyed.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (_controller != null)
        {
            _controller.Destroy();
        }
    }

    /// <summary>
    /// Skipped in the menu scene, which leaves _engineSound null so HandleEngineSound does nothing
    /// there.
    /// </summary>
    protected void InitAudioSource()
    {
        if (GameManager.Instance.activeScene == Utils.Scenes.Menu)
        {
            return;
        }
        _engineSound = GetComponent<AudioSource>();
        if (_engineSound == null)
        {
            gameObject.AddComponent<AudioSource>();
            _engineSound = GetComponent<AudioSource>();
        }

        _engineSound.clip = AudioManager.Instance.GetAudioClip(engineSoundName);
        _engineSound.loop = true;
        _engineSound.playOnAwake = false;
        // Uses the first mixer group that matches "CarEngine".
        _engineSound.outputAudioMixerGroup = AudioManager.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        // AIControlled is set in InitCar, so this volume reflects AI control only if InitCar ran
        // before Start.
        if (AIControlled)
        {
            _engineSound.volume = 0.15f;
        }
        else
        {
            _engineSound.volume = 0.25f;
        }
        _engineSound.Play();
    }

    public float pitchSpeed = 0.5f;

    /// <summary>
    /// Ramps pitch while input is beyond ±0.2 and resets it on a change of direction, then clamps
    /// volume to a band (0.2 to 0.4 for humans, 0.1 to 0.3 for AI, with values outside snapped just
    /// inside) and pitch to between 1 and 2.
    /// </summary>
    protected void HandleEngineSound(float input)
    {
        if (GameManager.Instance.activeScene == Utils.Scenes.Menu || _engineSound == null)
        {
            return;
        }

        // A change of direction sets pitch back to 1.
        if ((input > 0 && lastInput < 0) ||
            (input < 0 && lastInput > 0))
        {
            _engineSound.pitch = 1;
        }
        else if (input > 0.2f)
        {
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
            _engineSound.volume += pitchSpeed * Time.deltaTime;
        }
        else if (input < -0.2f)
        {
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
            _engineSound.volume += pitchSpeed * Time.deltaTime;
        }
        else
        {
            _engineSound.pitch -= pitchSpeed * Time.deltaTime;
            _engineSound.volume -= pitchSpeed * Time.deltaTime;
        }

        if (AIControlled)
        {
            if (_engineSound.volume < 0.1f)
            {
                _engineSound.volume = 0.15f;
            }
        }
        else
        {
            if (_engineSound.volume < 0.2f)
            {
                _engineSound.volume = 0.25f;
            }
        }

        if (AIControlled)
        {
            if (_engineSound.volume > 0.3f)
            {
                _engineSound.volume = 0.35f;
            }
        }
        else
        {
            if (_engineSound.volume > 0.4f)
            {
                _engineSound.volume = 0.45f;
            }
        }

        if (_engineSound.pitch < 1)
        {
            _engineSound.pitch = 1;
        }
        else if (_engineSound.pitch > 2)
        {
            _engineSound.pitch = 2;
        }

        // Stored so the next call can detect a change of direction.
        lastInput = input;
    }

    /// <summary>
    /// Sets the player and the mirroring, picks the controller, applies upgrade levels and AI
    /// difficulty to speed, density, friction, torque, rotation and jump force, and returns upgrade
    /// tag prefixes. Density and friction are multiplied onto the current collider values, so they
    /// compound if this is called again.
    /// </summary>
    public virtual List<string> InitCar(int player, int helmetID, bool ai, Multiplayer multiplayer)
    {
        Multiplayer = multiplayer;
        // The sprite index equals the player number, so player 1 gets the blue helmet suffix and
        // any other player red.
        SetPlayer(player, helmetID, player);
        AIControlled = ai;

        float difficultyMultiplier = 1f;

        // A Multiplayer instance takes priority over the ai flag.
        if (multiplayer != null)
        {
            _controller = new MultiplayerController(multiplayer);
        }
        else if (ai)
        {
            // These game modes get the AI of the map's sport; every other mode gets the basic AI.
            if(GameManager.Instance.matchSettings.gameMode == global::Utils.GameMode.Football
                || GameManager.Instance.matchSettings.gameMode == global::Utils.GameMode.FootballMission
                || GameManager.Instance.matchSettings.gameMode == global::Utils.GameMode.FootballKoth
                || GameManager.Instance.matchSettings.gameMode == global::Utils.GameMode.SecretSoccer
                || GameManager.Instance.matchSettings.gameMode == global::Utils.GameMode.Tournament)
            {
                switch(_sceneScript.mapScript.id)
                {
                    // Map ids 311 and 320 always get the football AI, whatever their level type.
                    case 311:
                    case 320:
                        _controller = new AIFootballController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
                        break;
                    default:
                        if (_sceneScript.mapScript.GetLevelType() == Utils.LevelTheme.AmericanFootball)
                        {
                            _controller = new AIAmericanFootballController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
                        }
                        else if (_sceneScript.mapScript.GetLevelType() == Utils.LevelTheme.Golf)
                        {
                            _controller = new AIGolfController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
                        }
                        else if (_sceneScript.mapScript.GetLevelType() == Utils.LevelTheme.Basketball || _sceneScript.mapScript.GetLevelType() == Utils.LevelTheme.StreetBasketball)
                        {
                            _controller = new AIBasketballController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
                        }
                        else if (_sceneScript.mapScript.GetLevelType() == Utils.LevelTheme.MotorSports)
                        {
                            _controller = new AIMotorSportsController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
                        }
                        else if(_sceneScript.mapScript.GetLevelType() == Utils.LevelTheme.Volleyball)
                        {
                            _controller = new AIVolleyballController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
                        }
                        else
                        {
                            _controller = new AIFootballController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
                        }
                        break;
                }
            }
            else
            {
                _controller = new AIController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
            }
        }
        else
        {
            _controller = new HumanController(_player);
        }

        // Example: AIDifficulty 15 gives 0.5 + 15/30 = 1.0, and 30 gives 1.5; volleyball missions
        // start 0.25 lower.
        if (ai == true)
        {
            if (GameManager.Instance.matchSettings.gameMode == global::Utils.GameMode.FootballMission)
            {
                if (_sceneScript.mapScript.theme == global::Utils.LevelTheme.Volleyball)
                {
                    difficultyMultiplier = 0.25f + (GameManager.Instance.PlayerData.AIDifficultyChallenges / 30f);
                }
                else
                {
                    difficultyMultiplier = 0.5f + (GameManager.Instance.PlayerData.AIDifficultyChallenges / 30f);
                }
            }
            else if (GameManager.Instance.PlayerData.AIDifficulty < _sceneScript.mapScript.aiMinDifficulty)
            {
                difficultyMultiplier = 0.5f + (_sceneScript.mapScript.aiMinDifficulty / 30f);
            }
            else if (_sceneScript.mapScript.id == 1) //tutorial
            {
                difficultyMultiplier = 1;
            }
            else
            {
                difficultyMultiplier = 0.5f + (GameManager.Instance.PlayerData.AIDifficulty / 30f);
            }
        }

        int currentLevel = 0;
        // Upgrade tables are keyed by id - 1; a missing key leaves the level at 0, which yields
        // the curve's minimum.
        GameManager.Instance.PlayerData.accelerationLevels.TryGetValue(id - 1, out currentLevel);
        tyreAngularVelocity = GetCurrentVelocityValue(currentLevel);

        int density = 0;
        GameManager.Instance.PlayerData.massLevels.TryGetValue(id - 1, out density);
        // Only the first collider type found on each direct child, in the order polygon, box,
        // circle, is scaled.
        foreach (Transform tr in transform)
        {
            PolygonCollider2D polyCollider = tr.gameObject.GetComponent<PolygonCollider2D>();
            BoxCollider2D boxCollider = tr.gameObject.GetComponent<BoxCollider2D>();
            CircleCollider2D circCollider = tr.gameObject.GetComponent<CircleCollider2D>();
            if (polyCollider != null)
            {
                polyCollider.density *= difficultyMultiplier * GetCurrentDensityValue(density);
            }
            else if (boxCollider != null)
            {
                boxCollider.density *= difficultyMultiplier * GetCurrentDensityValue(density);
            }
            else if (circCollider != null)
            {
                circCollider.density *= difficultyMultiplier * GetCurrentDensityValue(density);
            }
        }

        int handling = 0;
        GameManager.Instance.PlayerData.handlingLevels.TryGetValue(id - 1, out handling);
        bodyTorqueFactorAir = GetCurrentAirTorqueValue(handling);

        float currentTyreFriction = GetCurrentTyreFrictionValue(handling);
        foreach (Transform tr in transform)
        {
            CircleCollider2D boxCollider = tr.gameObject.GetComponent<CircleCollider2D>();
            if (boxCollider != null)
            {
                // Every circle collider on a direct child gets friction equal to the multiplier
                // times the handling friction.
                boxCollider.sharedMaterial = Instantiate(boxCollider.sharedMaterial);
                boxCollider.sharedMaterial.friction = difficultyMultiplier * currentTyreFriction;
            }
        }

        // The handling level drives rotation speed, air torque, friction and jump force, while the
        // acceleration level drives speed and jump frequency.
        rotationSpeed = difficultyMultiplier * GetCurrentRotationSpeedValue(handling);
        tyreAngularVelocity *= difficultyMultiplier;
        bodyTorqueFactorAir *= difficultyMultiplier;
        bodyTorqueFactorGround *= difficultyMultiplier;

        JumpForce = GetCurrentJumpForceValue(handling);
        // Jump force scales half as much as the multiplier: 1.5 gives a factor of 1.25, so 250
        // becomes 312.5.
        if (difficultyMultiplier != 1)
        {
            JumpForce *= 0.5f + difficultyMultiplier / 2;
        }

        _timeBetweenJumps = GetCurrentJumpFrequencyValue(currentLevel);


        //Add top upgrades
        var topUpgrades = new List<string>();
        if (!ai)
        {
            // A human car earns a tag once a level reaches half its maximum, for example density
            // 50 when maxDensityLevel is 100.
            if (density >= maxDensityLevel * 0.5f)
                topUpgrades.Add("mass_");
            if (currentLevel >= maxVelocityLevel * 0.5f)
                topUpgrades.Add("speed_");
            if (handling >= maxHandlingLevel * 0.5f)
                topUpgrades.Add("handling_");
        }
        else
        {
            int difficultyNumber = -1;
            if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission)
                difficultyNumber = GameManager.Instance.PlayerData.AIDifficultyChallenges;
            else
                difficultyNumber = GameManager.Instance.PlayerData.AIDifficulty;

            // AI gets one special above difficulty 12, two above 18 and three above 24, each
            // picked at random without repeats.
            var numberOfSpecials = 0;
            if (difficultyNumber > 12) { numberOfSpecials++; }
            if (difficultyNumber > 18) { numberOfSpecials++; }
            if (difficultyNumber > 24) { numberOfSpecials++; }

            var allUpgrades = new List<string> { "mass_", "speed_", "handling_" };

            while(numberOfSpecials > 0)
            {
                int index = UnityEngine.Random.Range(0, allUpgrades.Count);
                topUpgrades.Add(allUpgrades[index]);
                allUpgrades.RemoveAt(index);
                numberOfSpecials--;
            }
        }
        

        return topUpgrades;
    }

    #region Upgrades

    /// <summary>
    /// Each level closes speedGrowthFactor of the gap to the maximum. With min 20, max 40 and
    /// factor 0.02, level 1 gives 20.4 and level 2 gives 20.792; the value nears but never passes
    /// the maximum. The other curves below work the same way.
    /// </summary>
    public float GetCurrentVelocityValue(int upgradeLevel)
    {
        // On MotorSports maps the min and max fields themselves are multiplied by a per-id factor,
        // so the new values stay for later calls.
        if(_sceneScript != null && _sceneScript.mapScript != null && _sceneScript.mapScript.GetLevelType() == global::Utils.LevelTheme.MotorSports)
        {
            switch (id)
            {
                case 1:
                    tyreAngularVelocityMin *= 1f;
                    tyreAngularVelocityMax *= 1f;
                    break;
                case 2:
                    tyreAngularVelocityMin *= 0.95f;
                    tyreAngularVelocityMax *= 0.95f;
                    break;
                case 3:
                    tyreAngularVelocityMin *= 1.3f;
                    tyreAngularVelocityMax *= 1.3f;
                    break;
                case 4:
                    tyreAngularVelocityMin *= 1.1f;
                    tyreAngularVelocityMax *= 1.1f;
                    break;
                case 5:
                    tyreAngularVelocityMin *= 1f;
                    tyreAngularVelocityMax *= 1f;
                    break;
                case 6:
                    tyreAngularVelocityMin *= 1.4f;
                    tyreAngularVelocityMax *= 1.4f;
                    break;
                case 7:
                    tyreAngularVelocityMin *= 1.1f;
                    tyreAngularVelocityMax *= 1.1f;
                    break;
                case 8:
                    tyreAngularVelocityMin *= 1.2f;
                    tyreAngularVelocityMax *= 1.2f;
                    break;
                case 9:
                    tyreAngularVelocityMin *= 1.35f;
                    tyreAngularVelocityMax *= 1.35f;
                    break;
                case 10:
                    tyreAngularVelocityMin *= 0.85f;
                    tyreAngularVelocityMax *= 0.85f;
                    break;
                case 11:
                    tyreAngularVelocityMin *= 0.7f;
                    tyreAngularVelocityMax *= 0.7f;
                    break;
                case 12:
                    tyreAngularVelocityMin *= 1f;
                    tyreAngularVelocityMax *= 1f;
                    break;
            }
        }
        float StepIncrease = speedGrowthFactor;
        float originalMax = tyreAngularVelocityMax;
        float originalMin = tyreAngularVelocityMin;
        float currentValue = originalMin;
        for (int i = 0; i < upgradeLevel; i++)
        {
            currentValue = currentValue + StepIncrease * (originalMax - currentValue);
        }
        return currentValue;
    }

    public virtual float GetCurrentDensityValue(int upgradeLevel)
    {
        float StepIncrease = densityGrowthFactor;
        float originalMax = densityMax;
        float originalMin = densityMin;
        float currentValue = originalMin;
        for (int i = 0; i < upgradeLevel; i++)
        {
            currentValue = currentValue + StepIncrease * (originalMax - currentValue);
        }
        return currentValue;
    }

    public virtual float GetCurrentAirTorqueValue(int upgradeLevel)
    {
        float StepIncrease = handlingGrowthFactor;
        float originalMax = bodyTorqueFactorAirMax;
        float originalMin = bodyTorqueFactorAirMin;
        float currentValue = originalMin;
        for (int i = 0; i < upgradeLevel; i++)
        {
            currentValue = currentValue + StepIncrease * (originalMax - currentValue);
        }
        return currentValue;
    }

    public virtual float GetCurrentJumpForceValue(int upgradeLevel)
    {
        float StepIncrease = handlingGrowthFactor;
        float originalMax = JumpForceMax;
        float originalMin = JumpForceMin;
        float currentValue = originalMin;
        for (int i = 0; i < upgradeLevel; i++)
        {
            currentValue = currentValue + StepIncrease * (originalMax - currentValue);
        }
        return currentValue;
    }

    /// <summary>
    /// Climbs from 0 toward JumpFrequencyMax and returns the remainder, so the result shrinks as
    /// the level grows: max 3 and factor 0.02 give 2.94 at level 1.
    /// </summary>
    public virtual float GetCurrentJumpFrequencyValue(int upgradeLevel)
    {
        float StepIncrease = JumpFrequencyGrowthFactor;
        float originalMax = JumpFrequencyMax;
        float currentValue = 0;
        for (int i = 0; i < upgradeLevel; i++)
        {
            currentValue = currentValue + StepIncrease * (originalMax - currentValue);
        }
        return originalMax - currentValue;
    }

    protected virtual float GetCurrentTyreFrictionValue(int upgradeLevel)
    {
        float StepIncrease = handlingGrowthFactor;
        float originalMax = tyreFrictionMax;
        float originalMin = tyreFrictionMin;
        float currentValue = originalMin;
        for (int i = 0; i < upgradeLevel; i++)
        {
            currentValue = currentValue + StepIncrease * (originalMax - currentValue);
        }
        return currentValue;
    }

    protected virtual float GetCurrentRotationSpeedValue(int upgradeLevel)
    {
        float StepIncrease = handlingGrowthFactor;
        float originalMax = rotationSpeedMax;
        float originalMin = rotationSpeedMin;
        float currentValue = originalMin;
        for (int i = 0; i < upgradeLevel; i++)
        {
            currentValue = currentValue + StepIncrease * (originalMax - currentValue);
        }
        return currentValue;
    }

    /// <summary>
    /// Picks a dust material for the map's ground type, with stone as the fallback, sets it on the
    /// loaded prefab's renderer, and hands that prefab to every tyre.
    /// </summary>
    protected void InitTyreDust()
    {
        GameObject tyreDustPrefab = Resources.Load<GameObject>("Effects/TyreDust");
        ParticleSystem ps = tyreDustPrefab.GetComponent<ParticleSystem>();
        Material mat;
        switch (_sceneScript.mapScript.groundType)
        {
            case Utils.GroundType.Sand: mat = Resources.Load<Material>("Materials/DustSand"); break;
            case Utils.GroundType.Stone: mat = Resources.Load<Material>("Materials/DustStone"); break;
            case Utils.GroundType.Snow: mat = Resources.Load<Material>("Materials/DustSnow"); break;
            default: mat = Resources.Load<Material>("Materials/DustStone"); break;
        }
        // The material goes onto the shared prefab asset, so every car using that prefab gets it.
        ps.GetComponent<Renderer>().sharedMaterial = mat;

        for (int i = 0; i < _tyres.Count; i++)
        {
            _tyres[i].GetComponent<TyreBehaviour>().InitTyreDust(tyreDustPrefab);
        }
    }

    #endregion

    /// <summary>
    /// Stores the helmet, player and colour. For player 2 outside MotorSports it mirrors the car
    /// horizontally, including joint suspension angles and hinge limits, and it always removes
    /// DefaultRenderer objects.
    /// </summary>
    public void SetPlayer(int player, int helmetID, int playerSprite)
    {
        _helmetId = helmetID;
        _player = player;
        playerColor = playerSprite;
        var sb = new System.Text.StringBuilder();
        sb.Append("helmet");
        sb.Append(helmetID.ToString());

        if (playerSprite == 1)
        {
            sb.Append("Blue");
        }
        else
        {
            sb.Append("Red");
        }

        if (player == 2 && _sceneScript.mapScript.theme != Utils.LevelTheme.MotorSports)
        {
            //change direction
            foreach (Transform tr in transform)
            {
                // DontFlip children stay untouched. Prop children keep their scale and rotation
                // but still get their position and descendants mirrored.
                if (!tr.CompareTag("DontFlip"))
                {
                    if (!tr.CompareTag("Prop"))
                    {
                        // Negating x scale and the y and z quaternion parts mirrors the child's
                        // rotation about the vertical axis.
                        tr.transform.localScale = new Vector3(-tr.transform.localScale.x, tr.transform.localScale.y, 1);
                        tr.transform.localRotation = new Quaternion(tr.transform.localRotation.x, -tr.transform.localRotation.y, -tr.transform.localRotation.z, tr.transform.localRotation.w);
                    }
                    var pos = tr.transform.localPosition;
                    tr.transform.localPosition = new Vector3(-pos.x, pos.y, pos.z);

                    foreach (Transform childTr in tr)
                    {
                        // GetComponentsInChildren includes childTr itself, so every descendant is
                        // mirrored; Turret objects keep their position.
                        var trs = childTr.GetComponentsInChildren<Transform>();
                        for (int i = 0; i < trs.Length; i++)
                        {
                            trs[i].localScale = new Vector3(-trs[i].localScale.x, trs[i].localScale.y, 1);
                            trs[i].localRotation = new Quaternion(trs[i].localRotation.x, -trs[i].localRotation.y, -trs[i].localRotation.z, trs[i].localRotation.w);

                            if (!trs[i].CompareTag("Turret"))
                            {
                                trs[i].localPosition = new Vector3(-trs[i].localPosition.x, trs[i].localPosition.y, trs[i].localPosition.z);
                            }
                        }
                    }
                }

            }


            var wheelJoints = GetComponentsInChildren<WheelJoint2D>();
            for (int i = 0; i < wheelJoints.Length; i++)
            {
                var finer = wheelJoints[i].suspension;
                // A suspension angle of 90 stays 90, while 60 becomes 120.
                finer.angle = Mathf.Abs(180 - finer.angle);
                wheelJoints[i].suspension = finer;
            }

            var hingeJoints = GetComponentsInChildren<HingeJoint2D>();
            for (int i = 0; i < hingeJoints.Length; i++)
            {
                if (hingeJoints[i].isActiveAndEnabled && hingeJoints[i].useLimits)
                {
                    var limits = hingeJoints[i].limits;
                    // With a zero reference angle the limits are negated and swapped (min -30,
                    // max 45 become -45, 30); otherwise each limit becomes reference + 180 - the
                    // other, so reference 10, min -30 and max 45 give 145, 220.
                    if (hingeJoints[i].referenceAngle > 0 || hingeJoints[i].referenceAngle < 0)
                    {
                        limits.min = hingeJoints[i].referenceAngle + 180f - limits.min;
                        limits.max = hingeJoints[i].referenceAngle + 180f - limits.max;
                    }
                    else
                    {
                        limits.min = -limits.min;
                        limits.max = -limits.max;
                    }
                    (limits.min, limits.max) = (limits.max, limits.min);
                    hingeJoints[i].limits = limits;
                }
            }
        }

        RemoveAllDefaultRenderers(transform);
    }

    /// <summary>
    /// Transform.Find checks direct children only, so the recursion reaches every depth, removing
    /// at most one DefaultRenderer per level; Destroy takes effect at the end of the frame.
    /// </summary>
    protected void RemoveAllDefaultRenderers(Transform tr)
    {
        var def = tr.Find("DefaultRenderer");
        if (def != null)
        {
            Destroy(def.gameObject);
        }
        foreach (Transform t in tr)
        {
            RemoveAllDefaultRenderers(t);
        }
    }

    /// <summary>
    /// Detaches the tyre's joint and drops the tyre from both tyre lists, so FixedUpdate stops
    /// driving it and OnJumpMat stops checking it.
    /// </summary>
    public void RemoveTyre(TyreBehaviour tyre)
    {
        if (tyre == null || tyre.wheelJoint == null) return;


        tyre.wheelJoint.connectedBody = null;

        _tyres.Remove(tyre.gameObject);
        _tyresBeh.Remove(tyre.GetComponent<TyreBehaviour>());

        if (_tyres.Count == 0 && _player == 1 && !GameManager.Instance.matchSettings.demoMode)
        {
        }
    }


    /// <summary>
    /// Counts as grounded until the air ratio reaches 1, that is for timeToReachFullAir seconds
    /// after the last tyre leaves.
    /// </summary>
    public virtual bool IsOnGround()
    {
        return _groundAirRatio < 1;
    }

    public int GetPlayer()
    {
        return _player;
    }

    public virtual void TyreTouchedGround(GameObject tyre)
    {
        if (!_onGroundTyres.Contains(tyre))
        {
            _onGroundTyres.Add(tyre);
        }
    }

    public void TyreLeftGround(GameObject tyre)
    {
        _onGroundTyres.Remove(tyre);
    }

    public void TyreEnteredWater(GameObject tyre)
    {
        // Any single tyre in water slows the whole car, scaling tyre speed and torque by 0.95.
        _inWaterTyres.Add(tyre);
        _substanceSlowdownFactor = _waterSlowdownFactor;
    }

    public void TyreExitedWater(GameObject tyre)
    {
        _inWaterTyres.Remove(tyre);
        if (_inWaterTyres.Count == 0)
            _substanceSlowdownFactor = _defaultSlowdownFactor;
    }

    #region AudioClips
    protected AudioSource _engineSound;
    #endregion

    protected int _helmetId = 0;

    public int GetHelmetId()
    {
        return _helmetId;
    }

    /// <summary>
    /// Repeated calls refill the time to 1 s without starting a second coroutine, so boosted stays
    /// true until 1 s of scaled time passes after the last call.
    /// </summary>
    public void Boost()
    {
        boostTime = 1f;

        if (!boosted)
            StartCoroutine(BoostNow());
    }

    protected IEnumerator BoostNow()
    {
        boosted = true;
        while (boostTime > 0)
        {
            boostTime -= Time.deltaTime;
            yield return null;
        }

        boosted = false;
    }

    /// <summary>
    /// Sets a jump request on the controller, which must be an AIMotorSportsController when the car
    /// is AI controlled.
    /// </summary>
    public void TryToJump()
    {
        if(AIControlled)
        {
            (_controller as AIMotorSportsController).tryToJump = true;
        }
    }

    /// <summary>
    /// Moves every direct child by the offset between the Body and the target, so the Body lands
    /// exactly there and the parts keep their layout; velocities are left as they were.
    /// </summary>
    public void MoveCarTo(Vector3 newLocation)
    {
        Vector3 offset = newLocation - Body.transform.position;
        foreach(Transform tr in transform)
        {
            tr.transform.position += offset;
        }
    }
}
