/*
 * The offset the move animation goes to.
 */
using UnityEngine;

public partial class MoveAnimationScriptable
{
	[SerializeField] private Vector3 _endPoint;
}
