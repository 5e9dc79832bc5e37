/*
 * Where the star rows sit at the start, to put them back.
 */
using UnityEngine;

public partial class FootballModeUI
{
	private Vector2 blueStarOrigAnchors;
	private Vector2 redStarOrigAnchors;
}
