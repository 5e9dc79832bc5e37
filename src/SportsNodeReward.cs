/*
 * One reward of a sports-tree reward node, set in the inspector: what it gives and how much.
 * Claiming the node adds the amount to the player's coins or tickets (upgrade points give nothing
 * yet).
 */
using System;

[Serializable]
public class SportsNodeReward
{
	public enum RewardType
	{
		Coins,
		Tickets,
		UpgradePoints
	}

	public RewardType RType = RewardType.Coins;
	public int Amount;
}
