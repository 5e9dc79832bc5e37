/*
 * The networked state of one synced 2D object at one moment: where it is, its rotation about z in
 * degrees, and its velocity (z unused), which clients use to carry the object on between states.
 */
using UnityEngine;

public struct TransformInfo
{
	public Vector2 position;
	public float rotation;
	public Vector3 velocity;
}
