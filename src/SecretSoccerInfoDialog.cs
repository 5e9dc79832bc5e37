/*
 * Explains the Super Soccer mode the first time its menu opens: Show queues it with the dialog
 * manager; its close button closes it like any dialog.
 */

public class SecretSoccerInfoDialog : Dialog<SecretSoccerInfoDialog>
{
	public void Show()
	{
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
