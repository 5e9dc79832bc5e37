// Stand-in for UnityEngine.Audio.AudioMixer (Unity engine), not the real thing: a mixer asset that holds its
// groups (by path, e.g. "Master/FX") and the values of the parameters set on it; nothing is mixed or heard.
// Not Unity's: the constructor, which builds the asset the editor would have made (a start or a test creates it
// and puts it where Resources.Load finds it).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly List<KeyValuePair<string, AudioMixerGroup>> groups = new List<KeyValuePair<string, AudioMixerGroup>>();
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		/// <summary>Not Unity's: a mixer with one group per path ("Master", "Master/FX", ...); each group is named after its path's last part.</summary>
		public AudioMixer(params string[] groupPaths)
		{
			foreach (string path in groupPaths)
			{
				var group = new AudioMixerGroup();
				group.name = path.Substring(path.LastIndexOf('/') + 1);
				groups.Add(new KeyValuePair<string, AudioMixerGroup>(path, group));
			}
		}

		/// <summary>Keeps the value; always true, as every parameter counts as exposed here.</summary>
		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		/// <summary>The value last set; false (and 0) for a parameter that was never set.</summary>
		public bool GetFloat(string name, out float value)
		{
			return parameters.TryGetValue(name, out value);
		}

		/// <summary>
		/// The groups whose path holds subPath's parts as a run of whole parts: "FX" finds "Master/FX" and
		/// "Master/FX/Hits"; "Master" finds every group under Master. In the order the groups were made.
		/// </summary>
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			string[] wanted = subPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			return groups.Where(g => Holds(g.Key.Split('/'), wanted)).Select(g => g.Value).ToArray();
		}

		static bool Holds(string[] path, string[] wanted)
		{
			if (wanted.Length == 0) return true;
			for (int start = 0; start + wanted.Length <= path.Length; start++)
			{
				int i = 0;
				while (i < wanted.Length && path[start + i] == wanted[i]) i++;
				if (i == wanted.Length) return true;
			}
			return false;
		}
	}
}
