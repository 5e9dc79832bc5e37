// Stand-in for UnityEngine.SceneManagement (Unity engine), not the real thing: scenes are not written, so a
// loaded scene is empty. The player starts in its first scene, named "Boot" here. LoadScene records the scene, in Single mode destroys what is not DontDestroyOnLoad,
// and raises sceneLoaded; what is created meanwhile (the scene's content) belongs to that scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly string sceneName;
		internal Scene(string name) { sceneName = name; }
		public string name { get { return sceneName; } }
	}

	public static class SceneManager
	{
		const string FirstScene = "Boot";
		internal static string activeSceneName = FirstScene;
		/// <summary>The scene being loaded, which the objects created meanwhile belong to.</summary>
		internal static string loadingSceneName;
		internal static readonly List<string> loaded = new List<string> { FirstScene };
		/// <summary>Not Unity's: every scene load asked for, in order.</summary>
		public static readonly List<string> LoadHistory = new List<string>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void ResetScenes()
		{
			activeSceneName = FirstScene;
			sceneLoaded = null;
			loaded.Clear();
			loaded.Add(FirstScene);
			LoadHistory.Clear();
		}

		public static Scene GetActiveScene() { return new Scene(activeSceneName); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadHistory.Add(sceneName);
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in GameObject.all.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) go.DestroyNow();
				foreach (string old in loaded.ToArray()) Unload(old);
				activeSceneName = sceneName;
			}
			loaded.Add(sceneName);
			loadingSceneName = sceneName;
			try { sceneLoaded?.Invoke(new Scene(sceneName), mode); }
			finally { loadingSceneName = null; }
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			bool done = false;
			int frame = Time.frameCount;
			op.doneWhen = () =>
			{
				if (!done && op.allowSceneActivation && Time.frameCount > frame)
				{
					done = true;
					LoadScene(sceneName, mode);
				}
				return done;
			};
			// The load goes on whether or not anyone waits for it.
			Action poll = null;
			poll = () => { if (!op.doneWhen()) StandInHost.NextFrame(poll); };
			StandInHost.NextFrame(poll);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			Unload(sceneName);
			foreach (GameObject go in GameObject.all.ToArray())
				if (!go.destroyed && go.transform.parent == null && go.sceneName == sceneName && !go.dontDestroy) go.DestroyNow();
			return new AsyncOperation();
		}

		static void Unload(string sceneName)
		{
			loaded.Remove(sceneName);
		}
	}
}
