/*
 * Invokes the sibling Button's onClick listeners whenever a pointer-up event reaches this object.
 * Objects without a Button do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OnClickUp : MonoBehaviour, IPointerUpHandler {

	private Button btn;
	public ScrollRect sr;

	public void OnPointerUp(PointerEventData eventData)
	{
		btn = GetComponent<Button>();
		if ( btn != null)
		{
			btn.onClick.Invoke();
		}
	}

}
