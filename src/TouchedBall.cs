/*
 * A ball that remembers which player last touched it and shows it: its trail takes that player's
 * colour (blue for player 1, red for player 2). The golf ball and the street basketball are such
 * balls; ShowPlayerColor lets one colour more of itself.
 */
using UnityEngine;

public abstract class TouchedBall : MonoBehaviour
{
	[SerializeField] private TrailRenderer _trail;
	[SerializeField] private Color _player1Color = new Color(0.2f, 1f, 1f);
	[SerializeField] private Color _player2Color = new Color(1f, 0.42745098f, 0.3882353f);

	/// <summary>
	/// 0 until a car touches the ball (BallLauncher sets it back at a launch), then that car's player number.
	/// </summary>
	public int lastTouchedPlayer;

	private void OnCollisionEnter2D(Collision2D collision)
	{
		CarBehavior car = collision.gameObject.GetComponentInParent<CarBehavior>();
		if (car == null)
		{
			return;
		}

		lastTouchedPlayer = car.GetPlayer();
		ShowPlayerColor(lastTouchedPlayer == 1 ? _player1Color : _player2Color);
	}

	protected virtual void ShowPlayerColor(Color color)
	{
		SetTrailColor(color, color);
	}

	/// <summary>
	/// The trail fades from c1 at its head to c2 at its end, both at full opacity.
	/// </summary>
	public void SetTrailColor(Color c1, Color c2)
	{
		if (_trail == null)
		{
			return;
		}

		Gradient gradient = new Gradient();
		GradientColorKey[] colorKeys = new GradientColorKey[2];
		colorKeys[0].color = c1;
		colorKeys[0].time = 0f;
		colorKeys[1].color = c2;
		colorKeys[1].time = 1f;
		GradientAlphaKey[] alphaKeys = new GradientAlphaKey[2];
		alphaKeys[0].alpha = 1f;
		alphaKeys[0].time = 0f;
		alphaKeys[1].alpha = 1f;
		alphaKeys[1].time = 1f;
		gradient.SetKeys(colorKeys, alphaKeys);
		_trail.colorGradient = gradient;
	}
}
