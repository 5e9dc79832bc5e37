/*
 * Where the item's move starts and ends.
 */
using UnityEngine;

public partial class DroneMenuItem
{
	private Vector2 _moveStartPosition;
	private Vector2 _moveEndPosition;
}
