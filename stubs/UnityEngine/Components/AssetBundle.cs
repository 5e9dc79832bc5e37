// Stand-in for UnityEngine.AssetBundle (Unity engine), not the real thing: no bundle files ship here, so loading one finds nothing, as Unity does for a missing file.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		AssetBundle() { }

		/// <summary>There are no bundle files to read: null, as for a file that is not there.</summary>
		public static AssetBundle LoadFromFile(string path) { return null; }

		public bool Contains(string name) { return false; }
		public T LoadAsset<T>(string name) where T : Object { return null; }
	}
}
