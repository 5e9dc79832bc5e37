/*
 * Offers the points booster in return for watching an ad. Show writes the bonus percentage into
 * the title and the minute count into the description, then hooks the child yes/no buttons, logs
 * the offer and queues the dialog. Yes raises BoosterTryToActivate for Boosters.Points, while No
 * or the back button logs a dismissal, and either choice closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterPointsDialog : Dialog<BoosterPointsDialog> {
	[SerializeField]
	private Text Title;

	[SerializeField]
	private Text Description;

	private bool inputGivenAlready;

	public BoosterPointsDialog()
	{
	}

	public void Show(int minutes)
	{
		// The multiplier is shown as the extra percentage, and the int cast drops any fraction.
		// For example, 1.5 gives 1.5*100-100 = 50, and 1.0 gives 0.
		this.Title.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("get_x_percent_more_points", new string[] { ((int)(SingletonBase<DDDatabase>.Instance.AdData.PointBoosterMultiplier * 100f - 100f)).ToString() });
		this.Description.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("watch_video_get_bonus_points_for_x_minutes", new string[] { minutes.ToString() });
		this.SubscribeToButtons(true);
		SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdOffered, "BoosterPoints");
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	private void SubscribeToButtons(bool subscribe)
	{
		BooleanDialogButton[] componentsInChildren = base.GetComponentsInChildren<BooleanDialogButton>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// Removing before adding means a repeated Show cannot attach the handler twice.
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
			DDSportsEventManager.AddSportsEvent(DDSportsAdEvents.BoosterTryToActivate, Boosters.Points);
		}
		else
		{
			SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdDismissed, "BoosterPoints");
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
