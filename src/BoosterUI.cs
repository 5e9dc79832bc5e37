/*
 * One booster card: Init and ActivateNow switch between the offering view with its ad button and
 * the active view, and ActivateNow also turns on the activation effects, which are switched off
 * whenever the card is disabled. A background tap opens BoosterManager's popup, and the button
 * raises a BoosterTryToActivate event.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterUI : MonoBehaviour
{
    [SerializeField]
    Boosters _boosterType;
    [SerializeField]
    GameObject Offering;
    [SerializeField]
    GameObject Active;
    [SerializeField]
    GameObject ActivateEffects;
    [SerializeField]
    GameObject AdButton;

    [SerializeField]
    RectTransform _mask;

    public RectTransform Mask
    {
        get
        {
            return _mask;
        }
    }

    public Boosters BoosterType
    {
        get
        {
            return _boosterType;
        }
    }

    public void Init(bool isActivated)
    {
        Active.SetActive(isActivated);
        Offering.SetActive(!isActivated);
        AdButton.SetActive(!isActivated);
        ActivateEffects.SetActive(false);
    }

    public void ActivateNow()
    {
        Active.SetActive(true);
        Offering.SetActive(false);
        ActivateEffects.SetActive(true);
        AdButton.SetActive(false);
    }

    void OnDisable()
    {
        ActivateEffects.SetActive(false);
    }

    public void OnClickBG()
    {
        SingletonBase<BoosterManager>.Instance.ShowBoosterPopup(_boosterType);
    }

    public void OnClick()
    {
        DDSportsEventManager.AddSportsEvent(DDSportsAdEvents.BoosterTryToActivate, BoosterType);
    }
}
