// Stand-in for UnityEngine.ScriptableObject (Unity engine), not the real thing: a data asset is a plain object;
// its data is set by whoever creates it.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			InitSerializedFields(so, 0);
			so.name = type.Name;
			StandInHost.FindMessage(type, "OnEnable")?.Invoke(so, null);
			return so;
		}
	}
}
