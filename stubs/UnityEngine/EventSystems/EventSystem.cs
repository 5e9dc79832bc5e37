// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI), not the real thing: the enabled event system is EventSystem.current and keeps the selected object set on it; there is no input to route.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
		GameObject selected;

		public static EventSystem current { get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; } }

		void OnEnable() { enabledSystems.Add(this); }
		void OnDisable() { enabledSystems.Remove(this); }

		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
	}
}
