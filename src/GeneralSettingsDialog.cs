/*
 * Settings dialog that queues itself with the dialog manager to open and asks it to close the
 * current dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralSettingsDialog : Dialog<GeneralSettingsDialog>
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
