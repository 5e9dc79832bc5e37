/*
 * The scale that mirrors the projection.
 */
using UnityEngine;

public partial class CameraFlipper
{
	private Vector3 flipVector;
}
