// The start: does the boot scene's part. It makes the object that holds ManagerLoader, wires the fields the
// boot scene sets (the transition canvas, the initial menu), runs the frame loop until the managers are
// initialised and the initial menu scene is loaded, and exits 0, or 1 if the boot threw.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static int Main()
	{
		var boot = new GameObject("ManagerLoader");
		boot.SetActive(false);
		ManagerLoader loader = boot.AddComponent<ManagerLoader>();
		Wire(loader, "initialMenu", "Menu");
		Wire(loader, "_additiveScenes", new string[0]);
		Wire(loader, "TransitionCanvas", new GameObject("TransitionCanvas"));
		boot.SetActive(true);

		bool loaded = StandInHost.StepUntil(() => SceneManager.GetActiveScene().name != null || StandInHost.Faults.Count > 0, 60 * 60);
		StandInHost.Step();
		if (StandInHost.Faults.Count > 0 || !loaded)
		{
			Console.Error.WriteLine(loaded ? "The boot threw." : "The boot did not reach the initial scene.");
			return 1;
		}
		Console.WriteLine("Loaded scene: " + SceneManager.GetActiveScene().name);
		return 0;
	}

	static void Wire(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
