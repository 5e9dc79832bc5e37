/*
 * Shows the first sprite whose name contains "_" followed by the id. For example, id 3 matches
 * "_3" but also "_31". With no match, the image stays as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeImageSelector : MonoBehaviour {

    public Sprite[] images;

    public void SetImage(int id)
    {
        foreach (Sprite image in images)
        {
            if (image.name.Contains("_" + id))
            {
                GetComponent<Image>().sprite = image;
                GetComponent<Image>().enabled = true;
                break;
            }
        }
        
    }
}
