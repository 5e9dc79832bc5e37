// The start: does the boot scene's part. It makes the object that holds ManagerLoader, wires the fields the
// boot scene sets (the transition canvas, the initial menu), runs the frame loop until the managers are
// initialised and the initial menu scene is loaded, and exits 0, or 1 if the boot threw.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

static class Program
{
	static int Main()
	{
		// The network time server is a setting: this machine, not the public pool.
		Networking.NtpClient.TimeServer = "127.0.0.1";
		var boot = new GameObject("ManagerLoader");
		boot.SetActive(false);
		ManagerLoader loader = boot.AddComponent<ManagerLoader>();
		Wire(loader, "initialMenu", "Menu");
		Wire(loader, "_additiveScenes", new string[0]);
		var transitionCanvas = new GameObject("TransitionCanvas");
		var transitionScreen = new GameObject("TransitionScreen").AddComponent<TransitionScreen>();
		transitionScreen.transform.SetParent(transitionCanvas.transform);
		Wire(transitionScreen, "_tipLabel", new GameObject("Tip").AddComponent<UnityEngine.UI.Text>());
		Wire(loader, "TransitionCanvas", transitionCanvas);
		// The scene controller's object, with the transition screen it plays.
		var scenes = new GameObject("SceneController");
		scenes.SetActive(false);
		Wire(scenes.AddComponent<SceneController>(), "_transitionScreen", transitionScreen);
		scenes.SetActive(true);
		// The audio manager's object in the boot scene, with its music, effects and second music sources,
		// and the mixer asset it loads.
		Resources.Add("AudioMixer1", new AudioMixer("Master", "Master/Ambient", "Master/FX", "Master/CarEngine"));
		var audio = new GameObject("AudioManager");
		for (int i = 0; i < 3; i++) audio.AddComponent<AudioSource>();
		audio.AddComponent<AudioManager>();
		// The theme manager's object with its default theme.
		var themes = new GameObject("ThemeManager");
		themes.SetActive(false);
		Wire(themes.AddComponent<ThemeManager>(), "_defaultThemeData", ScriptableObject.CreateInstance<ThemeDataScriptableObject>());
		themes.SetActive(true);
		boot.SetActive(true);

		bool loaded = StandInHost.StepUntil(() => SceneManager.GetActiveScene().name != null || StandInHost.Faults.Count > 0, 60 * 60);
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
		return exitCode;
	}

	static void Wire(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
