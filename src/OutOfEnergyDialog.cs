/*
 * Tells the player they are out of energy, with the number of minutes until more arrives. The yes
 * answer opens the energy purchase dialog. No and the back button only close this dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutOfEnergyDialog : Dialog<OutOfEnergyDialog>
{
	[SerializeField] Text Title;
 	[SerializeField] Text MoreEnergySoon;
	[SerializeField] Text MoreEnergyNow;
	bool inputGivenAlready = false;
	
	//Show, open the popup
	public void Show(int minutes)
	{
		Title.text = SingletonBase<LocalizationManager>.Instance.GetString("out_of_energy");
		// minutes is inserted into the localized "more_energy_in_x" text.
		MoreEnergySoon.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("more_energy_in_x", minutes.ToString());
		MoreEnergyNow.text = SingletonBase<LocalizationManager>.Instance.GetString("get_more_energy_now");
		SubscribeToButtons(true);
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
		// OK, send to more energy
		if (buttonValue)
		{
			// The energy dialog is queued before this one is closed, and it is tagged with the
			// location "Tournament".
			var energyDialog = SingletonBase<DialogManager>.Instance.GetDialog<EnergyIAPDialog>();
			energyDialog.Show("Tournament");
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
		// The back button counts as no, so it closes without opening the energy offer.
		OnBooleanButtonOnClick(false);
	}
}
