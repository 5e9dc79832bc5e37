/*
 * Draws and gives the prize machine's prizes. It keeps the content the machine can still hand
 * out (characters and arenas unlocked by the slot machine that the player lacks, and the parts of
 * the configured prize skins the player has not unlocked) and a probability for each prize kind,
 * worked out from the inspector weights over the kinds that can still be given: a kind with
 * nothing left to give gets probability 0, and coins can always be given. Init loads both once the
 * player data is there; ReloadLockedItems and CalculateProbabilities redo them after the player's
 * content or balance changed elsewhere, and GivePrize redoes them after each prize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContentProvider : SingletonBase<ContentProvider>
{
	/// <summary>
	/// Relative chance of each prize kind while it can still be given.
	/// </summary>
	[SerializeField] private int _coinWeight = 40;
	[SerializeField] private int _upgradePointWeight = 30;
	[SerializeField] private int _skinPartWeight = 15;
	[SerializeField] private int _characterWeight = 10;
	[SerializeField] private int _arenaWeight = 5;

	/// <summary>
	/// A coin prize is one of these amounts, picked with equal chance.
	/// </summary>
	[SerializeField] private int[] _coinAmounts = { 50, 75 };
	/// <summary>
	/// Upgrade points in one upgrade point prize; fewer are given when the character needs fewer.
	/// </summary>
	[SerializeField] private int _upgradePointAmount = 5;
	/// <summary>
	/// Skin set ids the machine can give parts of, such as "RedtigerSkin"; the character is the
	/// CarID whose name the id contains.
	/// </summary>
	[SerializeField] private List<string> _prizeSkinIDs = new List<string>();

	private readonly List<CarID> _lockedCharacters = new List<CarID>();
	private readonly List<LevelID> _lockedArenas = new List<LevelID>();
	private readonly List<PrizeMachineItemSkinPart> _lockedSkinParts = new List<PrizeMachineItemSkinPart>();

	/// <summary>
	/// Probability of each prize kind; they add up to 1.
	/// </summary>
	private readonly Dictionary<PrizeMachineObject.PrizeMachinePrizeType, float> _probabilities = new Dictionary<PrizeMachineObject.PrizeMachinePrizeType, float>();

	public IEnumerator Init()
	{
		ReloadLockedItems();
		yield return null;
	}

	/// <summary>
	/// Rebuilds the lists of content the player does not own yet, then the probabilities.
	/// </summary>
	public void ReloadLockedItems()
	{
		GameManager gameManager = SingletonBase<GameManager>.Instance;

		_lockedCharacters.Clear();
		foreach (int id in gameManager.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine))
		{
			_lockedCharacters.Add((CarID)id);
		}

		_lockedArenas.Clear();
		foreach (int id in gameManager.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine))
		{
			_lockedArenas.Add((LevelID)id);
		}

		_lockedSkinParts.Clear();
		foreach (string skinID in _prizeSkinIDs)
		{
			CarID character;
			if (!TryGetCharacterOfSkin(skinID, out character))
			{
				Debug.LogWarning("ContentProvider: no character found for prize skin " + skinID);
				continue;
			}

			foreach (SkinGroups group in Enum.GetValues(typeof(SkinGroups)))
			{
				if (!gameManager.PlayerData.UnlockedParts.Contains(skinID + group.ToString()))
				{
					_lockedSkinParts.Add(new PrizeMachineItemSkinPart(skinID, group, character));
				}
			}
		}

		CalculateProbabilities();
	}

	/// <summary>
	/// Shares the probability out over the prize kinds that can be given now, in proportion to
	/// their weights. Upgrade points count only while some owned character still needs them.
	/// </summary>
	public void CalculateProbabilities()
	{
		Dictionary<PrizeMachineObject.PrizeMachinePrizeType, int> weights = new Dictionary<PrizeMachineObject.PrizeMachinePrizeType, int>();
		weights[PrizeMachineObject.PrizeMachinePrizeType.Coin] = _coinAmounts.Length > 0 ? Mathf.Max(_coinWeight, 0) : 0;
		weights[PrizeMachineObject.PrizeMachinePrizeType.Character] = _lockedCharacters.Count > 0 ? Mathf.Max(_characterWeight, 0) : 0;
		weights[PrizeMachineObject.PrizeMachinePrizeType.Arena] = _lockedArenas.Count > 0 ? Mathf.Max(_arenaWeight, 0) : 0;
		weights[PrizeMachineObject.PrizeMachinePrizeType.SkinPart] = _lockedSkinParts.Count > 0 ? Mathf.Max(_skinPartWeight, 0) : 0;

		int upgradesCanGive;
		bool upgradesNeeded = SingletonBase<GameManager>.Instance.GetCharIdForUpgrades(1, out upgradesCanGive) > 0;
		weights[PrizeMachineObject.PrizeMachinePrizeType.UpgradePoint] = upgradesNeeded ? Mathf.Max(_upgradePointWeight, 0) : 0;

		int total = 0;
		foreach (int weight in weights.Values)
		{
			total += weight;
		}

		_probabilities.Clear();
		foreach (KeyValuePair<PrizeMachineObject.PrizeMachinePrizeType, int> pair in weights)
		{
			_probabilities[pair.Key] = total > 0 ? (float)pair.Value / total : 0f;
		}
	}

	/// <summary>
	/// Draws a prize kind by its probability, then a prize of that kind. It gives nothing yet:
	/// the caller hands the prize to GivePrize once the machine has stopped.
	/// </summary>
	public PrizeMachineObject GetRandomPrize()
	{
		PrizeMachineObject.PrizeMachinePrizeType prizeType = DrawPrizeType();

		switch (prizeType)
		{
			case PrizeMachineObject.PrizeMachinePrizeType.Character:
				return new PrizeMachineItemCharacter(_lockedCharacters[UnityEngine.Random.Range(0, _lockedCharacters.Count)]);

			case PrizeMachineObject.PrizeMachinePrizeType.Arena:
				return new PrizeMachineItemArena(_lockedArenas[UnityEngine.Random.Range(0, _lockedArenas.Count)]);

			case PrizeMachineObject.PrizeMachinePrizeType.SkinPart:
				return _lockedSkinParts[UnityEngine.Random.Range(0, _lockedSkinParts.Count)];

			case PrizeMachineObject.PrizeMachinePrizeType.UpgradePoint:
				int upgradesCanGive;
				int characterId = SingletonBase<GameManager>.Instance.GetCharIdForUpgrades(_upgradePointAmount, out upgradesCanGive);
				if (characterId > 0)
				{
					return new PrizeMachineItemUpgradePoint(upgradesCanGive, (CarID)characterId);
				}
				break;
		}

		return new PrizeMachineItemCoins(_coinAmounts.Length > 0 ? _coinAmounts[UnityEngine.Random.Range(0, _coinAmounts.Length)] : 0);
	}

	/// <summary>
	/// Adds the prize to the player's data, then refreshes what is left to give. Saving is left to
	/// the caller.
	/// </summary>
	public void GivePrize(PrizeMachineObject prize)
	{
		if (prize == null)
		{
			return;
		}

		GameManager gameManager = SingletonBase<GameManager>.Instance;
		string description = prize.PrizeType.ToString();

		switch (prize.PrizeType)
		{
			case PrizeMachineObject.PrizeMachinePrizeType.Coin:
				PrizeMachineItemCoins coins = (PrizeMachineItemCoins)prize;
				gameManager.PlayerData.coins += coins.CoinAmount;
				gameManager.GotIncomeFromSource(coins.CoinAmount, "PrizeMachine");
				description += " " + coins.CoinAmount;
				break;

			case PrizeMachineObject.PrizeMachinePrizeType.Character:
				PrizeMachineItemCharacter character = (PrizeMachineItemCharacter)prize;
				gameManager.AddItemToPlayersCollection(Utils.ItemType.Car, (int)character.Character);
				description += " " + character.Character;
				break;

			case PrizeMachineObject.PrizeMachinePrizeType.Arena:
				PrizeMachineItemArena arena = (PrizeMachineItemArena)prize;
				gameManager.AddItemToPlayersCollection(Utils.ItemType.Level, (int)arena.Arena);
				description += " " + arena.Arena;
				break;

			case PrizeMachineObject.PrizeMachinePrizeType.UpgradePoint:
				PrizeMachineItemUpgradePoint upgradePoint = (PrizeMachineItemUpgradePoint)prize;
				// Upgrade points are kept per character under the 1-based car id minus one.
				int index = (int)upgradePoint.Character - 1;
				if (gameManager.PlayerData.characterUpgradePoints.ContainsKey(index))
				{
					gameManager.PlayerData.characterUpgradePoints[index] += upgradePoint.UpgradePointAmount;
				}
				else
				{
					gameManager.PlayerData.characterUpgradePoints.Add(index, upgradePoint.UpgradePointAmount);
				}
				description += " " + upgradePoint.UpgradePointAmount + " " + upgradePoint.Character;
				break;

			case PrizeMachineObject.PrizeMachinePrizeType.SkinPart:
				PrizeMachineItemSkinPart skinPart = (PrizeMachineItemSkinPart)prize;
				string partKey = skinPart.SkinID + skinPart.SkinGroup.ToString();
				if (!gameManager.PlayerData.UnlockedParts.Contains(partKey))
				{
					gameManager.PlayerData.UnlockedParts.Add(partKey);
				}
				description += " " + partKey;
				break;
		}

		SingletonBase<AnalyticsManager>.Instance.LogEventPrizeMachineAnalytics(AnalyticsManager.PrizeMachineAnalytics.OnPrizeWon, description);

		ReloadLockedItems();
	}

	private PrizeMachineObject.PrizeMachinePrizeType DrawPrizeType()
	{
		float pivot = UnityEngine.Random.Range(0f, 1f);
		float runningSum = 0f;
		PrizeMachineObject.PrizeMachinePrizeType lastPossible = PrizeMachineObject.PrizeMachinePrizeType.Coin;

		foreach (KeyValuePair<PrizeMachineObject.PrizeMachinePrizeType, float> pair in _probabilities)
		{
			if (pair.Value <= 0f)
			{
				continue;
			}

			lastPossible = pair.Key;
			runningSum += pair.Value;
			if (pivot < runningSum)
			{
				return pair.Key;
			}
		}

		// A pivot of exactly 1, or a sum that rounding left a hair under 1, falls to the last possible kind.
		return lastPossible;
	}

	/// <summary>
	/// The character whose CarID name the skin id contains; the longest name wins, so an id never
	/// goes to a car whose name is only part of another's.
	/// </summary>
	private static bool TryGetCharacterOfSkin(string skinID, out CarID character)
	{
		character = default(CarID);
		int bestLength = 0;
		foreach (CarID car in Enum.GetValues(typeof(CarID)))
		{
			string name = car.ToString();
			if (name.Length > bestLength && skinID.Contains(name))
			{
				character = car;
				bestLength = name.Length;
			}
		}
		return bestLength > 0;
	}
}
