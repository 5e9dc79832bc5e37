/*
 * Where the recording quad sits and its lower right corner.
 */
using UnityEngine;

public partial class BgScreen
{
	private Vector3 _recordQuadPos;
	private Vector3 _recordQuadLowerRight;
}
