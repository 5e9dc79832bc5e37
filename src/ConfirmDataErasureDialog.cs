/// <summary>
/// Queues itself with DialogManager on Show; everything else comes from Dialog.
/// </summary>
public class ConfirmDataErasureDialog : Dialog<ConfirmDataErasureDialog> {
	public ConfirmDataErasureDialog()
	{
	}

	public void Show()
	{
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
