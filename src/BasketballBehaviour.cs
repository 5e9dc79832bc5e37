/*
 * Keeps a ball bouncing and under a speed limit. Touching the ground, or a Helmet, Body or Tyre
 * collider, adds an upward impulse, and any frame above maxSpeed scales the velocity by 0.9.
 * SetTrailColor rebuilds the trail gradient from two colours at full opacity.
 */
using UnityEngine;

public class BasketballBehaviour : MonoBehaviour {

	public float groundForce;
	public float hitForce;
	public float maxSpeed;

	public TrailRenderer	trail;

	Rigidbody2D rb2d;

	// Use this for initialization
	void Start () {
		rb2d = GetComponent<Rigidbody2D> ();
	}
	
	// Update is called once per frame
	void Update() {

		if (rb2d.velocity.magnitude > maxSpeed) {
			// The scaling happens once per frame, so a ball at 1.5 times maxSpeed needs four
			// frames to drop below it (0.9^4 is about 0.66).
			rb2d.velocity = new Vector2( rb2d.velocity.x * 0.9f , rb2d.velocity.y * 0.9f);
		}
	}

	void OnCollisionEnter2D( Collision2D coll) {

		if (coll.collider.tag == "Ground") {
			rb2d.AddForce ( Vector3.up * groundForce , ForceMode2D.Impulse);
		}

		else if (coll.collider.tag == "Helmet" || coll.collider.tag == "Body" || coll.collider.tag == "Tyre" ) {
			rb2d.AddForce ( Vector3.up * hitForce , ForceMode2D.Impulse);
		}
	}

	public void SetTrailColor(Color c1, Color c2)
	{
		Gradient newGradient = new Gradient();

		GradientColorKey[] colorKey = new GradientColorKey[2];
		colorKey[0].color = c1;
		colorKey[0].time = 0.0f;
		colorKey[1].color = c2;
		colorKey[1].time = 1.0f;

		GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
		alphaKey[0].alpha = 1.0f;
		alphaKey[0].time = 0.0f;
		alphaKey[1].alpha = 1.0f;
		alphaKey[1].time = 1.0f;

		newGradient.SetKeys(colorKey, alphaKey);

		trail.colorGradient = newGradient;
	}
}
