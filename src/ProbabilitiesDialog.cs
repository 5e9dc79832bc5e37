/*
 * Fills a table of item drop chances and queues it. The item labels come from localization, while
 * the percentages are fixed strings written in code.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProbabilitiesDialog : Dialog<ProbabilitiesDialog>
{
	[SerializeField] Text Title;
	
	[SerializeField] Text UpgradePointsX1;
	[SerializeField] Text UpgradePointsX1prob;
	[SerializeField] Text UpgradePointsX2;
	[SerializeField] Text UpgradePointsX2prob;
	[SerializeField] Text UpgradePointsX3;
	[SerializeField] Text UpgradePointsX3prob;
	[SerializeField] Text UpgradePointsX10;
	[SerializeField] Text UpgradePointsX10prob;
	
	[SerializeField] Text Car;
	[SerializeField] Text Carprob;
	[SerializeField] Text Level;
	[SerializeField] Text Levelprob;
	
	[SerializeField] Text Coins50;
	[SerializeField] Text Coins50prob;
	[SerializeField] Text Coins75;
	[SerializeField] Text Coins75prob;
	
	[SerializeField] Text CharProbNotice;

	//Show, open the popup
	public void Show()
	{
		// Each label is a localization key. The formatted ones insert the count, for example "10"
		// into "x_upgrade_points".
		LocalizationManager loc = SingletonBase<LocalizationManager>.Instance;

		UpgradePointsX1.text = loc.GetFormattedString("x_upgrade_points", "1");
		UpgradePointsX2.text = loc.GetFormattedString("x_upgrade_points", "2");
		UpgradePointsX3.text = loc.GetFormattedString("x_upgrade_points", "3");
		UpgradePointsX10.text = loc.GetFormattedString("x_upgrade_points", "10");
		
		Title.text = loc.GetString("prob_for_items");
		Coins50.text = loc.GetFormattedString("x_coins", "50");
		Coins75.text = loc.GetFormattedString("x_coins", "75");
		Car.text = loc.GetString("character");
		Level.text = loc.GetString("arena");
		
		// The eight fixed percentages add up to exactly 100%: 7.5 + 2.5 + 3.75 + 15 + 43.75 +
		// 18.75 + 6.25 + 2.5. Changing one of them means rebalancing the others. These strings are
		// not localized, so the decimal point is always a dot.
		Coins50prob.text = "7.50%";
		Coins75prob.text = "2.50%";
		Carprob.text = "3.75%";
		Levelprob.text = "15.00%";
		UpgradePointsX1prob.text = "43.75%";
		UpgradePointsX2prob.text = "18.75%";
		UpgradePointsX3prob.text = "6.25%";
		UpgradePointsX10prob.text = "2.50%";

		// The notice text also comes from localization.
		CharProbNotice.text = loc.GetString("hightened_char_prob");

		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
