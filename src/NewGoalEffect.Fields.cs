/*
 * Where the goal effect sits at the start.
 */
using UnityEngine;

public partial class NewGoalEffect
{
	private Vector3 origPos;
}
