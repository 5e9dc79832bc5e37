/*
 * Runs the after-match commercial break through to the menu's video reward dialog, then closes the
 * dialog and checks what it credited. The dialog prefab and the DialogManager are built and
 * activated before Boot. After the break, the test waits for the Menu scene and a dialog instance
 * under the manager. Closing it raises coins from 100 to 110, tickets from 2 to 3 and energy from
 * 50 to 60, and a second close adds nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class RewardTests : OfflineGameTest
	{
		[Fact]
		public void TheCommercialBreaksWatchedAdOpensTheVideoRewardWhoseCloseCreditsCoinsATicketAndEnergy()
		{
			// The dialog manager's object with the video reward dialog prefab, as the boot scene holds them.
			var prefab = new GameObject("VideoRewardDialog");
			prefab.SetActive(false);
			// Without this the prefab object would be destroyed by the load of the Menu scene.
			Object.DontDestroyOnLoad(prefab); // a prefab is an asset: scene loads leave it
			VideoRewardDialog dialogPrefab = prefab.AddComponent<VideoRewardDialog>();
			Wire(dialogPrefab, "content", Child<RectTransform>(prefab, "Content").gameObject);
			Wire(dialogPrefab, "contentGoldOnly", Child<RectTransform>(prefab, "ContentGoldOnly").gameObject);
			Wire(dialogPrefab, "coinText", Child<Text>(prefab, "CoinText"));
			Wire(dialogPrefab, "coinText2", Child<Text>(prefab, "CoinText2"));
			Wire(dialogPrefab, "energyText", Child<Text>(prefab, "EnergyText"));
			Wire(dialogPrefab, "coinImage", Child<Image>(prefab, "CoinImage"));
			Wire(dialogPrefab, "ticketImage", Child<Image>(prefab, "TicketImage").gameObject);
			var dialogs = new GameObject("DialogManager");
			dialogs.SetActive(false);
			DialogManager manager = dialogs.AddComponent<DialogManager>();
			// The manager's list holds only this prefab, so the reward dialog is made from it.
			Wire(manager, "_dialogs", new Dialog[] { dialogPrefab });
			dialogs.SetActive(true);
			Boot();
			GameManager game = GameManager.Instance;
			game.PlayerData.coins = 100;
			game.PlayerData.tickets = 2;
			game.PlayerData.energy = 50;
			game.matchSettings.gameMode = Utils.GameMode.Football;

			// The commercial break scene's object, after a match.
			new GameObject("CommercialBreak").AddComponent<CommercialBreak>();
			// The test steps up to 300 frames until both conditions hold and fails if they never
			// do.
			Assert.True(StandInHost.StepUntil(() => SceneManager.GetActiveScene().name == "Menu" && manager.GetComponentInChildren<VideoRewardDialog>() != null, 300));
			Frames(2);
			VideoRewardDialog shown = manager.GetComponentInChildren<VideoRewardDialog>();
			Assert.Equal("+10", shown.transform.Find("CoinText").GetComponent<Text>().text);
			// The full content is active, not the gold-only variant.
			Assert.True(shown.transform.Find("Content").gameObject.activeSelf); // tickets and energy too

			var camera = new GameObject("Main Camera");
			// Camera.main finds a camera only by the MainCamera tag, so the camera exists before
			// the close runs.
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			shown.OnClickedClose();
			// The second close comes before any frame runs, while the first close is still under
			// way.
			shown.OnClickedClose(); // a second tap while it closes pays nothing more
			Frames(2);

			// 100 plus the 10 shown on the dialog.
			Assert.Equal(110, game.PlayerData.coins);
			Assert.Equal(3, game.PlayerData.tickets);
			Assert.Equal(60, game.PlayerData.energy);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
