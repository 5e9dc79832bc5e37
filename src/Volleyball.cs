/*
 * Turns car contacts into steered ball launches and applies speed-based drag on every physics
 * step. It also plays impact sounds and shows a timed score effect. OnCollisionEnter2D works out
 * where the ball met the car and picks an angle from a per-player table in the car's local frame.
 * It turns that angle into a world direction, mixes in a position-based pull and applies one
 * impulse. It then sets t, which FixedUpdate counts down and which blocks further impulses for 0.2
 * s. The physics body, AddedVelocity and the sound timers come from the Football base class.
 */
using System.Collections.Generic;
using UnityEngine;

public class Volleyball : Football {
    public float ExtraForce = 250;
    
    [SerializeField]
    private GameObject PowerEffect;
    [SerializeField]
    private GameObject ScoreEffect;

    /// <summary>
    /// Holds score effect instances in creation order. HideScoreEffect destroys from the front,
    /// which matches the fixed 5 s delay that each ShowScoreEffect schedules.
    /// </summary>
    private List<GameObject> activeEffect = new List<GameObject>();
    private GameObject activePowerHit = null;
    /// <summary>
    /// Seconds left in the lockout after a hit. It is set to 0.2 after a boost impulse and counted
    /// down in FixedUpdate, and a new boost applies only once it is at or below zero.
    /// </summary>
    private float t;
    private int lastPlayer = 0;
    private int samePlayerHits = 0;

    public Volleyball():base() {
        // FixedUpdate adds AddedVelocity on every step, so it starts at zero.
        AddedVelocity = Vector2.zero;
    }

    private void FixedUpdate() {
        // Limit the amount of times the ball gets super boost (prevent more then 1 per jump):
        if( t > 0 ) {
            t -= Time.fixedDeltaTime;
            // This test runs after the subtraction. AddedVelocity is forced to zero on every step
            // that still leaves time on t; on the step where t reaches zero, and afterwards, it is
            // left alone.
            if (t > 0) {
                AddedVelocity = Vector2.zero;
            }
        }

        // Add some backwards and updwards force in correlation with the ball's speed:
        Vector2 dirBackwards = Vector2.zero;
        dirBackwards = _rigidBody2D.velocity;
        dirBackwards.y = 0f;
        // This linear term works on x only and opposes 2% of horizontal speed; vx 100 gives -2.
        dirBackwards.x *= -0.02f;
        Vector2 dirCurve = Vector2.zero;
        // Quadratic term per axis, v*v/1000, which is always positive until the two lines below
        // set it against the motion. vx 100 gives -10 and vy -50 gives +2.5.
        dirCurve.x = _rigidBody2D.velocity.x * (_rigidBody2D.velocity.x / 1000f);
        dirCurve.y = _rigidBody2D.velocity.y * (_rigidBody2D.velocity.y / 1000f);
        if( _rigidBody2D.velocity.x > 0f ) { dirCurve.x *= -1f; }
        if( _rigidBody2D.velocity.y > 0f ) { dirCurve.y *= -1f; }
        // Multiplying by mass makes the resulting acceleration independent of ball mass. With vx
        // 100, the x acceleration is -12 plus AddedVelocity.x.
        _rigidBody2D.AddForce( (AddedVelocity + dirBackwards + dirCurve) * _rigidBody2D.mass, ForceMode2D.Force );
    }

