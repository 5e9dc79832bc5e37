/*
 * Opens the privacy policy document through Application.OpenURL when the button is clicked. The
 * listener is added on enable, and every listener on the button is removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPolicyButton : MonoBehaviour {

    private void OnEnable()
    {
        Button button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(() => OnPrivacyPolicyButtonOnClick());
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

    private void OnPrivacyPolicyButtonOnClick()
    {
        Application.OpenURL("http://www.pribevik.com/pdf/pribevik_policy.pdf");
    }
}
