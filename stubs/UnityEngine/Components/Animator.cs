// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity engine), not the real thing: an animator keeps the parameters (triggers, bools, integers) and speed set on it; no state machine runs, so it is in no named state.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		public float speed { get; set; } = 1f;

		/// <summary>A fixed hash of the name (FNV-1a over its characters), the same for the same name in every run.</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				uint hash = 2166136261;
				foreach (char c in name)
				{
					hash ^= c;
					hash *= 16777619;
				}
				return (int)hash;
			}
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }

		/// <summary>No state machine runs: the state of every layer has no name.</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
	}

	public struct AnimatorStateInfo
	{
		/// <summary>True if the state has that name; the stand-in's states have none, so this is false.</summary>
		public bool IsName(string name) { return false; }
	}
}
