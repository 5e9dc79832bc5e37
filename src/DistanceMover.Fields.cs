/*
 * The anchor points this object and its target are measured from, and the direction it moves along.
 */
using UnityEngine;

public partial class DistanceMover
{
	[SerializeField] private Vector2 anchor;
	[SerializeField] private Vector2 targetAnchor;
	private Vector2 _anchorLocalPosition;
	private Vector2 _targetAnchorLocalPosition;
	private Vector2 _unit;
}