    protected override void OnCollisionEnter2D( Collision2D collision ) {
        GameObject other = collision.gameObject;
        Rigidbody2D bodyOther = other.GetComponent<Rigidbody2D>();
        // Colliders without a Rigidbody2D get no sound and no launch, because the impact math
        // needs the other body's velocity.
        if( bodyOther == null ) {
            return;
        }

        CarBehavior carOther = other.GetComponentInParent<CarBehavior>();

        if( carOther == null ) {
            carOther = other.transform.parent.GetComponentInParent<CarBehavior>();
        }

        Vector2 ballVel = Vector2.zero;
        ballVel = _rigidBody2D.velocity;

        // Relative velocity of the other body against the ball. Its squared length times the
        // combined mass gives collisionForce: speed 100 with mass 150 gives 1,500,000, above the
        // kick threshold of 1,000,000.
        Vector2 impactVelocity = bodyOther.velocity - ballVel;
        float impactVelocitySquared = impactVelocity.magnitude * impactVelocity.magnitude;
        float totalMass = bodyOther.mass + _rigidBody2D.mass;
        if( carOther != null ) {
            // When a car was found, the car's totalMass replaces the mass of the single collider
            // body.
            totalMass = carOther.totalMass + _rigidBody2D.mass;
        }
        float collisionForce = impactVelocitySquared * totalMass;
        float collisionVolume = GetVolumeFromImpactVelocity( impactVelocity );

        // Do SFX and pressure force related to the player:
        if( other.CompareTag( "Body" ) || other.CompareTag( "InvisibleTyre" ) || other.CompareTag( "Helmet" ) || other.CompareTag( "Part" ) || other.CompareTag( "Turret" ) || other.CompareTag( "Tyre" ) ) {
            ShowPowerHit();

            // Plays the kick sound only for hard hits and only when _shoeTimer is at or below
            // zero; the volume follows the relative speed.
            if( _shoeTimer <= 0 && collisionForce > 1000000.0f ) {
                AudioManager.Instance.PlayRandomFXOneShot( new[] { "Football_Kick1", "Football_Kick2" }, collisionVolume );

                _shoeTimer = 0.2f;
            }

            // Determine the direction:
            float carVelY = Mathf.Abs(carOther.Body.velocity.y);
            bool ballAboveCar = false;
            bool ballBetweenCarAndTarget = false;
            bool ballHitMidCar = false;
            bool ballHitFrontOfCar = false;
            bool ballHitBackOfCar = false;
            bool carDefending = false;
            bool carIsUpsideDown = false;

            // Calculate if ball is hitting the front or back of the car:
            float carAngle = carOther.Body.rotation; // -180 to 180
            // Folds any rotation into 0..360 by magnitude. Both -120 and 120 give 120 and count as
            // upside down, while 45 and -45 give 45 and count as upright.
            carAngle = Mathf.Abs( carAngle % 360 ); // 0 to 360
            if( carAngle > 90 && carAngle < 270 ) {
                carIsUpsideDown = true;
            }else {
                carIsUpsideDown = false;
            }

            ballAboveCar = (transform.position.y > carOther.Body.transform.position.y);
            // For player 1 the front is toward +x, and for player 2 toward -x. carDefending marks
            // player 1's car at x < 0 or player 2's car at x > 0.
            if( carOther.GetPlayer() == 1 ) {
                ballBetweenCarAndTarget = (transform.position.x > carOther.Body.transform.position.x);
                if( carOther.Body.transform.position.x < 0) {
                    carDefending = true;
                }else {
                    carDefending = false;
                }
            }else {
                ballBetweenCarAndTarget = (transform.position.x < carOther.Body.transform.position.x);
                if( carOther.Body.transform.position.x > 0 ) {
                    carDefending = true;
                }else {
                    carDefending = false;
                }
            }

            if( ballBetweenCarAndTarget ) {
                ballHitFrontOfCar = true;
                ballHitBackOfCar = false;
            }else {
                ballHitFrontOfCar = false;
                ballHitBackOfCar = true;
            }
            // Upside down swaps front and back, so a ball at higher x than player 1's flipped car
            // counts as a back hit.
            if( carIsUpsideDown == true ) {
                ballHitFrontOfCar = !ballHitFrontOfCar;
                ballHitBackOfCar = !ballHitBackOfCar;
            }

            // Compares the distances of ball and car from x = 0. A ball at 12 and a car at 20 give
            // 8, which is under 10 and counts as a mid hit.
            float differenceX = Mathf.Abs( Mathf.Abs( transform.position.x ) - Mathf.Abs( carOther.Body.transform.position.x ) );
            ballHitMidCar = differenceX < 10f;
            // Upright cars get a wider mid zone of 15 for back hits, so a back hit at 12 also
            // counts as mid. Both player branches apply the same rule.
            if( carIsUpsideDown == false && ballHitMidCar == false ) {
                if( carOther.GetPlayer() == 1 ) {
                    if( ballHitBackOfCar && differenceX < 15f ) {
                        ballHitMidCar = true;
                    }
                }else {
                    if( ballHitBackOfCar && differenceX < 15f ) {
                        ballHitMidCar = true;
                    }
                }
            }

            // Calculate the angle:
            Vector2 direction = new Vector2( 0f, 1f );
            float angleDeg = 0;

            if( carOther.GetPlayer() == 1 ) {
                angleDeg = GetAngleForP1V2( ballAboveCar, ballBetweenCarAndTarget, ballHitMidCar, ballHitFrontOfCar, ballHitBackOfCar, carDefending, carIsUpsideDown );
                // The table angle is in the car's local frame. The body's transform turns (cos,
                // sin) into world space, so 90 means the car's own up and follows its tilt.
                float angle = angleDeg * Mathf.Deg2Rad;
                direction = new Vector2( Mathf.Cos( angle ), Mathf.Sin( angle ) );
                direction = carOther.Body.transform.TransformDirection( direction );
            }
            if( carOther.GetPlayer() == 2 ) {
                angleDeg = GetAngleForP2V2( ballAboveCar, ballBetweenCarAndTarget, ballHitMidCar, ballHitFrontOfCar, ballHitBackOfCar, carDefending, carIsUpsideDown );
                float angle = angleDeg * Mathf.Deg2Rad;
                direction = new Vector2( Mathf.Cos( angle ), Mathf.Sin( angle ) );
                direction = carOther.Body.transform.TransformDirection( direction );
            }

            // Calculate the force:
            float force = 100000 / (carVelY * carOther.totalMass);
            if( force < 0.01f ) {
                force = 0f;
            }
            if( force > 1f ) {
                force = 1f;
            }

            // Add the forces, if not yet triggered:
            if( t <= 0 ) {
                // Boost up when hitting:
                Vector3 val = new Vector3( 0f, 0f, 0f );
                val.y = 150;
                val.x = Mathf.Abs(carOther.Body.transform.position.x);
                if( val.x < 1f ) {
                    val.x = 1f;
                }
                // The upward pull shrinks as the car rises and grows near x = 0. A car at x 30, y
                // 50 gives 200 + 10 - 50 = 160, and |x| is floored at 1 so 300 / x stays finite.
                val.y = 200f + 300f / val.x - carOther.Body.transform.position.y;
                val.x = 0f;

                // When player 1's car is on the +x side, or near the centre and above y 150, the
                // pull also points toward car x + 50. Past x 10 the pull is purely horizontal, and
                // player 2 mirrors all of this.
                if( ( carOther.GetPlayer() == 1 && ( (carOther.Body.transform.position.x > -10f && carOther.Body.transform.position.y > 150) || carOther.Body.transform.position.x > 0 ) ) ) {
                    val.x = carOther.Body.transform.position.x + 50f;
                    if( carOther.Body.transform.position.x > 10 ) {
                        val.y = 0f;
                    }
                }else if( carOther.GetPlayer() == 2 && ( (carOther.Body.transform.position.x < 10 && carOther.Body.transform.position.y > 150) || carOther.Body.transform.position.x < 0 ) ) {
                    val.x = carOther.Body.transform.position.x - 50f;
                    if( carOther.Body.transform.position.x < -10f ) {
                        val.y = 0f;
                    }
                }

                // Only the direction of val matters. It is added to the angle direction at a
                // quarter weight and the sum is normalised again.
                val.Normalize();
                bool isLeft = _rigidBody2D.velocity.x < 0f;
                bool isBelow = _rigidBody2D.velocity.y < 0f;
                // Keeps the sign of each velocity component but takes the square root of its size.
                // (100, -49) becomes (10, -7), so little incoming speed survives into the launch.
                Vector2 reducedVelocity = new Vector2( Mathf.Sqrt( Mathf.Abs( _rigidBody2D.velocity.x ) ), Mathf.Sqrt( Mathf.Abs( _rigidBody2D.velocity.y ) ) );
                if( isLeft == true ) { reducedVelocity.x *= -1f; }
                if( isBelow == true ) { reducedVelocity.y *= -1f; }

                _rigidBody2D.velocity = reducedVelocity;
                direction += (Vector2)val * 0.25f;
                direction.Normalize();
                // Unit direction times mass times (1 + 0.75 * force), so a full-force hit gives
                // 1.75 times the ball mass before scaling.
                Vector2 addedForce = (direction * _rigidBody2D.mass) + (force * 0.75f * _rigidBody2D.mass * direction);
                // Scales the impulse by the car's time since its last jump. It rises from 200 to
                // 300 over the first 0.05, then follows 90 * -log2(t / 2): just past 0.05 it is
                // about 479, 0.5 gives 180, 1 gives 90 and 2 gives 0. Above 2 it is 210, and above
                // 4 it is 200.
                float reversedForce = carOther._timeSinceLastJump;
                if(reversedForce > 4) {
                    reversedForce = 200;
                }else if(reversedForce > 2) {
                    reversedForce = 210;
                }else if(reversedForce < 0.05f) {
                    reversedForce = 200 + (100 * (reversedForce / 0.05f));
                }else {
                    reversedForce = 90 * -Mathf.Log(reversedForce / 2, 2);
                }
                _rigidBody2D.AddForce( addedForce * reversedForce, ForceMode2D.Impulse );
                // Starts the 0.2 s lockout, so collisions in the next 0.2 s play sounds but add no
                // impulse.
                t = 0.2f;
            }
        }else if( other.CompareTag( "FootballGoal" ) ) {
            // A goal contact plays two sounds together, and only when _poleTimer is at or below
            // zero.
            if( _poleTimer <= 0f ) {
                AudioManager.Instance.FXPlayOneShot( "Ylarima", collisionVolume, 1f, 0f, false );
                AudioManager.Instance.PlayRandomFXOneShot( new[] { "Crowd_Miss_01", "Crowd_Miss_02" }, collisionVolume );
                _poleTimer = 0.2f;
            }
        }else if( other.tag.Equals( "Ground" ) ) {
            // The ground threshold is 100 times the car-hit threshold. Relative speed 1000 with
            // combined mass 100 gives exactly 100,000,000, which fails the strict test.
            if( _groundTimer <= 0f && collisionForce > 100000000.0f ) {
                AudioManager.Instance.PlayRandomFXOneShot( new[] { "Bigball2_1", "Bigball2_2" }, collisionVolume );
                _groundTimer = 0.2f;
            }
        }
    }

