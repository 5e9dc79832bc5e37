/*
 * The level camera's smoothing velocities, and the spawn offsets of the scenes built on this one.
 */
using UnityEngine;

public partial class BaseScene
{
	protected Vector3 CameraVelocity;
	protected Vector3 CameraYVelocity;
	protected Vector3[] spawnOffsets;
}
