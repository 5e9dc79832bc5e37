using UnityEngine;
using Utils;
using Xunit;

namespace Game.Tests
{
	public class SuddenDeathTests : OfflineGameTest
	{
		[Fact]
		public void TheArenaSetsOffItsHazardWhenTheSuddenDeathCountdownRunsOut()
		{
			Boot();
			// An arena as its prefab holds it: standing lava (its Water object) delayed 2 s after sudden death.
			var level = new GameObject("Level7");
			level.SetActive(false);
			Arena arena = level.AddComponent<Arena>();
			arena.suddenDeathTypes = new[] { SuddenDeathType.StaticWater };
			arena.suddenDeathWaterType = SuddenDeathWater.WaterType.Lava;
			arena.suddenDeathDelays = new[] { new Arena.SuddenDeathDelay { suddenDeathType = SuddenDeathType.StaticWater, delay = 2f } };
			arena.minWaterHeight = 20f;
			arena.maxWaterHeight = 200f;
			var water = new GameObject("Water");
			water.transform.SetParent(level.transform);
			water.AddComponent<Water>();
			level.SetActive(true);
			arena.Init();
			Frames(1);

			Assert.Empty(arena.TryActivateSuddenDeath(1f));
			Assert.Empty(arena.TryActivateSuddenDeath(-1f));
			Assert.Equal(new[] { SuddenDeathType.StaticWater }, arena.TryActivateSuddenDeath(-2f));
			float bottom = -GlobalConstants.LevelHeightInPixels / 2f;
			Assert.Equal(bottom + 200f, water.transform.position.y);
			Assert.Empty(arena.TryActivateSuddenDeath(-3f)); // once only

			// A spawn point under the risen lava is not free; resetting sudden death puts the liquid back down.
			Assert.Empty(arena.GetFreeSpawnPositions().FindAll(p => p.y < bottom + 200f));
			arena.ResetSuddenDeath();
			Assert.Equal(bottom + 20f, water.transform.position.y);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
