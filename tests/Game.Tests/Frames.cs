using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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
			// No test reaches an outside host: on mobile data the game skips the store-page check, and with the
			// country stored it skips the geo-IP lookup.
			StandInHost.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
			PlayerPrefs.SetString("countryCode", "FI");
		}

		public void Dispose() { StandInHost.Reset(); }

		protected static void Frames(int count)
		{
			for (int i = 0; i < count; i++) StandInHost.Step();
		}

		/// <summary>Sets a field the scene wires, as the editor does for [SerializeField] fields.</summary>
		protected static void Wire(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		/// <summary>A child object holding the component, as a prefab's hierarchy has it.</summary>
		protected static T Child<T>(GameObject parent, string name) where T : Component
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child.AddComponent<T>();
		}

		/// <summary>Steps frames, a few milliseconds of real time apart, until done (for at most 5 s): a local server answers meanwhile.</summary>
		protected static void StepUntil(Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed < TimeSpan.FromSeconds(5))
			{
				StandInHost.Step();
				Thread.Sleep(5);
			}
			Assert.True(done());
		}

		/// <summary>A free port on this machine, for a local server a test runs.</summary>
		protected static int FreePort()
		{
			var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>A menu screen under the canvas, inactive, with its rect, animator and canvas group.</summary>
		protected static T Screen<T>(string name, Transform canvas) where T : MenuScreenBase
		{
			var go = new GameObject(name);
			go.SetActive(false);
			go.transform.SetParent(canvas);
			go.AddComponent<RectTransform>();
			go.AddComponent<Animator>();
			go.AddComponent<CanvasGroup>();
			return go.AddComponent<T>();
		}

		/// <summary>A blank child object, as art a prefab or scene holds.</summary>
		protected static GameObject Blank(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}

		/// <summary>The OK dialog prefab: the dialog with its message text.</summary>
		protected static OkDialog OkDialogPrefab()
		{
			var prefab = new GameObject("OkDialog");
			prefab.SetActive(false);
			OkDialog ok = prefab.AddComponent<OkDialog>();
			Child<Text>(prefab, "Message");
			return ok;
		}

		/// <summary>The OK dialog prefab with a title and a description.</summary>
		protected static OkWithDescDialog DescDialogPrefab()
		{
			var prefab = new GameObject("OkWithDescDialog");
			prefab.SetActive(false);
			OkWithDescDialog desc = prefab.AddComponent<OkWithDescDialog>();
			Wire(desc, "_title", Child<Text>(prefab, "Title"));
			Wire(desc, "_desc", Child<Text>(prefab, "Desc"));
			return desc;
		}

		/// <summary>Starts the game as its boot scene does and runs frames until the initial scene is loaded.</summary>
		protected internal static void Boot(string initialMenu = "Menu")
		{
			BootScene.Build(initialMenu);
			StandInHost.StepUntil(() => SceneManager.GetActiveScene().name != "Boot" || StandInHost.Faults.Count > 0, 600);
			Assert.Empty(StandInHost.Faults);
			Frames(1);
		}

		/// <summary>A new run of the game on the same device: the world goes, the data folder stays.</summary>
		protected static void Restart()
		{
			StandInHost.Reset();
			Boot();
		}
	}
}
