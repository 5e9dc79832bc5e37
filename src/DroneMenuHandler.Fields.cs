/*
 * The size of the window the drone menu lays its items out in, and each layout's slot positions.
 */
using UnityEngine;

public partial class DroneMenuHandler
{
	private Vector2 _windowSize;
}

public partial class DroneLayout
{
	public Vector2[] positions;
}
