/*
 * Where the last level piece was placed.
 */
using UnityEngine;

public partial class MotorSportsArena
{
	private Vector3 previousPosition;
}