    /// <summary>
    /// Divides by a different number in each speed band. 40 gives 0.5, 75 gives 0.5, 150 gives
    /// 0.75, and 200 or more clamps to 1. The value drops at each band edge: 49 gives about 0.61,
    /// while 50 gives about 0.33.
    /// </summary>
    private float GetVolumeFromImpactVelocity( Vector2 impactVelocty ) {
        float magnitude = Mathf.Abs(impactVelocty.magnitude);
        float result;
        if( magnitude < 50f ) {
            result = magnitude / 80f;
        }else if( magnitude < 100f ) {
            result = magnitude / 150f;
        }else {
            result = magnitude / 200f;
        }
        if( result > 1f ) {
            result = 1f;
        }
        return result;
    }

    #region GetAngleMethods
    /// <summary>
    /// Player 1 table: 90 for mid hits, 110 for back hits and 70 otherwise, with the ball's side of
    /// the car choosing the sign. An upside-down car flips the sign because its local up points
    /// down in the world.
    /// </summary>
    private float GetAngleForP1V2( bool ballAboveCar, bool ballBetweenCarAndTarget, bool ballHitMidCar, bool ballHitFrontOfCar, bool ballHitBackOfCar, bool carDefending, bool carIsUpsideDown ) {
        float angle = 0f;

        if(carIsUpsideDown == true ) {
            if( ballAboveCar == true ) {
                if( ballHitMidCar == true ) {
                    angle = -90f;
                }else if( ballHitBackOfCar == true ) {
                    angle = -110f;
                }else {
                    angle = -70f;
                }
            }else {
                if( ballHitMidCar == true ) {
                    angle = 90f;
                }else if( ballHitBackOfCar == true ) {
                    angle = 110f;
                }else {
                    angle = 70f;
                }
            }
        }else {
            if( ballAboveCar == true ) {
                if( ballHitMidCar == true ) {
                    angle = 90f;
                }else if( ballHitBackOfCar == true ) {
                    angle = 110f;
                }else {
                    angle = 70f;
                }
            }else {
                if( ballHitMidCar == true ) {
                    angle = -90f;
                }else if( ballHitBackOfCar == true ) {
                    angle = -110f;
                }else {
                    angle = -70f;
                }
            }
        }

        return angle;
    }

