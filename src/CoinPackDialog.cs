/// <summary>
/// Queues itself with DialogManager on Show, and OnClickClose closes whichever dialog is current.
/// </summary>
public class CoinPackDialog : Dialog<CoinPackDialog> {
	public CoinPackDialog()
	{
	}

	public void OnClickClose()
	{
		SingletonBase<DialogManager>.Instance.CloseDialog();
	}

	public void Show()
	{
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
