/*
 * Where the text starts, where it loops back from, and the way it moves.
 */
using UnityEngine;

public partial class LoopingText
{
	private Vector3 _startPoint;
	[SerializeField] private Vector3 _endPoint;
	private Vector3 _direction;
}
