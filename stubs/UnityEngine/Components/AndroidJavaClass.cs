// Stand-in for UnityEngine.AndroidJavaClass (Unity engine), not the real thing: there is no Java VM, so a call does nothing and returns the type's default.
namespace UnityEngine
{
	public class AndroidJavaClass
	{
		public AndroidJavaClass(string className) { }

		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
	}
}
