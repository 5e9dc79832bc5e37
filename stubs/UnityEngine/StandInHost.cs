// The stand-in engine's host (not part of Unity's API): the frame loop that the real engine runs and a caller
// does not see. Step() runs one frame of the device's frame time: pending Start, FixedUpdate, Update, Invoke, coroutines,
// LateUpdate, end-of-frame coroutines and deferred Destroy. It also holds what the device reports (platform,
// network reachability, frame time) so that a start or a test can choose it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class StandInHost
	{
		/// <summary>How long a frame takes on the device, the step of Time: 1/60 s, more on a slow device.</summary>
		public static float FrameTime = 1f / 60f;

		/// <summary>The platform Application.platform reports.</summary>
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		/// <summary>What Application.internetReachability reports.</summary>
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>Every exception a life cycle message, coroutine or Invoke threw, in order.</summary>
		public static readonly List<Exception> Faults = new List<Exception>();

		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static readonly List<Action> nextFrame = new List<Action>();

		/// <summary>
		/// The player loads every assembly it ships when it starts, the plug-ins' native bridges among them: here they
		/// are the assemblies beside the program.
		/// </summary>
		static StandInHost()
		{
			var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
			foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
				if (!loaded.Contains(System.IO.Path.GetFileNameWithoutExtension(file)))
					try { Assembly.LoadFrom(file); } catch (BadImageFormatException) { } catch (System.IO.FileLoadException) { }
		}

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Time.Advance(FrameTime);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.Runs && !mb.started)
				{
					mb.started = true;
					mb.Call("Start");
				}
			CallAll("FixedUpdate");
			CallAll("Update");
			RunInvokes();
			Action[] answers = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action answer in answers) Run(answer);
			ResumeCoroutines(false);
			CallAll("LateUpdate");
			ResumeCoroutines(true);
			foreach (var entry in destroyQueue.ToArray())
				if (entry.Value <= Time.time)
				{
					destroyQueue.Remove(entry);
					entry.Key.DestroyNow();
				}
		}

		/// <summary>Runs frames until the condition holds or the frame count runs out; true if it held.</summary>
		public static bool StepUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		/// <summary>Destroys every object and forgets all pending work: a fresh world for the next run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray()) go.DestroyNow();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			nextFrame.Clear();
			Faults.Clear();
			Input.StandInButtonsDown.Clear();
			SceneManagement.SceneManager.ResetScenes();
			PlayerPrefs.Reload();
			Time.timeScale = 1f;
			FrameTime = 1f / 60f;
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.Runs) mb.Call(message);
		}

		/// <summary>For the stand-ins of outside services: runs the action in the next frame, as an answer over the network arrives.</summary>
		internal static void NextFrame(Action action) { nextFrame.Add(action); }

		static void Run(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				Debug.LogException(e);
				Fault(e);
			}
		}

		internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); }
		internal static void Unregister(MonoBehaviour mb) { behaviours.Remove(mb); }

		internal static void Fault(Exception e) { Faults.Add(e); }

		internal static MethodInfo FindMessage(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (messages.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			messages[key] = found;
			return found;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			if (co.done) return;
			co.wait = null;
			co.endOfFrame = false;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogException(e);
				Fault(e);
				more = false;
			}
			if (!more || co.done)
			{
				Finish(co);
				return;
			}
			object current = co.routine.Current;
			int frame = Time.frameCount;
			switch (current)
			{
				case WaitForSeconds w:
					float until = Time.time + w.seconds;
					co.wait = () => Time.frameCount > frame && Time.time >= until - 1e-4f;
					break;
				case WaitForSecondsRealtime r:
					float realUntil = Time.realtimeSinceStartup + r.seconds;
					co.wait = () => Time.frameCount > frame && Time.realtimeSinceStartup >= realUntil - 1e-4f;
					break;
				case WaitForEndOfFrame _:
					co.endOfFrame = true;
					co.wait = () => true;
					break;
				case CustomYieldInstruction custom:
					co.wait = () => !custom.keepWaiting;
					break;
				case AsyncOperation op:
					co.wait = () => op.isDone;
					break;
				case Coroutine other:
					co.wait = () => other.done;
					break;
				case IEnumerator nested:
					Coroutine child = new Coroutine(co.owner, nested);
					child.parent = co;
					co.wait = () => false;
					coroutines.Add(child);
					Resume(child);
					break;
				default:
					co.wait = () => Time.frameCount > frame;
					break;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			if (co.parent != null && !co.parent.done) Resume(co.parent);
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.endOfFrame != endOfFrame || co.wait == null) continue;
				if (co.owner.destroyed) { Finish(co); continue; }
				if (co.wait()) Resume(co);
			}
		}

		internal static void Stop(MonoBehaviour owner, object routine)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && (co == routine || co.routine == routine || (routine is string name && co.methodName == name)))
					StopTree(co);
		}

		static void StopTree(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			foreach (Coroutine child in coroutines.Where(c => c.parent == co).ToArray()) StopTree(child);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner)
				{
					co.done = true;
					coroutines.Remove(co);
				}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (!invokes.Contains(entry) || entry.due > Time.time + 1e-4f) continue;
				if (entry.owner.destroyed) { invokes.Remove(entry); continue; }
				if (entry.repeat > 0f) entry.due += entry.repeat;
				else invokes.Remove(entry);
				entry.owner.Call(entry.method);
			}
		}
	}
}
