/*
 * Offers a last-chance ad: Show logs an AdOffered event tagged "LastChance", wires the yes/no
 * buttons and queues the dialog. A button press or the back button runs the matching callback and
 * closes the dialog, and DestroyDialog unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LastChanceDialog : Dialog<LastChanceDialog>
{
	public delegate void OnClickYes();
	public delegate void OnClickNo();
	OnClickYes DoOnClickYes = null;
	OnClickNo DoOnClickNo = null;
	bool inputGivenAlready = false;
	
	//Show, open the popup
	public void Show(OnClickYes onYes, OnClickNo onNo)
	{
		SubscribeToButtons(true);
		DoOnClickYes = onYes;
		DoOnClickNo = onNo;
		// The AdOffered event is logged each time Show runs, before the dialog is queued.
		SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdOffered, "LastChance");
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
	
	//Subscribe to the buttons
	private void SubscribeToButtons(bool subscribe)
	{
		// Removing before adding keeps one subscription per button. Passing false only removes.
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
