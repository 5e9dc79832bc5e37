/*
 * Marker that dialogs look up as the target of their in and out animations.
 */
using UnityEngine;

public class DialogElement : MonoBehaviour {
	public DialogElement()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
