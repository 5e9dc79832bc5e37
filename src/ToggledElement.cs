/*
 * A part of an IAP shop slot with an open and a closed look: ToggleElement(true) shows the objects
 * of the open slot and hides those of the closed one, ToggleElement(false) the other way round.
 */
using UnityEngine;

public class ToggledElement : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _shownWhenOn;

	[SerializeField]
	private GameObject[] _shownWhenOff;

	public void ToggleElement(bool on)
	{
		SetActive(_shownWhenOn, on);
		SetActive(_shownWhenOff, !on);
	}

	private static void SetActive(GameObject[] objects, bool active)
	{
		if (objects == null)
		{
			return;
		}
		foreach (GameObject obj in objects)
		{
			if (obj != null)
			{
				obj.SetActive(active);
			}
		}
	}
}
