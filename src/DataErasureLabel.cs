/*
 * Text button that switches between offering to erase data and offering to turn analytics back on.
 * On enable it sets _eraseData from IsDataRemovalRequested and shows the matching localized label.
 * A click either opens the erase confirmation dialog or clears the removal request, logs a GDPR
 * event and shows an OK dialog. In both cases a dialog is then closed through DialogManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DataErasureLabel : MonoBehaviour {

    private bool _eraseData;

    private void OnEnable()
    {
        Button button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(() => OnDataErasureLabelOnClick());
        }

        // _eraseData is set only here, so the mode stays fixed until the object is enabled again.
        _eraseData = !DataCollectionSettings.IsDataRemovalRequested;
        UpdateLabel();
    }

    private void OnDisable()
    {
        Button button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    private void OnDataErasureLabelOnClick()
    {
        if (_eraseData)
        {
            ConfirmDataErasureDialog dislog = DialogManager.Instance.GetDialog<ConfirmDataErasureDialog>();
            dislog.Show();
        }
        else
        {
            DataCollectionSettings.IsDataRemovalRequested = false;

            AnalyticsManager.Instance.LogEvent("GDPR", new Dictionary<string, object>
            {
                { "Event", "analytics enabled" },
                { "Result", "success" }
            });

            OkDialog okDialog = DialogManager.Instance.GetDialog<OkDialog>();
            okDialog.Show(LocalizationManager.Instance.GetString("analytics_enabled"));
        }

        DialogManager.Instance.CloseDialog();
    }

    private void UpdateLabel()
    {
        Text label = GetComponent<Text>();
        label.text = _eraseData ? LocalizationManager.Instance.GetString("erase_data") : LocalizationManager.Instance.GetString("turn_on_analytics");
    }
}
