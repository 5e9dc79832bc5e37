/*
 * Shows a message with yes and no buttons and runs the caller's optional callback for the chosen
 * answer. Show writes the message, subscribes to the buttons and queues the dialog. Both a button
 * press and the back button route through OnBooleanButtonOnClick, which closes the dialog, and
 * DestroyDialog removes the subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;

// Notification dialog
public class NotificationDialog : Dialog<NotificationDialog>
{
	public delegate void OnClickYes();
	public delegate void OnClickNo();
	
	OnClickYes DoOnClickYes = null;
	OnClickNo DoOnClickNo = null;
	bool inputGivenAlready = false;
	
	//Show, open the popup
	public void Show(string message, OnClickYes onYes, OnClickNo onNo)
	{
		// The message goes into the first Text found among the children.
		GetComponentInChildren<Text>().text = message;
		SubscribeToButtons(true);
		DoOnClickYes = onYes;
		DoOnClickNo = onNo;
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
	
	//Subscribe to the buttons
	private void SubscribeToButtons(bool subscribe)
	{
		// Removing before adding keeps exactly one subscription per button. Passing false only
		// removes.
		BooleanDialogButton[] buttons = GetComponentsInChildren<BooleanDialogButton>();
		foreach(BooleanDialogButton button in buttons)
		{
			button.OnBooleanDialogButtonOnClick -= OnBooleanButtonOnClick;

			if (subscribe)
				button.OnBooleanDialogButtonOnClick += OnBooleanButtonOnClick;
		}
	}

	//OK or Cancel buttons, close the dialog
	protected void OnBooleanButtonOnClick(bool buttonValue)
	{	
		if (inputGivenAlready)
			return;
		inputGivenAlready = true;
		// Either callback may be null. The dialog is closed in both cases.
		if (buttonValue)
		{
			if (DoOnClickYes != null)
				DoOnClickYes();
		}
		// Cancel was pressed
		else
		{
			if (DoOnClickNo != null)
				DoOnClickNo();
		}
		
		SingletonBase<DialogManager>.Instance.CloseDialog();
	}

	//destroy the popup
	protected override void DestroyDialog()
	{
		SubscribeToButtons(false);
		base.DestroyDialog();
	}

	//android back button
	public override void CloseDialogWithBackButton()
	{
		// The back button is treated as no.
		OnBooleanButtonOnClick(false);
	}
}
