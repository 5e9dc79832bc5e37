/*
 * Every frame, copies indx and layer onto this object's Renderer sorting order and sorting layer.
 */
using UnityEngine;

public class testingScript : MonoBehaviour {

    public int indx;
    public string layer = "default";

    // Update is called once per frame
    void Update()
    {
        GetComponent<Renderer>().sortingOrder = indx;
        GetComponent<Renderer>().sortingLayerName = layer;
    }
}
