/*
 * When the attached Button is clicked, closes the nearest IAPSlot on this object or its parents,
 * looked up at click time.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CloseIAPSlotButton : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => { OnCloseIAPSlotButtonOnClick(); } );
    }

    private void OnCloseIAPSlotButtonOnClick()
    {
        GetComponentInParent<IAPSlot>().CloseIAPSlot();
    }
}
