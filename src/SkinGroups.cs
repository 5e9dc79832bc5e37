/*
 * The parts of an outfit that can be changed one by one: the car body, the driver's helmet, and
 * the effects (tyres, trail and jump effect). Saved outfits map each group to a skin set id, and an
 * unlocked part is saved as the set id followed by the group's name.
 */
public enum SkinGroups
{
	Car,
	Helmet,
	Effects
}
