/*
 * The "change skin" button of the car carousel; the carousel makes it clickable only for cars
 * that have skins to change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Base
{
	public class ChangeSkinButton : MonoBehaviour
	{
		[SerializeField] private Button _button;

		public void SetChangeSkinButtonInteractable(bool interactable)
		{
			Button button = _button != null ? _button : GetComponent<Button>();
			if (button != null)
			{
				button.interactable = interactable;
			}
		}
	}
}
