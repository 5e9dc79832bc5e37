/*
 * The AI's movement tracking: where the car was last frame and the movement added up since.
 */
using UnityEngine;

public partial class AIAmericanFootballController
{
	private Vector2 lastPosition;
	private Vector2 delta;
}
