/*
 * The coin's resting place, its place in the jump and its original size.
 */
using UnityEngine;

public partial class CoinAnimation
{
	private Vector3 _defaultPosition;
	private Vector3 _animationPosition;
	private Vector2 _origSize;
}
