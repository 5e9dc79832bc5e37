/*
 * The gameplay event family of DDSportsEventManager. No event of this family is posted or observed
 * by the game yet, so it has no members.
 */

public enum DDSportsGameplayEvents
{
}
