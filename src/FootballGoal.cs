/*
 * Detects a ball entering the goal trigger, works out which player scores, and passes the goal to
 * the ScoreCounter and to every OnGoal subscriber. Golf balls and street basketballs name the
 * scorer from their last toucher; other balls reuse whatever scoringPlayer already holds. When
 * ColliderN is set, a goal counts only for balls it has recorded that are not rising faster than
 * the goal. Update sets the ancestor animator's state once, then runs the flashing goal effect and
 * the grow, hold and shrink cycle of the golf hole glow.
 */
using UnityEngine;

/// <summary>
/// Football goal component.
/// </summary>
public class FootballGoal : MonoBehaviour
{
    /// <summary>
    /// The game.
    /// </summary>
    public ScoreCounter game;

    /// <summary>
    /// The type of the goal.
    /// </summary>
    public int goalType;

    public GameObject golfPole;
    public GameObject golfHoleGlow;
    private bool scaleGlowEffect;
    private float glowTimer;

    public GameObject goalEffect;
    private bool flashGoalEffect;
    private int flashTimes = 5;

    /// <summary>
    /// Keeps the last scorer between goals and starts at player 1.
    /// </summary>
    public int scoringPlayer = 1;

    /// <summary>
    /// Alpha step per frame for the goal flash. Its sign flips at each end of the range and carries
    /// over to the next flash.
    /// </summary>
    private float addition = -0.08f;

    private bool init;
    public delegate void DoOnGoal(int scoringPlayer);

    /// <summary>
    /// Starts with an empty handler, so raising it works with no subscribers.
    /// </summary>
    public static event DoOnGoal OnGoal = delegate(int scoringPlayer) {};

    public BasketballHoopCollider ColliderN;
    public bool DebugMode;

    private Animator animator;

    void Start()
    {
        if(game == null)
        {
            game = GameObject.FindObjectOfType<ScoreCounter>();
        }

        if(golfHoleGlow != null)
        {
            // The frame animation stays paused until the glow reaches full size, where Update
            // plays it once.
            golfHoleGlow.GetComponentInChildren<SimpleFrameAnimation>().Pause();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Football"))
        {
            if(other.gameObject.GetComponent<GolfBall>() != null)
            {
                scoringPlayer = other.gameObject.GetComponent<GolfBall>().lastTouchedPlayer;
                if(golfPole != null)
                {
                    golfPole.GetComponent<GolfFlag>().PlayPoleAnimation();
                }

                if(golfHoleGlow != null && !scaleGlowEffect)
                {
                    // The glow restarts only after it has shrunk fully back to zero width, so
                    // balls arriving mid-cycle don't retrigger the clapping.
                    if(golfHoleGlow.transform.localScale.x <= 0f)
                    {
                        SingletonBase<AudioManager>.Instance.FXPlayOneShot("clapping", 1.5f, 1f, 0f);
                        scaleGlowEffect = true;
                        // Player 1 gets one tint and any other player gets the second.
                        if(scoringPlayer == 1)
                        {
                            golfHoleGlow.transform.GetComponent<SpriteRenderer>().color = new Color(0.2f, 1.25f, 1f, 0.6392157f);
                        }
                        else
                        {
                            golfHoleGlow.transform.GetComponent<SpriteRenderer>().color = new Color(1f, 0.42745098f, 0.3882353f, 0.6392157f);
                        }
                    }
                }
            }
            else if(other.gameObject.GetComponent<BasketballBehaviour>() != null)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("Basketball_goal_Sukkana1", 1.5f, 1f, 0f); //This Is Specifically For Basketballs.

            }
            if(other.gameObject.GetComponent<StreetBasketballBehaviour>() != null)
            {
                scoringPlayer = other.gameObject.GetComponent<StreetBasketballBehaviour>().lastTouchedPlayer;
            }

            if(other.gameObject.GetComponent<Volleyball>() != null)
            {
                other.gameObject.GetComponent<Volleyball>().ShowScoreEffect();
            }

            //<!--- Start New Basketball Scoring Logic --->
            if(ColliderN != null)
            {
                if(ColliderN.balls.Contains(other))
                {
                    // The ball must not be moving up faster than the goal's body, so a ball coming
                    // up through the hoop from below is ignored. This needs a BoxCollider2D with
                    // an attached Rigidbody2D on this object.
                    if(other.attachedRigidbody.velocity.y > GetComponent<BoxCollider2D>().attachedRigidbody.velocity.y)
                        return;
                }
                else
                    return;
            }
            //<!--- End New Basketball Scoring Logic --->

            if(DebugMode)
            {
                // Debug mode logs and returns before any scoring or effect.
                Debug.Log("SCORE!!");
                return;
            }

            if(goalEffect != null)
            {
                flashGoalEffect = true;
            }

            game.ScoreForPlayer(scoringPlayer, false, other);
            if(OnGoal != null)
            {
                OnGoal(scoringPlayer);
            }
        }
    }

