/*
 * Base of the popups MenuHandler shows over the menu screens. SetSortingOrder puts the popup's
 * canvas above the others; Hide closes it and tells the MenuHandler it was dismissed, which moves
 * the popup queue on and destroys the popup.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour
{
	public virtual void SetSortingOrder(int sortingOrder)
	{
		Canvas canvas = GetComponent<Canvas>();
		if (canvas == null)
		{
			canvas = gameObject.AddComponent<Canvas>();
		}
		canvas.overrideSorting = true;
		canvas.sortingOrder = sortingOrder;
	}

	private bool _dismissed;

	/// <summary>
	/// Only the first call counts, so a popup is dismissed and destroyed once.
	/// </summary>
	public virtual void Hide()
	{
		if (_dismissed)
		{
			return;
		}
		_dismissed = true;

		MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
		if (menuHandler == null)
		{
			menuHandler = FindObjectOfType<MenuHandler>();
		}

		gameObject.SetActive(false);
		if (menuHandler != null)
		{
			menuHandler.PopupDismissed(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
