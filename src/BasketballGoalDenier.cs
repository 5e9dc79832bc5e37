/*
 * Finds and caches the parent's 3D Collider in Start when none is set.
 */
using UnityEngine;

public class BasketballGoalDenier : MonoBehaviour {

    Collider goal;

	// Use this for initialization
	void Start () {

		if (goal == null) {
			goal = transform.parent.GetComponent<Collider> ();
		}

	}
	void OnTriggerEnter(Collider other)
	{
	}
}