    /// <summary>
    /// A variant table that also splits upside-down cases on carDefending and uses values from 60
    /// to 135 degrees. The collision handler picks its angle through the V2 tables.
    /// </summary>
    private float GetAngleForP1( bool ballAboveCar, bool ballBetweenCarAndTarget, bool ballHitMidCar, bool ballHitFrontOfCar, bool ballHitBackOfCar, bool carDefending, bool carIsUpsideDown ) {
        float angle = 0f;

        if( carIsUpsideDown == true ) {
            if( carDefending == true ) {
                if( ballAboveCar == true ) {
                    if( ballHitMidCar == true ) {
                        angle = -100f;
                    }else if( ballHitBackOfCar == true ) {
                        angle = -135f;
                    }else {
                        angle = -90f;
                    }
                }else {
                    if( ballHitMidCar == true ) {
                        angle = 100f;
                    }else if( ballHitBackOfCar == true ) {
                        angle = 135f;
                    }else {
                        angle = 90f;
                    }
                }
            }else {
                if( ballAboveCar == true ) {
                    if( ballHitMidCar == true ) {
                        angle = -100f;
                    }else if( ballHitBackOfCar == true ) {
                        angle = -135f;
                    }else {
                        angle = -90f;
                    }
                }else {
                    if( ballHitMidCar == true ) {
                        angle = 80f;
                    }else if( ballHitBackOfCar == true ) {
                        angle = 60f;
                    }else {
                        angle = 90f;
                    }
                }
            }
        }else {
            if( ballAboveCar == true ) {
                if( ballHitMidCar == true ) {
                    angle = 80f;
                }else if( ballHitBackOfCar == true ) {
                    angle = 90f;
                }else {
                    angle = 60f;
                }
            }else {
                if( ballHitMidCar == true ) {
                    angle = -80f;
                }else if( ballHitBackOfCar == true ) {
                    angle = -90f;
                }else {
                    angle = -60f;
                }
            }
        }

        return angle;
    }

