// Stand-in for UnityEngine.UI.Button (Unity UI), not the real thing: onClick really calls its listeners when invoked; there is no pointer input, so a click happens only when a caller invokes it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		// Read-only so that Instantiate gives each copy its own event, as Unity's runtime listeners are not copied.
		readonly ButtonClickedEvent clickEvent = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return clickEvent; } }
	}
}
