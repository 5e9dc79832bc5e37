/*
 * Runs a cannon that holds queued balls and fires them one at a time. AddToLaunchQueue parks each
 * ball under the launch point, frozen and without collisions. A reached waypoint or the shot timer
 * calls StartBallShooting, which only arms the cannon; the public OnShoot coroutine then fires the
 * front ball along the barrel's angle. Between shots the barrel sweeps between its limits, but in
 * sudden death it aims at a target. StartDelayedSuddenDeath plays a countdown on the screen
 * sprites and LEDs first, and sudden death ends when the queue empties or ClearQueue runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BallLauncher : MonoBehaviour , IWaypointTrigger {
    public Color Tint;

    Vector2 direction = Vector2.zero;

    [Header("Base settings")]
    public GameObject point;//Transform that rotates and used as cannonpoint
    public float CannonShootForce = 250f;//Base shooting force 
    public float CannonMinRotation = -20f;//Base rotation -20° to 20°
    public float CannonMaxRotation = 20f;
    public bool UseRecoil = true;//Gain some boost when shooting
    public GameObject LaunchPositionObject;

    /// <summary>
    /// When true, shots come from the timer and OnWaypointReached does nothing. ClearQueue and
    /// SuddenDeathStart set it for launchers that began on waypoints, and nothing here clears it.
    /// </summary>
    public bool UseTimerInsteadOfWaypoints;

    /// <summary>
    /// Reload value for the timer after each timer shot; maxTime keeps the starting value for
    /// ResetTimer.
    /// </summary>
    public float TimeBetweenShots;
    /// <summary>
    /// Counts down every frame in either mode, and is reloaded only when a timer shot is armed.
    /// </summary>
    float timer;

    bool rotateNeg = true;

    [Header("SuddenDeathSettings")]
    Vector3 SuddenDeathTarget = Vector3.zero;

    public float CannonShootForceSuddenDeath = 250f;//Base shooting force 
    public float CannonMinRotationSuddenDeath = -20f;//Base rotation -20° to 20°
    public float CannonMaxRotationSuddenDeath = 20f;
    public bool UseRestrictedArcOnSuddenDeath;

    /// <summary>
    /// StandBy tints the screen, LEDs and glow at the 3 count and SuddenDeathColor at 0;
    /// SuddenDeathEnd restores NormalColor and NormalScreenColor.
    /// </summary>
    public Color SuddenDeathColor = new Color(1f, 0.40784314f, 0.16862746f);
    public Color NormalColor = new Color(0.39607844f, 0.60784316f, 0.8980392f);
    public Color StandBy = new Color(0.9411765f, 0.73333335f, 0.28235295f);
    public Color NormalScreenColor = new Color(0.6627451f, 0.7490196f,0.91764706f);

    /// <summary>
    /// These flags choose how DelayedColliderOn readies a ball once it is clear of the cannon.
    /// </summary>
    public bool sportIsGolf;
    public bool sportIsStreetBasketball;

    public bool Volleyball;
    
    bool shooting = false;//Check if is currently shooting to prevent two bals at same time

    public bool ballLaunched = false;//Check if any ball has been launched

    /// <summary>
    /// The front of the queue is the next ball to fire, and the one that ShowBall raises.
    /// </summary>
    Queue<GameObject> Balls = new Queue<GameObject>();

    float maxTime;

    float tempCannonMinRotation;
    float tempCannonMaxRotation;

    bool isSuddenDeath = false;

    /// <summary>
    /// Barrel angle in degrees. OnShoot launches at rotation minus 90, so a rotation of 0 fires
    /// straight down.
    /// </summary>
    float rotation;

    SpriteRenderer currentScreenImage;

    Animator animator;

    /// <summary>
    /// Children of base/Screen: indexes 2, 1 and 0 show at counts 3, 2 and 1, index 3 shows at 0,
    /// and index 5 is the queued-ball icon.
    /// </summary>
    SpriteRenderer[] screenImages;

    Vector3 target = Vector3.zero;

    Vector3 rotationPoint;

    /// <summary>
    /// True while the Volleyball waypoints are raised by 200 units.
    /// </summary>
    bool waypointsUp;

    public void Start()
    {
        // Each lookup is skipped once done, so calling the public Start again keeps the cached
        // references.
        if(animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if(screenImages == null)
        {
            // Needs a child at base/Screen; that sprite becomes Screen, and its children become
            // screenImages.
            Transform tempParent = transform.Find("base/Screen");
            Screen = tempParent.GetComponent<SpriteRenderer>();
            screenImages = new SpriteRenderer[tempParent.childCount];

            for(int i = 0; i< tempParent.childCount;i++)
            {
                screenImages[i] = tempParent.GetChild(i).GetComponent<SpriteRenderer>();
            }

            currentScreenImage = null;
        }

        if(leds == null)
        {
            int index = 0;
            Transform baseTransform = transform.Find("base");
            // The four slots are filled, in child order, with the direct children of base named
            // Led.
            leds = new SpriteRenderer[4];
            for (int i  = 0; i < baseTransform.childCount; i++)
            {
                if(baseTransform.GetChild(i).name == "Led" )
                {
                    leds[index] = baseTransform.GetChild(i).GetComponent<SpriteRenderer>();
                    index++;
                }
            }
        }
        if (cannonGlow == null)
        {
            cannonGlow = point.transform.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>(); ;
        }

        rotationPoint = point.transform.position;
        maxTime = TimeBetweenShots;

        // Adds this launcher to the triggers list of the Plane component on the same object;
        // OnWaypointReached is its IWaypointTrigger entry point.
        GetComponent<Plane>().triggers.Add(this);

        // Picks a random sweep direction and start angle. The int Range(0, 15) excludes 15, so the
        // first timer shot comes after 0 to 1.4 seconds, in tenths.
        rotateNeg = UnityEngine.Random.Range(0, 2) == 0;
        rotation  = UnityEngine.Random.Range(CannonMinRotation , CannonMaxRotation);

        timer = UnityEngine.Random.Range(0, 15) / 10f;

        // Remembers the starting mode, because ClearQueue and SuddenDeathStart later switch to the
        // timer.
        if (!UseTimerInsteadOfWaypoints)
        {
            wasUsingWaypoints = true;
        }

        // A rotation of 180 gives a launch angle of 90, straight up. Setting waypointsUp to false
        // lets Update raise the waypoints while the queue is empty.
        if (Volleyball)
        {
            rotation = 180f;
            waypointsUp = false;
        }
        delayedStarted = false;
    }

    /// <summary>
    /// True during the sudden-death countdown; it blocks timer shots and hides the ball icon.
    /// </summary>
    bool wait;

    bool wasUsingWaypoints;

    public void Update()
    {
        // The children of the parent's first child drop 200 units while balls are queued and rise
        // again when the queue is empty outside sudden death. waypointsUp makes each move happen
        // once per change.
        if(Volleyball)
        {
            if(Balls.Count > 0 && waypointsUp)
            {
                foreach(Transform child in gameObject.transform.parent.GetChild(0))
                {
                    child.position -= new Vector3(0 , 200, 0);
                }
                waypointsUp = false;
            }
            if (Balls.Count <= 0 && !isSuddenDeath && !waypointsUp)
            {
                foreach (Transform child in gameObject.transform.parent.GetChild(0))
                {
                    child.position += new Vector3(0, 200, 0);
                }
                waypointsUp = true;
            }
        }
        timer -= Time.deltaTime;
        if (isSuddenDeath && Balls.Count <= 0)
        {
            SuddenDeathEnd();
        }

        // OnTimerEnd runs every frame while the timer is at or below zero, until it can arm a shot
        // and reload the timer.
        if (UseTimerInsteadOfWaypoints && timer <= 0)
        {
            OnTimerEnd();
        }

        if (!isSuddenDeath && Balls.Count > 0 && !wait)
        {
            ShowBallIcon(true);
        }
        else { ShowBallIcon(false); }

        // Releases the shooting flag once the timer has run more than a second past zero with no
        // timer shot reloading it.
        if(UseTimerInsteadOfWaypoints && timer < -1)
        {
            shooting = false;
        }

        #region Rotate
        if (point == null) return;
        // Outside sudden death the sweep freezes while a shot is armed, so the ball leaves at the
        // angle held when the cannon armed. In sudden death, aiming continues.
        if (shooting && !isSuddenDeath) return;
        RotateCannon();
        #endregion 
    }

    /// <summary>
    /// Calls stack: two calls give four times the animator speed and 2.25 times the force, and
    /// nothing here undoes them.
    /// </summary>
    public void SpeedUpSuddenDeath()
    {
        animator.speed = 2;
        CannonShootForce *= 1.50f;
    }

    public void AddToLaunchQueue(GameObject ball)
    {
        // The ball stays frozen and out of collisions until LaunchBall and DelayedColliderOn
        // restore it.
        ball.GetComponent<Collider2D>().enabled = false;
        ball.layer = LayerMask.NameToLayer("NoFootball");
        
        ball.GetComponent<Rigidbody2D>().isKinematic = true;

        var localPos = Vector3.zero;
        localPos.y -= 25;

        ball.transform.parent = LaunchPositionObject.transform;
        ball.transform.localPosition = localPos;

        // Sorting order is -11 while the ball is queued; ShowBall lifts the front ball to -4, and
        // DelayedColliderOn sets 2 after launch.
        ball.GetComponent<Football>().SetSortingOrder(-11);

        Balls.Enqueue(ball);

    }

    public void OnWaypointReached()
    {
        if (Balls.Count > 0 && !shooting && !UseTimerInsteadOfWaypoints)
        {
            StartBallShooting();
        }
    }
    public void OnTimerEnd()
    {
        // Also blocked by the countdown. The timer reloads before arming, so the next shot waits
        // TimeBetweenShots.
        if(Balls.Count > 0 && !shooting && !wait)
        {
            timer = TimeBetweenShots;
            StartBallShooting();
        }
    }

    void ShowBallIcon(bool show)
    {
        if (screenImages != null && screenImages.Length > 5)
        {
            screenImages[5].enabled = show;
        }
    }

    public IEnumerator OnShoot()
    {
        // Outside sudden death, the shot waits a random 0 to 0.5 seconds. If ClearQueue clears
        // ShootingCoroutineStarted in that window, the coroutine exits without firing.
        if(!isSuddenDeath)
        {
            ShootingCoroutineStarted = true;
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.5f));
            if(!ShootingCoroutineStarted)
            {
                yield break;
            }
            ShootingCoroutineStarted = false;
        }
        if (Balls.Count > 0)
        {
            animator.SetTrigger("fire");
            // Example: a rotation of 20 gives an angle of -70 and a direction of about (0.34,
            // -0.94).
            direction = Vector2FromAngle(rotation - 90f);
            direction.Normalize();
            if (UseRecoil)
                GetComponent<Rigidbody2D>().velocity += -direction * 50;

            LaunchBall();
            // Clearing the flag lets the next waypoint or timer arm again, and restarts the sweep.
            shooting = false;

            if(Balls.Count <= 0)
            {
                animator.SetTrigger("end");
            }

            ballLaunched = true;

        }
        else
        {
            shooting = false;

            animator.SetTrigger("end");
        }

    }

    void StartBallShooting()
    {
        // Only arms the cannon: the flag stops the sweep and blocks further triggers, and the
        // actual firing happens in OnShoot.
        shooting = true;
        animator.SetTrigger("arm");

    }

    void LaunchBall()
    {
        if (Balls.Count > 0)
        {
            GameObject ball = Balls.Dequeue();

            ball.transform.parent = null;
            ball.GetComponent<Rigidbody2D>().isKinematic = false;
            // Example: a rotation of 0 with a force of 250 gives a velocity of (0, -250).
            ball.GetComponent<Rigidbody2D>().velocity = direction * CannonShootForce;
            // The collider turns on at once, but the ball stays on the NoFootball layer until
            // DelayedColliderOn moves it.
            ball.GetComponent<Collider2D>().enabled = true;

            StartCoroutine(DelayedColliderOn(ball.GetComponent<Collider2D>()));

            ball.GetComponent<Football>().OnLaunchBall();
        }
    }

    public void ClearQueue()
    {
        // Only the waiting balls leave the queue; they stay parented and frozen under the launch
        // point.
        Balls.Clear();

        SuddenDeathEnd();
        shooting = false;
        ballLaunched = false;

        wait = false;

        if (wasUsingWaypoints)
        {
            UseTimerInsteadOfWaypoints = true;

        }

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        // Outside Idle, the "end" trigger is set; in Idle, all triggers are cleared so that none
        // fires later.
        if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            animator.SetTrigger("end");
            animator.ResetTrigger("arm");
            animator.ResetTrigger("fire");
        }
        else
        {
            animator.ResetTrigger("end");
            animator.ResetTrigger("arm");
            animator.ResetTrigger("fire");
        }

        // Cancels an OnShoot that is still in its random wait.
        if (ShootingCoroutineStarted)
        {
            ShootingCoroutineStarted = false;
        }
    }

    public void ResetTimer()
    {
        TimeBetweenShots = maxTime;
    }

    void RotateCannon()
    {
        // The sweep moves 0.2 degrees per frame, so its speed depends on frame rate: from -20 to
        // 20 takes 200 frames, about 3.3 seconds at 60 fps. The limit check runs before the step,
        // so the angle can pass a limit by 0.2. A Volleyball barrel that starts at 180, above a
        // limit of 20, first sweeps down into range.
        if (Volleyball)
        {
            if (rotation > CannonMaxRotation)
            {
                rotateNeg = true;
            }
            else if (rotation < CannonMinRotation)
            {
                rotateNeg = false;

            }

            if (rotateNeg)
            {
                rotation -= 0.2f; ;
            }
            else
            {
                rotation += 0.2f;
            }
        }
        else if (isSuddenDeath)
        {
            Vector3 diference = target - new Vector3 (point.transform.parent.position.x, point.transform.parent.position.y, 0);
            // Adding 90 matches the barrel, whose rotation of 0 points down: a target straight
            // below gives an Atan2 of -90 and a rotation of 0. Results run from -90 to 270, and
            // the clamp works on those raw values.
            rotation = Mathf.Atan2(diference.y, diference.x) * Mathf.Rad2Deg + 90;
            
            if (UseRestrictedArcOnSuddenDeath)
            {
                if (rotation > CannonMaxRotationSuddenDeath)
                {
                    rotation = CannonMaxRotationSuddenDeath;
                }
                else if (rotation < CannonMinRotationSuddenDeath)
                {
                    rotation = CannonMinRotationSuddenDeath;
                }
            }
        }
        else
        {

            if (rotation > CannonMaxRotation)
            {
                rotateNeg = true;
            }
            else if (rotation < CannonMinRotation)
            {
                rotateNeg = false;

            }

            if (rotateNeg)
            {
                rotation -= 0.2f; ;
            }
            else
            {
                rotation += 0.2f;
            }

        }
        point.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
    }
    public Vector2 Vector2FromAngle(float a)
    {
        a *= Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
    }

    public void HideBall()
    {
    }

    public void ShowBall()
    {
        if(Balls.Count > 0)
        {
            Balls.Peek().GetComponent<Football>().SetSortingOrder(-4);
        }
    }
    SpriteRenderer[] leds;
    SpriteRenderer Screen;
    SpriteRenderer cannonGlow;

    public void StartDelayedSuddenDeath(float seconds)
    {
        // Unity cannot start a coroutine on an inactive object, so the countdown is skipped in
        // that case.
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(DelayedSuddenDeath(seconds));
        }
    }

    bool delayedStarted = false;
    IEnumerator DelayedSuddenDeath(float seconds)
    {
        delayedStarted = true;

        wait = true;

        float time = seconds;

        // The count is the remaining time truncated to an int, and lastInterval starts at 100 so
        // the first frame always counts as a change. With 4 seconds: just under 4 gives 3
        // (StandBy, image 2), then 2 and 1, then 0 with the sudden-death colours for the final
        // second.
        int interval = -1;
        int lastInterval = 100;

        while (time > 0)
        {
            time -= Time.deltaTime;
            interval = (int)time;
            if (lastInterval != interval)
            {
                lastInterval = interval;
                if (currentScreenImage != null)
                {
                    currentScreenImage.enabled = false;
                }

                currentScreenImage = null;


                if (interval == 3)
                {
                    Screen.color = StandBy;
                    SetLedColor(StandBy);
                    cannonGlow.color = StandBy;

                    currentScreenImage = screenImages[2];
                }
                else if (interval == 2)
                {
                    currentScreenImage = screenImages[1];
                }
                else if (interval == 1)
                {
                    currentScreenImage = screenImages[0];

                }
                else if (interval == 0)
                {
                    currentScreenImage = screenImages[3];

                Screen.color = SuddenDeathColor;
                    SetLedColor(SuddenDeathColor);
                    cannonGlow.color = SuddenDeathColor;

                }


                if (currentScreenImage != null)
                {
                    currentScreenImage.enabled = true;
                }

            }
            yield return null;
        }
        delayedStarted = false;
        SuddenDeathStart();
        yield return null;
    }

    public void SuddenDeathStart(Vector3 target)
    {
        if(wasUsingWaypoints)
        {
            UseTimerInsteadOfWaypoints = true;
        }

        isSuddenDeath = true;

        // RotateCannon aims at this point every frame until SuddenDeathEnd.
        this.target = target;

        wait = false;
    }
    public void SuddenDeathStart()
    {
        SuddenDeathStart(SuddenDeathTarget);        
    }
    void SuddenDeathEnd()
    {
        wait = false;

        isSuddenDeath = false;

        // Hides every screen sprite, including the ball icon; Update shows the icon again next
        // frame if balls are waiting.
        if (screenImages != null)
        {
            foreach (SpriteRenderer renderer in screenImages)
            {
                renderer.enabled = false;
            }
        }
        currentScreenImage = null;

        SetLedColor(NormalColor);
        if (Screen != null)
        {
            Screen.color = NormalScreenColor;
        }
        if (cannonGlow != null)
        {
            Color tempColor = NormalColor;
            tempColor.a = 0;
            cannonGlow.color = tempColor;
            cannonGlow.enabled = false;
        }
    }

    void SetLedColor(Color color)
    {
        // Does nothing before Start has built leds.
        if (leds == null || leds.Length == 0)
        {
            return;
        }

        for(int i = 0; i < leds.Length; i++)
        {
            leds[i].color = color;
        }
    }

    public void LightsOn()
    {
        LaunchPositionObject.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
        LaunchPositionObject.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = true;
    }

    public void LightsOff()
    {
        LaunchPositionObject.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        LaunchPositionObject.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
    }

    public bool HasBalls()
    {
        if(Balls != null)
        {
            return Balls.Count > 0;
        }
        return false;
    }

    public bool DelayedStarted()
    {
        return delayedStarted;
    }

    bool ShootingCoroutineStarted = false;
    IEnumerator DelayedColliderOn(Collider2D collider)
    {
        //Wait until ball is 40 away to turn on collision with enemies

        while (Vector2.Distance(collider.transform.position,transform.position) < 40)
        {
            yield return null;
        }

        // Street basketball balls get white trail, background and glow, lastTouchedPlayer 0 and
        // the UntaggedBall tag. Golf balls move to the GolfBall layer and turn white. All others
        // move to the Football layer.
        if (sportIsStreetBasketball)
        {
            collider.gameObject.GetComponent<StreetBasketballBehaviour>().SetTrailColor(Color.white, Color.white);
            collider.gameObject.GetComponent<StreetBasketballBehaviour>().lastTouchedPlayer = 0;

            collider.gameObject.GetComponent<StreetBasketballBehaviour>().ballBg.color = Color.white;
            collider.gameObject.GetComponent<StreetBasketballBehaviour>().glow.color = Color.white;

            collider.gameObject.tag = "UntaggedBall";
        }
        else if (sportIsGolf)
        {
            collider.gameObject.layer = LayerMask.NameToLayer("GolfBall");
            collider.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            collider.gameObject.GetComponent<GolfBall>().SetTrailColor(Color.white, Color.white);
        }
        else
        {
            collider.gameObject.layer = LayerMask.NameToLayer("Football");
        }

        yield return new WaitForSeconds(0.1f);
        // Every ball, whatever the sport, needs a Football component, both here and in
        // AddToLaunchQueue.
        collider.GetComponent<Football>().SetSortingOrder(2);
    }
}
