/*
 * Checks startup end to end: Boot() reaches the Menu scene with player data, an OfferManager and
 * the scene controller set up. A SuperSoccerOnly flag that has been saved makes a later Restart()
 * land in MainMenu instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class BootTests : GameTest
	{
		[Fact]
		public void BootInitialisesTheManagersAndLoadsTheInitialMenu()
		{
			Boot();

			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.NotNull(GameManager.Instance.PlayerData);
			Assert.NotNull(Object.FindObjectOfType<OfferManager>());
			Assert.Equal("Menu", SingletonBase<SceneController>.Instance.CurrentScene);
		}

		[Fact]
		public void SuperSoccerOnlyPlayersBootIntoMainMenu()
		{
			Boot();
			GameManager.Instance.SetFlag(DatabaseVariables.VariableFlag.SuperSoccerOnly.ToString(), true);
			// The flag is written to the save before Restart, so the second boot has to read it
			// back from storage.
			GameManager.Instance.SaveGameNow();

			Restart();

			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		}
	}
}
