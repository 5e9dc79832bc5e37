/*
 * Shows and hides a special-offer panel: both of its buttons only hide it, and hiding waits half a
 * second before it deactivates the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DroneSpecialOffer : MonoBehaviour {


    public Button WatchAd;
    public Button Close;

    public DroneSpecialOffer()
    {
    }

    public void Start()
    {
        GameUI UI = FindObjectOfType<GameUI>();
        WatchAd.GetComponent<Button>().onClick.AddListener(() => Hide());
        Close.onClick.AddListener(() => Hide());
    }

    public void Show ()
    {   
        gameObject.SetActive(true);       
    }

    public void Hide ()
    {
        StartCoroutine(DelayDisable());

    }

    /// <summary>
    /// The wait keeps the panel on screen for 0.5 seconds after a click before it is turned off.
    /// </summary>
    private IEnumerator DelayDisable ()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }

}
