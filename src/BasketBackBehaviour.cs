/*
 * Plays one of two rebound sounds when a Football-tagged object hits this collider.
 */
using UnityEngine;

public class BasketBackBehaviour : MonoBehaviour {
	
	void OnCollisionEnter2D(Collision2D coll)
	{
        if (coll.gameObject.tag == "Football")
        {
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "Rebound1", "Rebound2" });
        }
	}
}
