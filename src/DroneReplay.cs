/*
 * Drone button that starts a replay through the scene manager object found by name.
 */
using UnityEngine;


public class DroneReplay : MonoBehaviour {


    public void WatchReplay()
    {
        var sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        sceneManager.PlayReplay();
    }
}
