// The start: builds the boot scene, runs the frame loop until the managers are initialised and the initial
// menu scene is loaded, and exits 0, or 1 if the boot threw.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static void Main()
	{
		BootScene.Build("Menu");
		bool loaded = StandInHost.StepUntil(() => SceneManager.GetActiveScene().name != "Boot" || StandInHost.Faults.Count > 0, 60 * 60);
		StandInHost.Step();
		int exitCode = 0;
		if (StandInHost.Faults.Count > 0 || !loaded)
		{
			Console.Error.WriteLine(loaded ? "The boot threw." : "The boot did not reach the initial scene.");
			exitCode = 1;
		}
		else
		{
			Console.WriteLine("Loaded scene: " + SceneManager.GetActiveScene().name);
		}
		// Ends the process as the phone's host does, with the game's own threads (the time server poll) still running.
		Environment.Exit(exitCode);
	}
}
