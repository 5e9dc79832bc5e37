/*
 * Checks that notices pending in the player data each become one description dialog, shown one at
 * a time in queue order, that polling twice adds no copies, and that the emptied list survives a
 * restart.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : OfflineGameTest
	{
		[Fact]
		public void PendingNoticesAreShownOnceInOrderThenClearedAndSaved()
		{
			Boot();
			// The dialog manager gets the description dialog prefab, from which each notice's
			// dialog is made.
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { DescDialogPrefab() });
			GameManager game = GameManager.Instance;
			game.PlayerData.pendingNotices = new List<string> { "new_season_started", "supersoccer_tournament_info_2x" };
			LocalizationManager text = LocalizationManager.Instance;

			MessageManager.Instance.CheckNotices();
			MessageManager.Instance.CheckNotices(); // polled each frame: the notices are not shown twice
			Frames(2);

			// Inactive dialogs are included so the queued second notice is found; a count of two
			// proves the double poll made no copies.
			OkWithDescDialog[] notices = DialogManager.Instance.GetComponentsInChildren<OkWithDescDialog>(true);
			Assert.Equal(2, notices.Length);
			Assert.Empty(game.PlayerData.pendingNotices);
			Assert.True(notices[0].gameObject.activeSelf);
			Assert.False(notices[1].gameObject.activeSelf);
			Assert.Equal(text.GetString("notice"), notices[0].transform.Find("Title").GetComponent<Text>().text);
			Assert.Equal(text.GetString("new_season_started"), notices[0].transform.Find("Desc").GetComponent<Text>().text);

			// Closing opens the next in the order they were queued.
			DialogManager.Instance.CloseDialog();
			Frames(2);
			Assert.True(notices[0] == null);
			Assert.True(notices[1].gameObject.activeSelf);
			Frames(200); // the save runs within half a second of real time
			// After the restart the player data is read back, so an empty list shows the clearing
			// was saved.
			Restart();
			Assert.Empty(GameManager.Instance.PlayerData.pendingNotices);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
