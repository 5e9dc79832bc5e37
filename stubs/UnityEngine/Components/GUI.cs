// Stand-in for UnityEngine.GUIText and GUIUtility (Unity engine), not the real thing: a GUIText keeps its text, and the system clipboard is a string kept in memory; nothing is drawn.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}

	public static class GUIUtility
	{
		/// <summary>The clipboard: what was last copied to it in this run, "" before that.</summary>
		public static string systemCopyBuffer { get; set; } = "";
	}
}
