// Stand-in for UnityEngine.UI.Text (Unity UI), not the real thing: keeps the string and font set on it; nothing is laid out or drawn.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		string shown = "";

		// Unity keeps an empty string for null.
		public virtual string text
		{
			get { return shown; }
			set { shown = value ?? ""; }
		}

		public Font font { get; set; }
	}
}
