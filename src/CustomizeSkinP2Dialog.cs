/// <summary>
/// Queues itself with DialogManager; Show does not use the character argument.
/// </summary>
public class CustomizeSkinP2Dialog : Dialog<CustomizeSkinP2Dialog> {
	public CustomizeSkinP2Dialog()
	{
	}

	public void Show(CarID character)
	{
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
