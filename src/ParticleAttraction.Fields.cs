/*
 * The emitter's own place, and the target, direction and step of the attracted particles.
 */
using UnityEngine;

public partial class ParticleAttraction
{
	private Vector3 _defaultPosition;
	private Vector3 _targetPosition;
	private Vector3 _direction;
	private Vector3 _movement;
}
