/*
 * The bullet's unit direction of flight.
 */
using UnityEngine;

public partial class BulletBehaviour
{
	private Vector2 _dir;
}
