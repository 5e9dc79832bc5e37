// Stand-in for UnityEngine.Resources (Unity engine), not the real thing: no asset files ship here, so art
// (sprites, textures, materials, audio) loads as a blank placeholder named after its path, and anything else
// as not found, unless a start or a test added it with StandInHost-style registration through Add.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Not Unity's: puts an asset where Resources.Load finds it (what the build's Resources folder holds).</summary>
		public static void Add(string path, Object asset) { assets[path] = asset; }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out Object found) && type.IsInstanceOfType(found)) return found;
			if (typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) || typeof(Material).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type))
			{
				var blank = (Object)Activator.CreateInstance(type, true);
				blank.name = path.Substring(path.LastIndexOf('/') + 1);
				return blank;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string prefix = path.TrimEnd('/') + "/";
			return assets.Where(a => (a.Key.StartsWith(prefix) || a.Key == path) && a.Value is T).Select(a => (T)a.Value).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
