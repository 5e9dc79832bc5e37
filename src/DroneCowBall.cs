/*
 * Cow-ball offer drone. UseCowBall requests a rewarded ad, hides all drones and calls the game
 * UI's tutorial and pause handlers. HideTutorial waits half a second, deactivates the drone, then
 * makes the tutorial call and hides the drones.
 */
using UnityEngine;
using System.Collections;

public class DroneCowBall : MonoBehaviour
{
    public void HideTutorial()
    {
        StartCoroutine(DelayDisable());
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void UseCowBall()
    {         
        SingletonBase<AdsHelper>.Instance.ShowRewardedAd("cowball", Utils.AdRewardType.UseCowBall, "CowBall", 0, null, null, string.Empty, null);
		DroneMenuHandler dh = GameObject.FindObjectOfType<DroneMenuHandler> ();
		dh.HideAllMenuItems ();
		GameObject.FindObjectOfType<GameUI> ().OnTutorialButtonClick ();
        GameObject.FindObjectOfType<GameUI>().OnClickPause();
    }

    private IEnumerator DelayDisable()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
        GameObject.FindObjectOfType<GameUI>().OnTutorialButtonClick();
        var dh = GameObject.FindObjectOfType<DroneMenuHandler>();
        dh.HideAllMenuItems();
    }
}
