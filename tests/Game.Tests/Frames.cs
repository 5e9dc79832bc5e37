using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts from an empty world, with its own data folder.</summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
			StandInHost.Reset();
		}

		public void Dispose() { StandInHost.Reset(); }

		protected static void Frames(int count)
		{
			for (int i = 0; i < count; i++) StandInHost.Step();
		}
	}
}
