/*
 * Runs a ticket bubble that shoots upward with a random impulse while growing along ScaleEasing,
 * and keeps its motion across disable and enable. Update records the velocity and local position
 * every frame. The first OnEnable starts Emerge. Later ones either restore the recorded motion or
 * destroy the bubble if Pop has run.
 */
using UnityEngine;
using System.Collections;

public class TicketBubbleScript : MonoBehaviour {

    [SerializeField]
    AnimationCurve ScaleEasing;

    int id;
    bool emerged;
    bool popped = false;

    Vector3 oldPosition = Vector3.zero;
    Vector2 oldVelocity = Vector2.zero;

    void OnEnable()
    {
        if (!emerged)
        {
            // Tags the running Emerge so that a newer one makes an older loop stop before it
            // touches scale or force.
            id++;
            StartCoroutine(Emerge(id));
        }
        else
        {
            if (!popped)
            {
                StartCoroutine(SetData());
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

	// Update is called once per frame
	void Update () {
        oldVelocity = this.GetComponent<Rigidbody2D>().velocity;
        oldPosition = this.transform.localPosition;
	}

    public void Pop()
    {
        // Hides children 0 and 1 and shows child 2. The EventTrigger is turned off so the bubble
        // stops taking input.
        this.transform.GetChild(0).gameObject.SetActive(false);
        this.transform.GetChild(1).gameObject.SetActive(false);
        this.transform.GetChild(2).gameObject.SetActive(true);
        popped = true;
        GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
    }

    IEnumerator Emerge(int emergeId)
    {
        Vector2 push = new Vector2(Random.Range(-0.5f, 0.5f), 1);
        this.GetComponent<Rigidbody2D>().AddForce(push * Random.Range(100.0f, 150.0f) * this.GetComponent<Rigidbody2D>().mass, ForceMode2D.Impulse);
        float time = 1.0f;
        float passedTime = 0.0f;
        float scale = 0;

        emerged = true;

        while (passedTime < time && id == emergeId)
        {
            passedTime += Time.deltaTime;
            scale = ScaleEasing.Evaluate(passedTime / time);
            this.transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
        if (id == emergeId)
        {
            this.transform.localScale = new Vector3(1, 1, 1);
            // Ends with a push opposite the first one at strength 25, against 100–150 at the
            // start, which cuts the remaining rise.
            this.GetComponent<Rigidbody2D>().AddForce(-push * 25.0f * this.GetComponent<Rigidbody2D>().mass, ForceMode2D.Impulse);
        }
        yield break;
    }

    IEnumerator SetData()
    {
        // Applies the motion that Update recorded before the disable, at the end of the frame in
        // which the bubble is enabled again.
        yield return new WaitForEndOfFrame();
        this.GetComponent<Rigidbody2D>().velocity = oldVelocity;
        this.transform.localPosition = oldPosition;
        yield break;
    }
}
