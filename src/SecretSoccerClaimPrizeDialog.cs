/*
 * Dialog that hands a callback to its close button and queues itself with the DialogManager for
 * display.
 */
using System;
using UnityEngine;

public class SecretSoccerClaimPrizeDialog : Dialog<SecretSoccerClaimPrizeDialog>
{
	[SerializeField] protected SecretSoccerClaimPrizeDialogCloseButton _closeButton;

	public void Show(Action OnButtonClickCallback)
	{
		_closeButton.SetOnCloseCallback(OnButtonClickCallback);
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
