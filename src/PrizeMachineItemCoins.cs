/*
 * A prize-machine prize of coins.
 */
public class PrizeMachineItemCoins : PrizeMachineObject
{
	private readonly int _coinAmount;

	/// <summary>
	/// Passes Coin as the prize type, so code that reads PrizeType knows to cast to this class.
	/// </summary>
	public PrizeMachineItemCoins(int coinAmount) : base(PrizeMachinePrizeType.Coin)
	{
		_coinAmount = coinAmount;
	}

	/// <summary>
	/// Returns the amount exactly as the constructor received it, with no check on zero or negative
	/// values.
	/// </summary>
	public int CoinAmount
	{
		get { return _coinAmount; }
	}
}
