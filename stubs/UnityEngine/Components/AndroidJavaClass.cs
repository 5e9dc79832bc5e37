// Stand-in for UnityEngine.AndroidJavaClass and AndroidJavaObject (Unity engine), not the real thing: there is no Java VM, so a call does nothing and returns the type's default.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }

		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
	}
}
