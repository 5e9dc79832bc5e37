/*
 * Yes/no confirmation dialog for forfeiting a tournament. Show stores the two callbacks, hooks
 * every child BooleanDialogButton to one handler and queues the dialog with DialogManager. A click
 * runs the matching callback and then closes the dialog, and the back button counts as No.
 * DestroyDialog unhooks the buttons before the base teardown runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentForfeitDialog : Dialog<TournamentForfeitDialog>
{
    public delegate void OnClickYes();
    public delegate void OnClickNo();

    private OnClickYes DoOnClickYes;
    private OnClickNo DoOnClickNo;
    private bool inputGivenAlready;

    public void Show(OnClickYes onYes, OnClickNo onNo)
    {
        SubscribeToButtons(true);
        DoOnClickYes = onYes;
        DoOnClickNo = onNo;
        SingletonBase<DialogManager>.Instance.QueueDialog(this);
    }

    void SubscribeToButtons(bool subscribe)
    {
        BooleanDialogButton[] BDButtons = GetComponentsInChildren<BooleanDialogButton>();
        for (int q = 0; q < BDButtons.Length; q++)
        {
            // Removing the handler before adding it keeps one subscription per button even when
            // Show runs more than once on the same instance, so one click never fires a callback
            // twice.
            BDButtons[q].OnBooleanDialogButtonOnClick -= OnBooleanButtonOnClick;
            if (subscribe) BDButtons[q].OnBooleanDialogButtonOnClick += OnBooleanButtonOnClick;
        }
    }

    /**
     * When clicked on the YES and NO buttons
     * Commits the change if yes and dismisses the message on either case
     */
    protected void OnBooleanButtonOnClick(bool buttonValue)
    {
        if (inputGivenAlready)
            return;
        inputGivenAlready = true;
        if (buttonValue)
        {
            if (DoOnClickYes != null)
            {
                DoOnClickYes.Invoke();
            }
        }
        else
        {
            if (DoOnClickNo != null)
            {
                DoOnClickNo.Invoke();
            }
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
