/*
 * Waits one second, turns the match settings into a label for the last game mode and asks the ad
 * helper for a video. Either callback returns to "MainMenu" or "Menu" depending on the flag; only
 * the completed ad also opens the reward dialog.
 */
using System.Collections;

using UnityEngine;

using Utils;



public class CommercialBreak : MonoBehaviour

{

	private IEnumerator Start()

	{

		yield return new WaitForSeconds(1f);

		string previousGameMode = "undefined";

		switch (SingletonBase<GameManager>.Instance.matchSettings.gameMode)

		{

		case GameMode.Football:

			// The label reads "Versus1P" when player 2's AI is off and "Versus2P" when it is on.
			previousGameMode = ((!SingletonBase<GameManager>.Instance.matchSettings.p2AIOn) ? "Versus1P" : "Versus2P");

			break;

		case GameMode.FootballMission:

			previousGameMode = "Missions";

			break;

		case GameMode.SecretSoccer:

			previousGameMode = ((!SingletonBase<GameManager>.Instance.matchSettings.p2AIOn) ? "SuperSoccer1P" : "SuperSoccer2P");

			break;

		case GameMode.Tournament:

			previousGameMode = "Tournament";

			break;

		default:

			previousGameMode = "undefined";

			break;

		}

		// The skipped handler is passed in two callback slots, so both paths just return to the
		// menu without a reward.
		SingletonBase<AdsHelper>.Instance.ShowRewardedAd("none", AdRewardType.None, previousGameMode, 0, EndCommercialBreak, EndCommercialBreakSkipped, "video", EndCommercialBreakSkipped);

	}

	private void EndCommercialBreak()

	{

		string sceneName = (SingletonBase<GameManager>.Instance.GetFlag(DatabaseVariables.VariableFlag.SuperSoccerOnly) ? "MainMenu" : "Menu");

		SingletonBase<SceneController>.Instance.LoadScene(sceneName);

		VideoRewardDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<VideoRewardDialog>();

		// This runs after the scene load has been requested, so the dialog is asked for on the way
		// out.
		dialog.Show(10, 10);

	}

	private void EndCommercialBreakSkipped()

	{

		string sceneName = (SingletonBase<GameManager>.Instance.GetFlag(DatabaseVariables.VariableFlag.SuperSoccerOnly) ? "MainMenu" : "Menu");

		SingletonBase<SceneController>.Instance.LoadScene(sceneName);

	}

}
