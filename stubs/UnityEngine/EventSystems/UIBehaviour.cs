// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI), not the real thing: the base of the UI components, with the life cycle message that UI subclasses in the game override.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Start() { }
	}
}
