/*
 * A prize-machine prize that unlocks a character (car).
 */
public class PrizeMachineItemCharacter : PrizeMachineObject
{
	private readonly CarID _character;

	public PrizeMachineItemCharacter(CarID character) : base(PrizeMachinePrizeType.Character)
	{
		_character = character;
	}

	public CarID Character
	{
		get { return _character; }
	}
}
