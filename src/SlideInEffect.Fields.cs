/*
 * The anchored position the element slides in to.
 */
using UnityEngine;

public partial class SlideInEffect
{
	private Vector3 targetPos;
}
