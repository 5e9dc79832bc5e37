/*
 * Plays impact sounds for a ball whose Rigidbody2D hits another body. Clips are chosen by ball
 * type and by what was hit, and volume scales with impact speed. Start assigns an ID from a
 * counter shared by all balls and switches to the lightweight setup at the lowest quality level.
 * Update runs down three cooldowns that OnCollisionEnter2D checks and re-arms, so each kind of
 * impact sounds at most once every 0.2 seconds. Subclasses override the virtual hooks for colour,
 * launch sound and sorting order.
 */
using UnityEngine;

/// <summary>
/// Contains Sport Ball functions such as Hit GFX, Colour Change.
/// </summary>
public class Football : MonoBehaviour
{
    /// <summary>Extra acceleration a ball adds to its body every physics step.</summary>
    protected Vector2 AddedVelocity;
    /// <summary>
    /// BallType
    /// </summary>
    public enum BallType
    {
        Classic = 1,
        Energy,
        Beach,
        Cow,
        SuddenDeath,
        Puck,
        Colored,
        PuckSuddenDeath,
        AmericanFootball,
        AmericanFootballSuddenDeath,
        GolfBall,
        GolfBallSuddenDeath,
        Basketball,
        BasketballSuddenDeath,
        StreetBasketball,
        StreetBasketballSuddenDeath,
        Volleyball,
        SuperSoccer
    }

    /// <summary>
    /// The id.
    /// </summary>
    public long id = -1;

    /// <summary>
    /// Counter shared by every ball; GetNewID increments it before returning, so the first ID
    /// handed out is 1.
    /// </summary>
    private static long uid = 0;

    /// <summary>
    /// The ball sprite.
    /// </summary>
    public Sprite alternativeBall;

    /// <summary>
    /// The cow ball.
    /// </summary>
    public GameObject cowBall = null;

    /// <summary>
    /// Picks the sound set in OnCollisionEnter2D: Puck, golf and the four basketball types have
    /// their own branches, and every other value falls to the default branch.
    /// </summary>
    public BallType _BallType;

    /// <summary>
    /// Cooldowns in seconds. Update lowers them every frame, even below zero, and a sound may only
    /// play while the matching one is at or under zero.
    /// </summary>
    protected float _groundTimer = 0.0f;

    protected float _shoeTimer = 0.0f;

    protected float _poleTimer = 0.0f;

    protected Rigidbody2D _rigidBody2D = null;

    protected bool lightWeight = false;

    // Use this for initialization
    protected virtual void Start()
    {
        // A negative id means none was given, so a fresh one is taken; an id of zero or more is
        // kept.
        if(id < 0)
        {
            id = GetNewID();
        }

        _rigidBody2D = GetComponent<Rigidbody2D>();

        // Quality level 0 turns on the lightweight setup before the first frame.
        if(SingletonBase<QualitySettingsManager>.Instance.GetQualityLevel() == 0)
        {
            LightWeight();
        }
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        _groundTimer -= Time.deltaTime;
        _shoeTimer -= Time.deltaTime;
        _poleTimer -= Time.deltaTime;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject otherGO = collision.gameObject;

        Rigidbody2D otherBody = otherGO.GetComponent<Rigidbody2D>();
        // Objects without a Rigidbody2D make no sound, so ground and goal colliders need one for
        // their sounds to play.
        if(otherBody == null)
            return;

        Vector2 otherVelocity = Vector2.zero;
            otherVelocity = _rigidBody2D.velocity;

        Vector2 relativeVelocity = otherBody.velocity - otherVelocity;

        //Performing quickly the ECIN calculation for SFX
        float impulse = relativeVelocity.magnitude * relativeVelocity.magnitude;
        float mass = otherBody.mass + _rigidBody2D.mass;
        // Relative speed squared times the summed masses. For example, a relative speed of 20 and
        // masses adding to 3000 give 400 × 3000 = 1,200,000. That is enough for a body hit (over
        // 1,000,000) but far under the ground threshold of 100,000,000.
        float ecin = impulse * mass;

        float volumeFromVelocity = GetVolumeFromImpactVelocity(relativeVelocity);

        // Branches are tried in order, and the last one covers every ball type not named here.
        if(_BallType == BallType.Puck || _BallType == BallType.PuckSuddenDeath)
        {
            // Body, tyre and helmet contacts share the shoe cooldown; the default branch also
            // counts Part and Tyre.
            if(otherGO.CompareTag("Body") || otherGO.CompareTag("InvisibleTyre") || otherGO.CompareTag("Helmet"))
            {
                if(_shoeTimer <= 0f && ecin > 1000000)
                {
                    SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{ "puckdrop", "puckdrop2", "puckdrop4", "puckdrop5" }, volumeFromVelocity , 1f, 0f);
                    _shoeTimer = 0.2f;
                }
            }
            else if(otherGO.CompareTag("FootballGoal") && _poleTimer <= 0f)
            {
                // Goal hits have no energy threshold, only the pole cooldown.
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{ "Goal_metal_rattle", "Goal_metal_rattle2" }, volumeFromVelocity , 1f, 0f);
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{"Crowd_Miss_01", "Crowd_Miss_02"}, volumeFromVelocity ,1f,0f);

