/*
 * Coin label of a coin meter that counts up to the player's coins. PlayCoins is told how many
 * coins were just added: the label starts that many below the balance and counts up to it over
 * _duration seconds, or shows the balance at once when instant is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CoinCounterAnimation : MonoBehaviour
{
	[SerializeField]
	private float _duration = 1f;

	private Text _label;
	private float _shownCoins;
	private int _targetCoins;
	private float _coinsPerSecond;

	public void PlayCoins(int coins, bool instant = false)
	{
		if (_label == null)
		{
			_label = GetComponent<Text>();
		}

		_targetCoins = SingletonBase<GameManager>.Instance.PlayerData.coins;
		if (instant || _duration <= 0f)
		{
			_shownCoins = _targetCoins;
		}
		else
		{
			// A count already running goes on from where it is; otherwise it starts the added
			// coins below the balance.
			if (Mathf.RoundToInt(_shownCoins) >= _targetCoins || _shownCoins <= 0f)
			{
				_shownCoins = Mathf.Max(0, _targetCoins - coins);
			}
			_coinsPerSecond = Mathf.Max(1f, (_targetCoins - _shownCoins) / _duration);
		}
		Show();
	}

	private void Update()
	{
		if (_label == null || _shownCoins >= _targetCoins)
		{
			return;
		}

		_shownCoins = StepTowards(_shownCoins, _targetCoins, _coinsPerSecond * Time.unscaledDeltaTime);
		Show();
	}

	private void Show()
	{
		_label.text = Mathf.RoundToInt(_shownCoins).ToString();
	}

	/// <summary>
	/// value moved towards target by at most maxStep, landing exactly on it.
	/// </summary>
	private static float StepTowards(float value, float target, float maxStep)
	{
		float delta = target - value;
		return Mathf.Abs(delta) <= maxStep ? target : value + Mathf.Sign(delta) * maxStep;
	}
}
