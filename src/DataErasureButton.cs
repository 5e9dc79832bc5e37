/*
 * On click, marks data removal as requested, resets Firebase Analytics data, logs a GDPR erasure
 * event, shows a localized OK dialog, and then closes a dialog through DialogManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class DataErasureButton : MonoBehaviour
{
    private void OnEnable()
    {
        Button button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(() => OnDataErasureButtonOnClick());
        }
    }

    private void OnDisable()
    {
        Button button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    private void OnDataErasureButtonOnClick()
    {
        DataCollectionSettings.IsDataRemovalRequested = true;
        // ResetAnalyticsData clears the analytics data stored on the device and resets the app
        // instance id, so the GDPR event logged after it starts under a new id.
        FirebaseAnalytics.ResetAnalyticsData();

        AnalyticsManager.Instance.LogEvent("GDPR", new Dictionary<string, object>
        {
            { "Event", "erasure" },
            { "Result", "success" }
        });

        OkDialog okDialog = DialogManager.Instance.GetDialog<OkDialog>();
        okDialog.Show(LocalizationManager.Instance.GetString("data_erasure_done"));
        DialogManager.Instance.CloseDialog();
    }
}
