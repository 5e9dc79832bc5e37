// Stand-in for UnityEngine.UI.InputField (Unity UI), not the real thing: keeps the text set on it (null as empty, as in Unity); there is no keyboard.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		string fieldText = "";

		public string text
		{
			get { return fieldText; }
			set { fieldText = value ?? ""; }
		}
	}
}
