/*
 * Checks that player data saved with SaveGameNow is read back after Restart, which ends the first
 * run, and that loading a save stamped with an older version applies that version's fixes and
 * restamps it.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveGameTests : GameTest
	{
		[Fact]
		public void NewPlayerDataIsSavedAndReadBackInTheNextRun()
		{
			// The finally sets the flag back, so tests after this one run with it on.
			Debug.isDebugBuild = false;
			try
			{
				Boot();
				GameManager game = GameManager.Instance;
				Assert.True(game.FirstRun);
				Assert.Equal(200, game.PlayerData.coins);
				Assert.Contains(5, game.PlayerData.openCarIds);
				Assert.Contains(51, game.PlayerData.openLevelIds);

				game.PlayerData.coins -= 50;
				game.SaveGameNow();
				Restart();

				Assert.False(GameManager.Instance.FirstRun);
				Assert.Equal(150, GameManager.Instance.PlayerData.coins);
			}
			finally
			{
				Debug.isDebugBuild = true;
			}
		}

		[Fact]
		public void AnOlderSaveGetsTheVersionFixes()
		{
			Boot();
			GameManager.Instance.PlayerData.saveVersion = "1.2.0";
			// Zeroed so that only the load's fix for "1.2.0" saves can bring it to 3.
			GameManager.Instance.PlayerData.skipWithAd = 0;
			GameManager.Instance.SaveGameNow();

			Restart();

			Assert.Equal(3, GameManager.Instance.PlayerData.skipWithAd);
			Assert.Equal(CurrentBundleVersion.version, GameManager.Instance.PlayerData.saveVersion);
		}
	}
}
