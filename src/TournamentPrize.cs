/*
 * What a tournament prize tier gives when it is opened: an amount of coins, tickets, energy or free
 * spins, or one skin set for one skin group. Give hands it to the player's saved data;
 * TournamentPrizeManager calls it once per tier and season.
 */
using System;
using UnityEngine;

[Serializable]
public class TournamentPrize
{
	public enum PrizeType
	{
		Coins,
		Tickets,
		Energy,
		FreeSpins,
		Skin
	}

	[SerializeField] private PrizeType _type;
	[SerializeField] private int _amount;
	/// <summary>
	/// For Skin prizes: the skin set id, e.g. "GoldformulaSkin".
	/// </summary>
	[SerializeField] private string _skinSetID;
	[SerializeField] private SkinGroups _skinGroup;

	public TournamentPrize(PrizeType type, int amount, string skinSetID = "", SkinGroups skinGroup = SkinGroups.Car)
	{
		_type = type;
		_amount = amount;
		_skinSetID = skinSetID;
		_skinGroup = skinGroup;
	}

	/// <summary>
	/// Credits the prize to the player. A skin is stored the way SkinManager checks it: the set id
	/// followed by the group name. Returns a short text of what was given, kept in the save as a
	/// record of the given prize.
	/// </summary>
	public string Give()
	{
		var playerData = SingletonBase<GameManager>.Instance.PlayerData;
		switch (_type)
		{
			case PrizeType.Coins:
				// AddCoins only runs the coin meter; the coins themselves are credited here, as the other prizes do.
				playerData.coins += _amount;
				SingletonBase<GameManager>.Instance.AddCoins(_amount);
				break;
			case PrizeType.Tickets:
				playerData.tickets += _amount;
				break;
			case PrizeType.Energy:
				SingletonBase<ResourceManager>.Instance.GiveRawEnergy(_amount, "TournamentPrize");
				break;
			case PrizeType.FreeSpins:
				playerData.freeSpins += _amount;
				DDSportsEventManager.AddSportsEvent(DDSportsEvents.FreeSpinsUpdated, _amount);
				break;
			case PrizeType.Skin:
				if (!playerData.UnlockedParts.Contains(_skinSetID + _skinGroup.ToString()))
				{
					playerData.UnlockedParts.Add(_skinSetID + _skinGroup.ToString());
				}
				return _type + ":" + _skinSetID + _skinGroup;
		}
		return _type + ":" + _amount;
	}
}
