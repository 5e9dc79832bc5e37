// Stand-in for UnityEngine.EventSystems.PointerEventData and IPointerUpHandler (Unity UI), not the real thing: there is no touch input, so no pointer-up happens; the handler interface is only a marker here.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerUpHandler
	{
	}
}
