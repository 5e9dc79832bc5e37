// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI), not the real thing: keeps the reference resolution set on it; nothing is scaled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}
}
