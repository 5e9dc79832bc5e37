/*
 * Tracks which Football-tagged colliders are inside this hoop trigger, and plays a chain sound
 * when a ball, helmet, body or tyre enters. Each ball is listed by only one collider of a linked
 * pair, whichever claims it first. Entries drop out once they stop touching, and DebugMode shows
 * the sprite while any ball is listed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasketballHoopCollider : MonoBehaviour {

	public List<Collider2D> balls = new List<Collider2D>();
	public BasketballHoopCollider pair;

    public bool DebugMode;

    Collider2D thisCollider;

    private void Start()
    {
        if (DebugMode)
        {
            StartCoroutine(CheckDebug());
        }

        thisCollider = GetComponent<Collider2D>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Football" || other.gameObject.tag == "Helmet"
            || other.gameObject.tag == "Body" || other.gameObject.tag == "Tyre")
        {
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new[] { "Chain_move_long1", "Chain_move_long2", "Chain_move_long2", "Chain_move_short1", "Chain_move_short2", "Chain_move_short3" },0.5f);
        }
    }

    void OnTriggerStay2D(Collider2D other)
	{
		if (other.tag == "Football") {
			// Checking the pair first keeps one ball from being counted by both colliders at once.
			if(pair != null && pair.balls.Contains(other))
				return;
			if(balls.Contains(other))
				return;

			balls.Add (other);
		}
	}


	void Update()
	{
		int i = 0;
		// The index advances only when nothing is removed, because RemoveAt shifts the next entry
		// into slot i.
		while (i < balls.Count ) {
			if(!balls[i].IsTouching(thisCollider))
				balls.RemoveAt(i);
			else
				++i;
		}

	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.tag == "Football") {
			balls.Remove(other);
		}
	}

    IEnumerator CheckDebug()
    {
        while(true)
        {
            if (balls.Count > 0)
            {
                GetComponent<SpriteRenderer>().enabled = true;
            }
            else
            {
                GetComponent<SpriteRenderer>().enabled = false;
            }
            yield return null;
        }

    }

}
