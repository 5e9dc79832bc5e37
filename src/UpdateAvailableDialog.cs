/*
 * Update prompt dialog. Show puts the change text in the description, hooks the child
 * BooleanDialogButtons and queues the dialog. Yes opens a fixed store listing URL, and either
 * answer closes the dialog. The back button counts as No, and DestroyDialog unhooks the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateAvailableDialog : Dialog<UpdateAvailableDialog> {

    [SerializeField]
    private Text Description;

    private bool inputGivenAlready;

    public void Show(string versionChangeText)
    {
        Description.text = versionChangeText;
        SubscribeToButtons(true);
        SingletonBase<DialogManager>.Instance.QueueDialog(this);
    }

    void SubscribeToButtons(bool subscribe)
    {
        var BDButtons = GetComponentsInChildren<BooleanDialogButton>();
        for (int q = 0; q < BDButtons.Length; q++)
        {
            // Unsubscribing first means repeated Show calls leave exactly one handler per button.
            BDButtons[q].OnBooleanDialogButtonOnClick -= OnBooleanButtonOnClick;
            if (subscribe) BDButtons[q].OnBooleanDialogButtonOnClick += OnBooleanButtonOnClick;
        }
    }

    /**
     * When clicked on the YES or NO button,
     * Commits the change if yes and dismisses the message on either case
     */
    protected void OnBooleanButtonOnClick(bool buttonValue)
    {
        if (inputGivenAlready)
            return;
        inputGivenAlready = true;
        if (buttonValue)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
        }
        SingletonBase<DialogManager>.Instance.CloseDialog();
    }

    protected override void DestroyDialog()
    {
        SubscribeToButtons(false);
        base.DestroyDialog();
    }

    public override void CloseDialogWithBackButton()
    {
        OnBooleanButtonOnClick(false);
    }
}
