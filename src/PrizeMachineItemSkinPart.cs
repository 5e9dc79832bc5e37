/*
 * A prize-machine prize that unlocks one part (skin group) of a character's skin set; the unlock
 * key in the player data is the skin id followed by the group name.
 */
public class PrizeMachineItemSkinPart : PrizeMachineObject
{
	private readonly string _skinID;
	private readonly SkinGroups _skinGroup;
	private readonly CarID _character;

	public PrizeMachineItemSkinPart(string skinID, SkinGroups skinGroup, CarID character) : base(PrizeMachinePrizeType.SkinPart)
	{
		_skinID = skinID;
		_skinGroup = skinGroup;
		_character = character;
	}

	public string SkinID
	{
		get { return _skinID; }
	}

	public SkinGroups SkinGroup
	{
		get { return _skinGroup; }
	}

	public CarID Character
	{
		get { return _character; }
	}
}
