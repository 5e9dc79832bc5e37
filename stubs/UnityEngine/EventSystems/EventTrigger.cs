// Stand-in for UnityEngine.EventSystems.EventTrigger (Unity UI), not the real thing: a component that is only switched on and off; no pointer input reaches it.
namespace UnityEngine.EventSystems
{
	public class EventTrigger : MonoBehaviour
	{
	}
}
