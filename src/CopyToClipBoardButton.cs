/*
 * On click, copies the text of _textToCopy to the clipboard through UniClipboard, but only once
 * the linked DeviceInfoLabel reports that all its identifiers are filled; earlier clicks do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyToClipBoardButton : MonoBehaviour
{
    [SerializeField]
    private DeviceInfoLabel _infoLabel;

    [SerializeField]
    private Text _textToCopy;

    private void OnEnable()
    {
        Button button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(() => OnCopyToClipButtonOnClick());                       
        }
    }

    /// <summary>
    /// Removes every listener on the button, including any added elsewhere.
    /// </summary>
    private void OnDisable()
    {
        Button button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    private void OnCopyToClipButtonOnClick()
    {
        if (_infoLabel.HasDeviceAllInfo)
        {
            UniClipboard.SetText(_textToCopy.text);
        }
    }
}
