/*
 * The slot's collapsed anchors and the offsets it opens by.
 */
using UnityEngine;

public partial class IAPSlot
{
	private Vector2 anchorMin;
	private Vector2 anchorMax;
	[SerializeField] private Vector2 offsetMin;
	[SerializeField] private Vector2 offsetMax;
}
