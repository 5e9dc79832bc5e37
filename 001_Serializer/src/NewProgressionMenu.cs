/*
 * The progression screen: one SportsTree of missions and rewards per sport and event.
 */
using UnityEngine;

public class NewProgressionMenu : MenuScreenBase
{
	public SportsTree[] Trees;
}
