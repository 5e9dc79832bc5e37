/// <summary>
/// Asks a yes/no question and hands the answer to callbacks from the caller. Show stores both
/// callbacks, hooks every child BooleanDialogButton and queues the dialog. A click runs the
/// matching callback, if there is one, and then closes the dialog. The back button counts as No.
/// DestroyDialog unhooks the buttons before the base class destroys the object.
/// </summary>
public class AdsAgreementDialog : Dialog<AdsAgreementDialog> {
	public delegate void OnClickYes();

	public delegate void OnClickNo();

	private AdsAgreementDialog.OnClickYes DoOnClickYes;

	private AdsAgreementDialog.OnClickNo DoOnClickNo;

	private bool inputGivenAlready;

	public AdsAgreementDialog()
	{
	}

	public void Show(AdsAgreementDialog.OnClickYes onYes, AdsAgreementDialog.OnClickNo onNo)
	{
		this.DoOnClickYes = onYes;
		this.DoOnClickNo = onNo;
		this.SubscribeToButtons(true);
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	private void SubscribeToButtons(bool subscribe)
	{
		BooleanDialogButton[] componentsInChildren = base.GetComponentsInChildren<BooleanDialogButton>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// The handler is removed before it is added, so a second Show on the same instance
			// cannot subscribe it twice.
			componentsInChildren[i].OnBooleanDialogButtonOnClick -= new BooleanDialogButton.DoOnBooleanDialogButtonOnClick(this.OnBooleanButtonOnClick);
			if (subscribe)
			{
				componentsInChildren[i].OnBooleanDialogButtonOnClick += new BooleanDialogButton.DoOnBooleanDialogButtonOnClick(this.OnBooleanButtonOnClick);
			}
		}
	}

	protected void OnBooleanButtonOnClick(bool buttonValue)
	{
		if (inputGivenAlready)
			return;
		inputGivenAlready = true;
		if (buttonValue)
		{
			if (this.DoOnClickYes != null)
			{
				this.DoOnClickYes();
			}
		}
		else if (this.DoOnClickNo != null)
		{
			this.DoOnClickNo();
		}
		SingletonBase<DialogManager>.Instance.CloseDialog();
	}

	protected override void DestroyDialog()
	{
		this.SubscribeToButtons(false);
		base.DestroyDialog();
	}

	public override void CloseDialogWithBackButton()
	{
		this.OnBooleanButtonOnClick(false);
	}
}
