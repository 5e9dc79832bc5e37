/*
 * The slide-in menu at the side of the menu screens. ToggleSidebarInteractiveState switches all
 * its buttons on or off together, so nothing there can be pressed while, say, the casino reels
 * spin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SidebarScript : MonoBehaviour
{
	public void ToggleSidebarInteractiveState(bool interactable)
	{
		foreach (Selectable selectable in GetComponentsInChildren<Selectable>(true))
		{
			selectable.interactable = interactable;
		}
	}
}
