/*
 * A 2D trigger that, while a collider tagged Helmet stays inside it, marks that car as not alive
 * and has the FootballScene respawn it at SpawnLocation.
 */
using UnityEngine;

public class MotorSportsRespawner : MonoBehaviour {
    /// <summary>
    /// Found on first use and cached.
    /// </summary>
    FootballScene fs;

    public GameObject SpawnLocation;

    void OnTriggerStay2D(Collider2D Other) {
        if (Other.gameObject.tag == "Helmet") {
            if (fs == null) {
                fs = FindObjectOfType<FootballScene>();
            }
            if (fs == null) {
                Debug.Log("Couldn't find Scene!");
                return;
            }
            if (Other.transform.GetComponentInParent<CarBehavior>() != null) {
                // The alive check hands each car over only once until its alive flag is set again.
                if (Other.transform.GetComponentInParent<CarBehavior>().alive) {
                    Other.transform.GetComponentInParent<CarBehavior>().alive = false;
                    fs.CarOutOfBoundsWithNewSpawnPoint(Other.transform.parent, SpawnLocation.transform.position, Vector3.zero, false);
                }
            }
        }
    }
}
