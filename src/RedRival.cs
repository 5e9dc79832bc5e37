/*
 * A rival the player meets in the league when they hold a certain number of league stars; the main
 * menu checks the player's current stars against each saved rival's starAmount.
 */
using System;

[Serializable]
public class RedRival
{
	public int starAmount;
}
