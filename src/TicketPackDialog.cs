/*
 * Queues a ticket pack dialog. Closing it asks the DialogManager to close its current dialog.
 */

public class TicketPackDialog : Dialog<TicketPackDialog>
{
	public void Show()
	{
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	public void OnClickClose()
	{
		SingletonBase<DialogManager>.Instance.CloseDialog();
	}
}
