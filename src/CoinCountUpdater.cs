/*
 * The coin counter: shows the player's coins and, when they rise after a caller named the point
 * they come from with CoinsAddedFrom, sends the gain there as coins flying to the coin icon, the
 * shown number catching up as each one lands. A gain with no source shows at once; a loss always
 * does.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCountUpdater : CountUpdater
{
	/// <summary>
	/// Most coins sent flying for one gain; a bigger gain splits its amount among them.
	/// </summary>
	private const int MaxFlyingCoins = 10;

	/// <summary>
	/// A NaN x means no source; static so that any caller can set it without a reference to the
	/// counter.
	/// </summary>
	private static Vector3 _positionCoinsAreComingFrom = new Vector3(float.NaN, float.NaN, float.NaN);

	[SerializeField]
	private Text _coinText;

	public static void CoinsAddedFrom(Vector3 position)
	{
		_positionCoinsAreComingFrom = position;
	}

	protected override int GetCurrentCount()
	{
		return SingletonBase<GameManager>.Instance.PlayerData.coins;
	}

	protected override bool CanStartUp()
	{
		GameManager gameManager = SingletonBase<GameManager>.Instance;
		return gameManager != null && gameManager.PlayerData != null;
	}

	protected override void StartUp()
	{
		SetText(currentCount);
	}

	protected override void CountChanged(int OldCount, int NewCount)
	{
	}

	protected override void GainedItems(int diff)
	{
		if (float.IsNaN(_positionCoinsAreComingFrom.x) || itemImage == null)
		{
			SetText(currentCount - itemBuffer);
			PulseText(CurveOnChangeMore);
			return;
		}

		Vector3 from = _positionCoinsAreComingFrom;
		_positionCoinsAreComingFrom = new Vector3(float.NaN, float.NaN, float.NaN);

		// Each flying coin carries an even share; the first one also carries the remainder, so
		// 25 coins in 10 flyers land as 7, then nine times 2.
		int flyers = diff < MaxFlyingCoins ? diff : MaxFlyingCoins;
		int share = diff / flyers;
		int first = share + diff % flyers;
		itemBuffer += diff;

		int landed = 0;
		ParticleGenerator.CreateParticleAttraction(itemImage.transform, from, flyers, () =>
		{
			ItemAdded(landed == 0 ? first : share);
			landed++;
		});
	}

	protected override void LostItems(int diff)
	{
		PulseText(CurveOnChangeLess);
		ResetBuffer();
		SetText(currentCount);
	}

	protected override void ResetBuffer()
	{
		base.ResetBuffer();
		_positionCoinsAreComingFrom = new Vector3(float.NaN, float.NaN, float.NaN);
	}

	protected override void ItemAdded(int amount)
	{
		base.ItemAdded(amount);
		SetText(currentCount - itemBuffer);
		DDBasicAnimations.SimpleTransformScaling(itemImage.transform, 0.2f, CurveOnChangeMore);
	}

	private void PulseText(AnimationCurve curve)
	{
		if (_coinText != null)
		{
			DDBasicAnimations.SimpleTransformScaling(_coinText.transform, 0.5f, curve);
		}
	}

	private void SetText(int amount)
	{
		if (_coinText != null)
		{
			_coinText.text = amount.ToString();
		}
	}
}
