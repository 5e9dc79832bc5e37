// Stand-in for Unity's coroutine handle and yield instructions (Unity engine), not the real thing: what a
// coroutine may yield; StandInHost's frame loop decides when it resumes.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal Func<bool> wait;
		internal bool endOfFrame, done;
		internal Coroutine parent;
		internal string methodName;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Unity derives WaitForSecondsRealtime from CustomYieldInstruction; here it is a plain
	/// YieldInstruction that only keeps the seconds.
	/// </summary>
	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Func<bool> doneWhen = () => true;
		public bool allowSceneActivation { get; set; } = true;
		public virtual bool isDone { get { return doneWhen(); } }
	}
}