    void Update()
    {
        if(!init)
        {
            Transform transformView = this.transform.parent;
            animator = null;
            // Climbs from the parent until an Animator is found, so some ancestor must carry one
            // or the walk reaches null and throws.
            while(animator == null)
            {
                animator = transformView.GetComponent<Animator>();
                if(animator == null)
                    transformView = transformView.parent;
            }

            animator.SetInteger("State", goalType);

            init = true;
        }

        if(flashGoalEffect)
        {
            goalEffect.SetActive(true);
            goalEffect.GetComponent <SpriteRenderer>().color = new Color(1f,1f,1f,goalEffect.GetComponent<SpriteRenderer>().color.a + addition);
            // Alpha bounces between 0 and 1, and each bottom counts one flash. From alpha 1 with a
            // step of 0.08, the first bottom comes after 13 frames, at -0.04.
            if(goalEffect.GetComponent<SpriteRenderer>().color.a <= 0f || goalEffect.GetComponent<SpriteRenderer>().color.a >= 1f)
            {
                addition *= -1f;
                if(goalEffect.GetComponent<SpriteRenderer>().color.a <= 0f)
                {
                    flashTimes--;
                }
            }

            // After five bottoms the effect hides and the count resets. The step is left positive,
            // so the next flash starts by brightening.
            if(flashTimes <= 0)
            {
                flashGoalEffect = false;
                flashTimes = 5;
                goalEffect.SetActive(false);
            }
        }

        /// GO Effect
        if(golfHoleGlow != null)
        {
            if(scaleGlowEffect)
            {
                // Width grows by 0.05 per frame, about 20 frames from 0 to full, then snaps to
                // exactly 1 and plays the frame animation.
                if(golfHoleGlow.transform.localScale.x < 1f)
                {
                    golfHoleGlow.transform.localScale = new Vector3(golfHoleGlow.transform.localScale.x + 0.05f, golfHoleGlow.transform.localScale.y, golfHoleGlow.transform.localScale.z);
                    if(golfHoleGlow.transform.localScale.x >= 1f)
                    {
                        golfHoleGlow.transform.localScale = Vector3.one;
                        scaleGlowEffect = false;
                        golfHoleGlow.GetComponentInChildren<SimpleFrameAnimation>().PlayOnce();
                    }
                }
            }

            // glowTimer only counts at full width but isn't cleared until the shrink ends, so once
            // past 1 second the shrink continues every frame.
            if(golfHoleGlow.transform.localScale.x >= 1f)
            {
                glowTimer += Time.deltaTime;
            }

            if(glowTimer > 1f)
            {
                golfHoleGlow.transform.localScale = new Vector3(golfHoleGlow.transform.localScale.x - 0.05f, golfHoleGlow.transform.localScale.y, golfHoleGlow.transform.localScale.z);
                // Below 0.1 width the glow snaps to zero width, which lets a new golf goal restart
                // it.
                if(golfHoleGlow.transform.localScale.x < 0.1f)
                {
                    golfHoleGlow.transform.localScale = new Vector3(0f, 1f, 1f);
                    glowTimer = 0f;
                }
            }
        }

        /// End of GO
    }
}
