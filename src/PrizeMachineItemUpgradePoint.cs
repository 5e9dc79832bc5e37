/*
 * A prize-machine prize of upgrade points for one owned character.
 */
public class PrizeMachineItemUpgradePoint : PrizeMachineObject
{
	private readonly int _upgradePointAmount;
	private readonly CarID _character;

	public PrizeMachineItemUpgradePoint(int upgradePointAmount, CarID character) : base(PrizeMachinePrizeType.UpgradePoint)
	{
		_upgradePointAmount = upgradePointAmount;
		_character = character;
	}

	public int UpgradePointAmount
	{
		get { return _upgradePointAmount; }
	}

	public CarID Character
	{
		get { return _character; }
	}
}
