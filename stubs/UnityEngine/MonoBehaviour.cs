// Stand-in for UnityEngine.MonoBehaviour (Unity engine), not the real thing: the life cycle messages
// (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, private ones included,
// found by reflection), coroutines and Invoke, all driven by StandInHost's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;

		internal void Activate()
		{
			if (!awoken)
			{
				awoken = true;
				StandInHost.Register(this);
				Call("Awake");
				if (destroyed || !gameObject.activeInHierarchy) return;
			}
			if (enabled && !enabledCalled && gameObject.activeInHierarchy)
			{
				enabledCalled = true;
				Call("OnEnable");
			}
		}

		internal void Deactivate()
		{
			StandInHost.StopCoroutines(this);
			if (enabledCalled)
			{
				enabledCalled = false;
				Call("OnDisable");
			}
		}

		internal void EnabledChanged()
		{
			if (!gameObject.activeInHierarchy) return;
			if (enabled) Activate();
			else if (enabledCalled)
			{
				enabledCalled = false;
				Call("OnDisable");
			}
		}

		internal void Teardown(bool wasActive)
		{
			if (destroyed) return;
			StandInHost.StopCoroutines(this);
			StandInHost.CancelInvokes(this, null);
			if (enabledCalled)
			{
				enabledCalled = false;
				Call("OnDisable");
			}
			if (awoken) Call("OnDestroy");
			StandInHost.Unregister(this);
		}

		internal bool Runs { get { return !destroyed && awoken && enabled && gameObject.activeInHierarchy; } }

		internal object Call(string message)
		{
			MethodInfo m = StandInHost.FindMessage(GetType(), message);
			if (m == null) return null;
			try
			{
				object result = m.Invoke(this, null);
				if (result is IEnumerator routine) return StartCoroutine(routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				StandInHost.Fault(e.InnerException);
				return null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return StandInHost.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = StandInHost.FindMessage(GetType(), methodName);
			// If no method has this name, m is null and this line throws a NullReferenceException
			// in this stub, unlike Unity, which logs an error instead of throwing.
			Coroutine co = StartCoroutine((IEnumerator)m.Invoke(this, null));
			co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(Coroutine routine) { StandInHost.Stop(this, routine); }
		public void StopCoroutine(string methodName) { StandInHost.Stop(this, methodName); }
		public void StopCoroutine(IEnumerator routine) { StandInHost.Stop(this, routine); }
		public void StopAllCoroutines() { StandInHost.StopCoroutines(this); }

		public void Invoke(string methodName, float time) { StandInHost.AddInvoke(this, methodName, time, -1f); }
		public void CancelInvoke(string methodName) { StandInHost.CancelInvokes(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
