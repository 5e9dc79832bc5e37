/*
 * The upgrade panel of the character upgrade menu: shown for a character the player owns, hidden
 * for a locked one.
 */
using UnityEngine;

public class ShowHideUpgrade : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
