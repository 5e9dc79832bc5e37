/*
 * Checkbox button for ad consent. On enable it reads IsAllowedToShowTargetedAds into its state.
 * Each click flips the state, writes it to IsConsentGivenForDataCollection when the two differ,
 * and logs a GDPR analytics event with Result set to on or off. The two check objects are the only
 * display of the state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdsAgreementToggle : MonoBehaviour
{
    [SerializeField]
    private GameObject _toggledCheck;

    [SerializeField]
    private GameObject _unToggledCheck;

    [SerializeField]
    private bool _isToggled = true;

    private void OnEnable()
    {
        Button button = GetComponent<Button>();

        if (button != null)
        {
            // The listener added on each enable is cleared in OnDisable by RemoveAllListeners,
            // which also drops any other listeners on this button.
            button.onClick.AddListener(() => OnAdsAgreementToggleOnClick());
        }

        _isToggled = DataCollectionSettings.IsAllowedToShowTargetedAds;
        UpdateVisuals();
    }

    private void OnDisable()
    {
        Button button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    private void OnAdsAgreementToggleOnClick()
    {
        _isToggled = !_isToggled;

        if (DataCollectionSettings.IsConsentGivenForDataCollection != _isToggled)
        {
            DataCollectionSettings.IsConsentGivenForDataCollection = _isToggled;

            string result = _isToggled ? "on" : "off";
            AnalyticsManager.Instance.LogEvent("GDPR", new Dictionary<string, object>
            {
                { "Event", "ads" },
                { "Result", result }
            });
        }

        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        _toggledCheck.SetActive(_isToggled);
        _unToggledCheck.SetActive(!_isToggled);
    }
}
