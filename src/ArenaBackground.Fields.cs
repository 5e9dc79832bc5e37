/*
 * The centres of the background tiles.
 */
using UnityEngine;

public partial class ArenaBackground
{
	private Vector2[] centerPositions;
}
