/*
 * Offers the energy booster in return for watching an ad. Show puts the minute count into the
 * description, hooks the child yes/no buttons, logs the ad offer and queues the dialog. Yes raises
 * a BoosterTryToActivate event for Boosters.Energy. No or the back button logs a dismissal
 * instead, and every choice closes the dialog. DestroyDialog unhooks the buttons first.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterEnergyDialog : Dialog<BoosterEnergyDialog> {
	[SerializeField]
	private Text Title;

	[SerializeField]
	private Text Description;

	private bool inputGivenAlready;

	public BoosterEnergyDialog()
	{
	}

	public void Show(int minutes)
	{
		this.Description.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("energy_price_cutter", new string[] { minutes.ToString() });
		this.SubscribeToButtons(true);
		SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdOffered, "BoosterEnergy");
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	private void SubscribeToButtons(bool subscribe)
	{
		BooleanDialogButton[] componentsInChildren = base.GetComponentsInChildren<BooleanDialogButton>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// Removing before adding keeps a repeated Show from subscribing the handler twice.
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
			DDSportsEventManager.AddSportsEvent(DDSportsAdEvents.BoosterTryToActivate, Boosters.Energy);
		}
		else
		{
			SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdDismissed, "BoosterEnergy");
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
