// Stand-in for UnityEngine.AndroidJavaClass and AndroidJavaObject (Unity engine), not the real thing: there is no Java VM, so a call does nothing and returns the type's default,
// except the clipboard plug-in's class, whose setText and getText keep the text as the device's clipboard does.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		const string ClipboardClass = "jp.ne.donuts.uniclipboard.Clipboard";
		static string clipboardText;
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

		public void CallStatic(string methodName, params object[] args)
		{
			if (className == ClipboardClass && methodName == "setText") clipboardText = (string)args[0];
		}
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			if (className == ClipboardClass && methodName == "getText") return (ReturnType)(object)clipboardText;
			return default(ReturnType);
		}
	}
}
