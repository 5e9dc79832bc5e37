/*
 * How a skin set becomes available: Earned sets are unlocked part by part as the game hands them
 * out (prizes, purchases); Store sets are owned from the start, every group of them.
 */
public enum SkinUnlockType
{
	Earned,
	Store
}