    /// <summary>
    /// Player 2 table, mirroring player 1 across the local vertical: when upright, back hits get 70
    /// and front hits 110. When upside down it keys on front hits instead, with -100 above and 70
    /// below.
    /// </summary>
    private float GetAngleForP2V2( bool ballAboveCar, bool ballBetweenCarAndTarget, bool ballHitMidCar, bool ballHitFrontOfCar, bool ballHitBackOfCar, bool carDefending, bool carIsUpsideDown ) {
        float angle = 0f;

        if( carIsUpsideDown == true ) {
            if( ballAboveCar == true ) {
                if( ballHitMidCar == true ) {
                    angle = -90f;
                }else if( ballHitFrontOfCar == true ) {
                    angle = -100f;
                }else {
                    angle = -70f;
                }
            }else {
                if( ballHitMidCar == true ) {
                    angle = 90f;
                }else if( ballHitFrontOfCar == true ) {
                    angle = 70f;
                }else {
                    angle = 110f;
                }
            }
        }else {
            if( ballAboveCar == true ) {
                if( ballHitMidCar == true ) {
                    angle = 90f;
                }else if( ballHitBackOfCar == true ) {
                    angle = 70f;
                }else {
                    angle = 110f;
                }
            }else {
                if( ballHitMidCar == true ) {
                    angle = -90f;
                }else if( ballHitBackOfCar == true ) {
                    angle = -70f;
                }else {
                    angle = -110f;
                }
            }
        }

        return angle;
    }