                _poleTimer = 0.2f;
            }
            else if(otherGO.tag.Equals("Ground") && _groundTimer <= 0f && ecin > 100000000)
            {
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "puckdrop3", "puckdrop6" }, volumeFromVelocity, 1f, 0f);
                _groundTimer = 0.2f;
            }
        }
        else if(_BallType == BallType.GolfBall || _BallType == BallType.GolfBallSuddenDeath)
        {
            // Golf balls have no goal-post branch, so hitting a goal with one plays nothing.
            if(otherGO.CompareTag("Body") || otherGO.CompareTag("InvisibleTyre") || otherGO.CompareTag("Helmet"))
            {
                if(_shoeTimer <= 0f && ecin > 1000000)
                {
                    SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{ "golf_ball_hit" }, volumeFromVelocity, 0.5f, 0f);
                    _shoeTimer = 0.2f;
                }
            }
            else if(otherGO.tag.Equals("Ground") && _groundTimer <= 0f && ecin > 100000000)
            {
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "golf_ball_hit" }, volumeFromVelocity, 0.5f, 0f);
                _groundTimer = 0.2f;
            }
        }
        else if(_BallType == BallType.Basketball || _BallType == BallType.BasketballSuddenDeath 
            || _BallType == BallType.StreetBasketball || _BallType == BallType.StreetBasketballSuddenDeath)
        {
            if(otherGO.CompareTag("Body") || otherGO.CompareTag("InvisibleTyre") || otherGO.CompareTag("Helmet"))
            {
                if(_shoeTimer <= 0f && ecin > 1000000)
                {
                    SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{ "Soft Bounce", "Soft Bounce2", "Soft Bounce3" }, volumeFromVelocity, 1f, 0f);
                    _shoeTimer = 0.2f;
                }
            }
            else if(otherGO.tag.Equals("Ground") && _groundTimer <= 0f && ecin > 100000000)
            {
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "Soft Bounce", "Soft Bounce2", "Soft Bounce3" }, volumeFromVelocity, 1f, 0f);
                _groundTimer = 0.2f;
            }
        }
        else
        {
            if(otherGO.CompareTag("Body") || otherGO.CompareTag("InvisibleTyre") || otherGO.CompareTag("Helmet") || otherGO.CompareTag("Part") || otherGO.CompareTag("Tyre"))
            {
                if(_shoeTimer <= 0f && ecin > 1000000)
                {
                    SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{ "Football_Kick1", "Football_Kick2" }, volumeFromVelocity, 1f, 0f);
                    _shoeTimer = 0.2f;
                }
            }
            else if(otherGO.CompareTag("FootballGoal") && _poleTimer <= 0f)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("Ylarima", volumeFromVelocity, 1f, 0f);
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{"Crowd_Miss_01", "Crowd_Miss_02"}, volumeFromVelocity,1f,0f);

                _poleTimer = 0.2f;
            }
            else if(otherGO.tag.Equals("Ground") && _groundTimer <= 0f && ecin > 100000000)
            {
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]{"Bigball2_1", "Bigball2_2"}, volumeFromVelocity, 1f, 0f);
                _groundTimer = 0.2f;
            }
        }
    }

/// <summary>
/// Maps impact speed to a volume in three bands with different divisors, capped at 1. A speed of 40
/// gives 0.5, 80 gives about 0.53, and 300 gives 1.5, which is clamped to 1.
/// </summary>
protected float GetVolumeFromImpactVelocity(Vector2 impactVelocty)
    {
        float absMagnitude = Mathf.Abs(impactVelocty.magnitude);
        float volume;

        if(absMagnitude < 50f)
            volume = (absMagnitude/ 80f);
        else if(absMagnitude < 100f)
            volume = (absMagnitude/ 150f);
        else
            volume = (absMagnitude / 200f);

        if(volume > 1f)
        {
            volume = 1f;
        }

        return volume;
    }

    /// <summary>
    /// Sprite and collider are switched together, so a hidden ball neither draws nor collides.
    /// </summary>
    protected void ShowBallOnClient()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<CircleCollider2D>().enabled = true;
    }

    protected void HideBallOnClient()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<CircleCollider2D>().enabled = false;
    }

    public static long GetNewID()
    {
        uid++;
        return uid;
    }

    public virtual void SetSortingOrder(int sortOrder)
    {
        GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
    }

    public virtual void OnLaunchBall()
    {
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("ball_launch", 0.75f, 1f, 0f);
    }

	public virtual void SetNewColor(){}

	public virtual void LightWeight()
    {
        lightWeight = true;

        if(_BallType == BallType.Puck || _BallType == BallType.PuckSuddenDeath)
        {
            // Puck types expect a child named PuckTrail; Find returns null without it, and the
            // call that follows throws.
            gameObject.transform.Find("PuckTrail").gameObject.SetActive(false);
        }
    }
}
