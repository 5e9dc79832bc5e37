/*
 * A prize-machine prize that unlocks an arena (level).
 */
public class PrizeMachineItemArena : PrizeMachineObject
{
	private readonly LevelID _arena;

	public PrizeMachineItemArena(LevelID arena) : base(PrizeMachinePrizeType.Arena)
	{
		_arena = arena;
	}

	public LevelID Arena
	{
		get { return _arena; }
	}
}
