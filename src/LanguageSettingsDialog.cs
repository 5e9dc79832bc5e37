/*
 * Language settings dialog: Show queues it with the dialog manager, and the close handler closes
 * the current dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSettingsDialog : Dialog<LanguageSettingsDialog>
{
    public void Show()
    {
        DialogManager.Instance.QueueDialog(this);   
    }
    public void OnClickClose()
    {
        DialogManager.Instance.CloseDialog();
    }
}
