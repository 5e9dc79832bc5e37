/*
 * How much the scale grows each frame.
 */
using UnityEngine;

public partial class ZoomInEffect
{
	private Vector3 step;
}
