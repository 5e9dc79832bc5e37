/*
 * Where the text sits at the start.
 */
using UnityEngine;

public partial class ZoomInText
{
	private Vector3 origPos;
}
