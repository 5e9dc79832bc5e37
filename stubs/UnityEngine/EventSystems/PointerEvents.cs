// Stand-in for UnityEngine.EventSystems.PointerEventData and IPointerUpHandler (Unity UI), not the real thing: there is no touch input, so a pointer-up only happens when a caller calls OnPointerUp itself.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}
