// Stand-in for UnityEngine.UI's layout components (LayoutElement, HorizontalLayoutGroup, VerticalLayoutGroup, LayoutRebuilder) and UnityEngine.RectOffset (Unity UI), not the real thing: they keep the values set on them; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public float preferredWidth { get; set; } = -1f;
		public float preferredHeight { get; set; } = -1f;
	}

	public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
	{
		// The padding is kept in value fields, so that Instantiate gives each copy its own.
		internal int paddingTop, paddingBottom;

		public RectOffset padding { get { return new RectOffset(this); } }
		public float spacing { get; set; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

namespace UnityEngine
{
	public class RectOffset
	{
		readonly UI.HorizontalOrVerticalLayoutGroup group;

		internal RectOffset(UI.HorizontalOrVerticalLayoutGroup group) { this.group = group; }

		public int top { get { return group.paddingTop; } set { group.paddingTop = value; } }
		public int bottom { get { return group.paddingBottom; } set { group.paddingBottom = value; } }
	}
}
