/*
 * Football-themed mode menu. On entry it advances the first-time flow phase once, and on its first
 * display it shows an info dialog. Its info button opens the probabilities dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SuperSoccerModeMenu : MenuScreenBase
{
	
	[SerializeField]
	private GameObject TournamentButton;

	public event DoOnGameModeMenuEvent OnGameModeMenuEvent = () => {};

	public delegate void DoOnGameModeMenuEvent();
	
	
	public override void WillEnterMenu()
	{
		base.WillEnterMenu();

		// Only an exact phase of 30 advances, to 31, so a later entry finds 31 and skips this
		// block. The game is saved before the analytics log, which reports the new phase.
		if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 30)
		{
			SingletonBase<GameManager>.Instance.PlayerData.gamePhase++;
			SingletonBase<GameManager>.Instance.SaveGame();
			SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
		}
	}

	public override void WillExitMenu()
	{
		base.WillExitMenu();
	}

	public override void DidEnterMenu()
	{
		MenuBackgroundScript.Instance.SetBackground(Utils.SportsType.Football, Utils.SpecialEventType.None);

		// The key is recorded before the dialog is shown, so the dialog appears once per player
		// data, but nothing here saves that change.
		if (!SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains("super_soccer_info"))
		{
			SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add("super_soccer_info");
			SecretSoccerInfoDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<SecretSoccerInfoDialog>();
			dialog.Show();
		}
	}

	public void OnClickInfo()
	{
		ProbabilitiesDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<ProbabilitiesDialog>();
		dialog.Show();
	}

}
