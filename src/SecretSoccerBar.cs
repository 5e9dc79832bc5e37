/*
 * One player's Super Soccer meters on the match screen: the jump charge and the shot charge of that
 * player's car. Init binds the bar to a car (GameUI and the car itself call it for the car whose
 * player matches Player); from then on each charge change the car reports scales the matching fill
 * from empty to full. A new car replaces the old one, and a destroyed car empties the bar.
 */
using UnityEngine;

public class SecretSoccerBar : MonoBehaviour
{
	/// <summary>
	/// The player (1 or 2) whose car this bar shows.
	/// </summary>
	public int Player = 1;

	[SerializeField] private Transform _jumpFill;
	[SerializeField] private Transform _shootFill;
	/// <summary>
	/// The jump charge that fills the bar; the car's meter tops out at 100.
	/// </summary>
	[SerializeField] private float _maxJumpCharge = 100f;

	private SecretSoccerCarBehaviour _car;

	public void Init(SecretSoccerCarBehaviour car)
	{
		if (car == null)
		{
			return;
		}

		Unbind();
		_car = car;
		_car.OnGainingJumpCharge += ShowJumpCharge;
		_car.OnGainingShootCharge += ShowShootCharge;
		_car.OnCarDestroyEvent += CarDestroyed;

		ShowJumpCharge(_car._jumpCharge);
		ShowShootCharge(_car.ShootCharge);
	}

	private void OnDestroy()
	{
		Unbind();
	}

	private void Unbind()
	{
		if (_car == null)
		{
			_car = null;
			return;
		}
		_car.OnGainingJumpCharge -= ShowJumpCharge;
		_car.OnGainingShootCharge -= ShowShootCharge;
		_car.OnCarDestroyEvent -= CarDestroyed;
		_car = null;
	}

	private void CarDestroyed()
	{
		Unbind();
		ShowJumpCharge(0f);
		ShowShootCharge(0f);
	}

	private void ShowJumpCharge(float charge)
	{
		SetFill(_jumpFill, _maxJumpCharge > 0f ? charge / _maxJumpCharge : 0f);
	}

	/// <summary>
	/// The shot charge already runs from 0 to 1.
	/// </summary>
	private void ShowShootCharge(float charge)
	{
		SetFill(_shootFill, charge);
	}

	private static void SetFill(Transform fill, float amount)
	{
		if (fill == null)
		{
			return;
		}
		Vector3 scale = fill.localScale;
		scale.x = Mathf.Clamp01(amount);
		fill.localScale = scale;
	}
}
