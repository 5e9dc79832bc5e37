/*
 * Timed bomb that explodes after five seconds, or at once when it touches a player part, and plays
 * a landing sound on hard ground hits. Both paths end in Explode(bool), where the exploded flag
 * keeps it to one blast per bomb; the blast pushes bodies through BallForceExplosion, spawns the
 * Explosion prefab at the bomb and destroys the bomb.
 */
using UnityEngine;

public class BombLogic : MonoBehaviour {
    public Sprite HalloweenBomb;
	public GameObject Explosion;

	bool exploded;

    float _groundTimer;

	void Start() {

        if (EventDates.IsHalloween())
        {
            GetComponent<SpriteRenderer>().sprite = HalloweenBomb;
        }

        // Invoke can only call the parameterless overload, which forwards to Explode(false).
        Invoke ("Explode", 5);



	}

	void Update () {
        _groundTimer -= Time.deltaTime;
	}

	void OnCollisionEnter2D (Collision2D other) {
		if (other.gameObject.tag == "Helmet" || other.gameObject.tag == "Body" || other.gameObject.tag == "Tyre" || other.gameObject.tag == "Part") {
			Explode (true);
		}
        else if(other.gameObject.tag == "Ground")
        {
            // The timer is reset to 0.2 seconds after each check, so ground contacts produce at
            // most one sound check per 0.2 seconds.
            if (_groundTimer <= 0.0f)
            {
                Rigidbody2D otherBody = other.gameObject.GetComponent<Rigidbody2D>();
                Vector2 relativeVelocity = otherBody.velocity - GetComponent<Rigidbody2D>().velocity;
                float relativeSpeedSquared = relativeVelocity.magnitude * relativeVelocity.magnitude;
                float massCombined = otherBody.mass + GetComponent<Rigidbody2D>().mass;
                // Relative speed squared times combined mass; for example, speed 100 with mass 100
                // gives exactly 1,000,000, which fails the strict check below.
                float energy = relativeSpeedSquared * massCombined;

                if (energy > 1000000)
                {
                    SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "Bigball2_1", "Bigball2_2" }, 0.5f, 1.0f);
                }

                _groundTimer = 0.2f;
            }
        }
	}

	void Explode () {
		Explode (false);
	}

	void Explode (bool hitPlayer) {
		if (exploded)
			return;

		if (hitPlayer) {
			SingletonBase<AudioManager>.Instance.FXPlayOneShot ("mine_explosion3", 0.8f, 0.7f);
            if(EventDates.IsHalloween())
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("witch_laugh", Random.Range(0.6f, 0.8f), Random.Range(0.8f, 1.1f));
            }
		} else {
			SingletonBase<AudioManager>.Instance.FXPlayOneShot ("mine_explosion3", 0.5f, 0.8f);
		}

		GetComponent<BallForceExplosion> ().ForceExplode (5000);
		GameObject explosion = Instantiate (Explosion);

		explosion.transform.position = transform.position;

		Destroy (gameObject);

		exploded = true;
	}
}
