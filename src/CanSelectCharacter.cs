/*
 * Each frame, objectToHide is shown only when player one's chosen car is among the player's open
 * cars, and car 0 always counts as allowed; Show and Hide skip SetActive when the state already
 * matches.
 */
using UnityEngine;

public class CanSelectCharacter : MonoBehaviour {
    [SerializeField]
    GameObject objectToHide;

    void Show()
    {
        if (objectToHide.activeSelf)
        {
            return;
        }

        objectToHide.SetActive(true);
    }

    void Hide()
    {
        if(!objectToHide.activeSelf)
        {
            return;
        }

        objectToHide.SetActive(false);
    }
	// Update is called once per frame
	void Update () {

        // Car id 0 skips the ownership check and always shows the object.
        if(SingletonBase<GameManager>.Instance.matchSettings.p1Car != 0)
        {
            if(SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(SingletonBase<GameManager>.Instance.matchSettings.p1Car))
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
        else
        {
            Show();
        }
     
	}
}
