/*
 * Close button of the Super Soccer prize dialog: a click runs the callback the dialog handed over
 * (claiming the prize) and then closes the dialog.
 */
using System;

public class SecretSoccerClaimPrizeDialogCloseButton : CloseDialogButton
{
	private Action _onClose;

	public void SetOnCloseCallback(Action onClose)
	{
		_onClose = onClose;
	}

	protected override void OnCloseDialogButtonOnClick()
	{
		Action onClose = _onClose;
		_onClose = null;
		if (onClose != null)
		{
			onClose();
		}
		base.OnCloseDialogButtonOnClick();
	}
}
