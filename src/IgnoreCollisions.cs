/*
 * On Awake, tells 2D physics to skip contacts between this object's collider and the collider of
 * each listed object.
 */
using UnityEngine;

public class IgnoreCollisions : MonoBehaviour {

    public GameObject[] ignoreCollisionObjects;

	void Awake () {

        Collider2D col = transform.GetComponent<Collider2D>();
        if (col == null)
        {
            Debug.LogWarning("null collider");
            return;
        }

        // Null entries and objects without a collider are skipped, the latter with a warning, so
        // one bad entry does not stop the rest.
        for (int i = 0; i < ignoreCollisionObjects.Length; ++i)
        {
            if (ignoreCollisionObjects[i] == null)
            {
                continue;
            }
            Collider2D ic = ignoreCollisionObjects[i].GetComponent<Collider2D>();
            if (ic == null)
            {
                Debug.LogWarning("null collider");
                continue;
            }
            Physics2D.IgnoreCollision(col, ic);
        }
	}
}
