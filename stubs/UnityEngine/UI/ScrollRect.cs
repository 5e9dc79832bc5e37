// Stand-in for UnityEngine.UI.ScrollRect (Unity UI), not the real thing: keeps its content, the vertical flag and the normalized scroll position set on it; nothing scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public bool vertical { get; set; } = true;
		public Vector2 normalizedPosition { get; set; }

		public float horizontalNormalizedPosition
		{
			get { return normalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, normalizedPosition.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return normalizedPosition.y; }
			set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
		}
	}
}