    /// <summary>
    /// Player 2 counterpart of GetAngleForP1, also splitting upside-down cases on carDefending.
    /// </summary>
    private float GetAngleForP2( bool ballAboveCar, bool ballBetweenCarAndTarget, bool ballHitMidCar, bool ballHitFrontOfCar, bool ballHitBackOfCar, bool carDefending, bool carIsUpsideDown ) {
        float angle = 0f;

        if( carIsUpsideDown == true ) {
            if( carDefending == true ) {
                if( ballAboveCar == true ) {
                    if( ballHitMidCar == true ) {
                        angle = -80f;
                    }else if( ballHitBackOfCar == true ) {
                        angle = -60f;
                    }else {
                        angle = -90f;
                    }
                }else {
                    if( ballHitMidCar == true ) {
                        angle = 100f;
                    }else if( ballHitBackOfCar == true ) {
                        angle = 135f;
                    }else {
                        angle = 90f;
                    }
                }
            }else {
                if( ballAboveCar == true ) {
                    if( ballHitMidCar == true ) {
                        angle = -80f;
                    }else if( ballHitBackOfCar == true ) {
                        angle = -90f;
                    }else {
                        angle = -70f;
                    }
                }else {
                    if( ballHitMidCar == true ) {
                        angle = 80f;
                    }else if( ballHitBackOfCar == true ) {
                        angle = 45f;
                    }else {
                        angle = 90f;
                    }
                }
            }
        }else {
            if( ballAboveCar == true ) {
                if( ballHitMidCar == true ) {
                    angle = 100f;
                }else if( ballHitBackOfCar == true ) {
                    angle = 90f;
                }else {
                    angle = 135f;
                }
            }else {
                if( ballHitMidCar == true ) {
                    angle = -80f;
                }else if( ballHitBackOfCar == true ) {
                    angle = -90f;
                }else {
                    angle = -45f;
                }
            }
        }

        return angle;
    }
    #endregion

    /// <summary>
    /// Each call spawns its own copy at the ball's current position and queues that copy's removal
    /// 5 s later.
    /// </summary>
    public void ShowScoreEffect() {
        GameObject newEffect = Instantiate(ScoreEffect);
        newEffect.transform.position = transform.position;
        newEffect.SetActive(true);
        activeEffect.Add(newEffect);
        Invoke("HideScoreEffect", 5f);
    }

    private void ShowPowerHit() {
    }

    /// <summary>
    /// Does nothing on an empty list. Because every delay is the same, each invoke removes the
    /// instance from the matching show call.
    /// </summary>
    private void HideScoreEffect() {
        if(activeEffect.Count > 0) {
            Destroy(activeEffect[0]);
            activeEffect.RemoveAt(0);
        }
    }

    private void HidePowerHit() {
    }

}
