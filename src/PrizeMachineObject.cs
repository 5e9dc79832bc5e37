/*
 * A prize drawn by the prize machine. PrizeType says which kind it is, and with it which subclass
 * the object is (coins, a character, an arena, upgrade points or a skin part), so PrizeMachineUI
 * can cast it to read the details. ContentProvider draws the prizes and gives them.
 */
public class PrizeMachineObject
{
	public enum PrizeMachinePrizeType
	{
		List,
		Coin,
		Character,
		Arena,
		UpgradePoint,
		SkinPart
	}

	private readonly PrizeMachinePrizeType _prizeType;

	protected PrizeMachineObject(PrizeMachinePrizeType prizeType)
	{
		_prizeType = prizeType;
	}

	public PrizeMachinePrizeType PrizeType
	{
		get { return _prizeType; }
	}
}
