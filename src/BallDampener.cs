/*
 * Halves the velocity of any Football-tagged body that enters this trigger.
 */
using UnityEngine;

public class BallDampener : MonoBehaviour {


	void OnTriggerEnter2D(Collider2D other)
	{
        if (other.tag == "Football")
		{
			other.attachedRigidbody.velocity *= 0.5f;
		}
	}

}
