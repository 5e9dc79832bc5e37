// Stand-in for UnityEngine.UI.Outline (Unity UI), not the real thing: keeps the effect colour set on it; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Outline : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}
}
