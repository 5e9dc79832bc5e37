// Stand-in for UnityEngine.UI.Graphic (Unity UI), not the real thing: keeps the colour set on it and finds its RectTransform and Canvas; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		// The nearest active and enabled Canvas on this object or above it, as Unity finds it.
		public Canvas canvas
		{
			get
			{
				foreach (Canvas c in GetComponentsInParent<Canvas>())
					if (c.isActiveAndEnabled) return c;
				return null;
			}
		}
	}
}
