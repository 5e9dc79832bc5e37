/*
 * The direction of the ball flip's force.
 */
using UnityEngine;

public partial class SuperSoccerCarData
{
	[SerializeField] private Vector2 _ballFlipForceDirection;
}
