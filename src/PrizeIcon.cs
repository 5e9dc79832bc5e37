/*
 * Icon shown for a tournament prize tier. The name of the value is also the sprite's file name
 * under Resources "Tournament/Icons/"; Custom tiers name their own sprite (CustomIconName) and get
 * the big marker on the prize bar.
 */
public enum PrizeIcon
{
	Coins,
	Tickets,
	Energy,
	FreeSpins,
	Custom
}
