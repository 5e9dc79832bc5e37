/*
 * The street basketball: it remembers which player last touched it and shows it: the trail, the
 * ball's background sprite and its glow take that player's colour, so a basket scores for whoever
 * touched the ball last. BallLauncher resets all three to white and lastTouchedPlayer to 0 when it
 * launches the ball, and untags it, so that no basket counts until a car has touched it.
 */
using UnityEngine;

public class StreetBasketballBehaviour : TouchedBall
{
	public SpriteRenderer ballBg;
	public SpriteRenderer glow;

	protected override void ShowPlayerColor(Color color)
	{
		base.ShowPlayerColor(color);
		gameObject.tag = "Football";
		if (ballBg != null)
		{
			ballBg.color = color;
		}
		if (glow != null)
		{
			glow.color = color;
		}
	}
}
