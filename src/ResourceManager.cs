/*
 * Tracks the player's energy and coins, refilling energy on a server-clock timer and spending it
 * on tournament entries. Energy and coins live on GameManager's PlayerData, while the private
 * PlayerResource dictionary is a separate clamped store whose check and spend methods only see
 * types loaded into it. Init runs a catch-up refill and then subscribes to UpdateManager ticks, so
 * CheckEnergy runs about ten times a second. Each check grants energy for every whole interval
 * that has passed and refreshes the countdown text. The spending methods log to AnalyticsManager
 * and raise sports events so other systems can react.
 */
using System.Collections.Generic;
using DDExtensionMethods;
using Pribevik.Sports;
using UnityEngine;

public enum PlayerResourceType
{
	Energy,
	Coins
}

public class ResourceManager : SingletonBase<ResourceManager>
{
	/// <summary>
	/// Holds one resource value. The setter clamps it into 0..MaxValue, but the constructor stores
	/// currentValue without clamping.
	/// </summary>
	[System.Serializable]
	private class PlayerResource
	{
		private int _currentValue;
		private int _maxValue;

		public PlayerResource(int currentValue, int maxValue)
		{
			_maxValue = maxValue;
			_currentValue = currentValue;
		}

		public int CurrentValue
		{
			get
			{
				return _currentValue;
			}
			set
			{
				_currentValue = value;
				_currentValue = Mathf.Clamp(_currentValue, 0, _maxValue);
			}
		}

		public int MaxValue
		{
			get
			{
				return _maxValue;
			}
		}
	}

	public delegate void DoOnPlayerResourceChange(PlayerResourceType playerResourceType, int currentValue);

	/// <summary>
	/// Starts with an empty handler, so raising the event works even when nothing has subscribed.
	/// </summary>
	public static event DoOnPlayerResourceChange OnPlayerResourceChange = delegate {};

	/// <summary>
	/// Seconds of update time gathered since the last energy check.
	/// </summary>
	private float _pollTime;
	private bool isOnline;
	private Dictionary<PlayerResourceType,PlayerResource> _playerResourcesDict = new Dictionary<PlayerResourceType,PlayerResource>();
	/// <summary>
	/// Energy granted for each elapsed interval of _timeInSecondsForEachEnergyUpdate, so 5 energy
	/// every 300 seconds.
	/// </summary>
	private int EnergyAmount = 5;
	private int _timeInSecondsForEachEnergyUpdate = 300;
	private int TournamentEnergyCost = 15;
	private string offlineTranslation = string.Empty;
	private string nextEnergyAddition = string.Empty;
	private int nextEnergyAdditionInSeconds;
	/// <summary>
	/// Threshold for HasLowEnergy: at 14 or below the player cannot pay the standard tournament
	/// cost of 15.
	/// </summary>
	private int _lowEnergy = 14;

	private void LoadPlayerResources()
	{
		var playerData = SingletonBase<GameManager>.instance.PlayerData;

		_playerResourcesDict.Clear();
		// Coins are capped at 999999999 and energy at 100 here, independent of the
		// PlayerData.maxEnergy used by the timer code.
		_playerResourcesDict.Add(PlayerResourceType.Coins, new PlayerResource(playerData.coins, 999999999));
		_playerResourcesDict.Add(PlayerResourceType.Energy, new PlayerResource(playerData.energy, 100));
	}

	public void AddPlayerResource(PlayerResourceType playerResource, int amount)
	{
		if(_playerResourcesDict.ContainsKey(playerResource))
		{
			// Unknown types are ignored. The setter clamps the sum, so adding past the cap, or
			// adding a large negative amount, ends at MaxValue or 0.
			_playerResourcesDict[playerResource].CurrentValue += amount;
		}
	}

	void SubstractPlayerResource(PlayerResourceType playerResource, int cost)
	{
		if (HasEnoughPlayerResource(playerResource, cost) && _playerResourcesDict.ContainsKey(playerResource) )
		{
			_playerResourcesDict[playerResource].CurrentValue -= cost;
			NotifyPlayerResourceChange(playerResource);
		}
	}

	public bool HasEnoughPlayerResource(PlayerResourceType playerResourceType, int cost)
	{
		if (_playerResourcesDict.ContainsKey(playerResourceType))
		{
			return _playerResourcesDict[playerResourceType].CurrentValue >= cost;
		}

		return false;
	}

	public bool TryUsingPlayerResource(PlayerResourceType playerResourceType, int cost)
	{
		if(HasEnoughPlayerResource(playerResourceType, cost))
		{
			// HasEnoughPlayerResource has already confirmed the key, so this indexer cannot miss.
			// Unlike SubstractPlayerResource, this path raises no change event.
			_playerResourcesDict[playerResourceType].CurrentValue -= cost;
			return true;
		}
		return false;
	}

	
	void NotifyPlayerResourceChange(PlayerResourceType playerResourceType)
	{
		if (OnPlayerResourceChange != null)
		{
			OnPlayerResourceChange(playerResourceType, _playerResourcesDict[playerResourceType].CurrentValue);
		}
	}


	int TimeInSecondsForEachEnergyUpdate { 	get { return _timeInSecondsForEachEnergyUpdate;} }
	public int GetTournamentCost { get { return TournamentEnergyCost; } }
	public string NextEnergyAddition   { get { return nextEnergyAddition; } }
    public int NextEnergyAdditionInMinutes { get { return nextEnergyAdditionInSeconds / 60; } }
	public int MinutesUntilEnergyIsFull
	{
		get
		{
			int energyUntilFull = SingletonBase<GameManager>.Instance.PlayerData.maxEnergy - SingletonBase<GameManager>.Instance.PlayerData.energy;

			if (energyUntilFull > 0)
			{
				// Counts fractional steps of 5 energy at 300 seconds each. For example, 20 missing
				// energy is 4 steps, or 1200 seconds, which returns 20 minutes. Time already
				// elapsed toward the next grant is not subtracted.
				int seconds = (int)(((float)energyUntilFull / (float)EnergyAmount) * TimeInSecondsForEachEnergyUpdate);
				return seconds/60;
			}

			return 0;
		}
	}

	public System.Collections.IEnumerator Init()
	{
		isOnline = SingletonBase<GameManager>.instance.isOnline;
		offlineTranslation = SingletonBase<LocalizationManager>.instance.GetString("offline");

		// Catch-up pass that grants every whole interval that passed while the game was closed,
		// before per-frame checks begin.
		CheckEnergy(true);

		yield return null;

		SubscribeToUpdateManagerEvents(true);
	}

	int SecondsSinceLastEnergyAddition()
	{
		// Seconds elapsed on the server clock since the last grant, truncated to an integer.
		int seconds = (int)(SingletonBase<GameManager>.instance.GetServerTime() - SingletonBase<GameManager>.instance.PlayerData.lastEnergyGiven).TotalSeconds;

		// A negative span, where the stored lastEnergyGiven is ahead of the current server time,
		// becomes 10000. That counts as 33 whole 300-second intervals and triggers a large grant,
		// which GiveEnergy caps at maxEnergy.
		if (seconds < 0)
			return 10000;
		else
			return seconds;
	}

	void SubscribeToUpdateManagerEvents(bool subscribe)
	{
		// Always unsubscribes first, so calling this twice with true still leaves one handler, and
		// calling it with false only removes the handler.
		UpdateManager.OnUpdateDeltaTime -= OnUpdateDeltaTime;

		if (subscribe)
			UpdateManager.OnUpdateDeltaTime += OnUpdateDeltaTime;
	}

	void OnUpdateDeltaTime(float deltaTime)
	{
		_pollTime += deltaTime;

		// Checks energy usage and works with nextEnergyAddition
		if (_pollTime > 0.1f)
		{
			// Resetting to zero rather than subtracting drops the overshoot, so checks run at
			// least 0.1 seconds apart.
			_pollTime = 0;
			CheckEnergy();

		}
	}

	private void CheckEnergy(bool onInit = false)
	{
		// The online flag is read again on every pass. When offline, no energy is granted and only
		// the countdown text changes, to the localized offline string.
		isOnline = SingletonBase<GameManager>.instance.isOnline;
		if (isOnline)
		{
			int secondsTillNextEnergyAddition = SecondsSinceLastEnergyAddition();

			if (onInit)
			{
				if (secondsTillNextEnergyAddition >= _timeInSecondsForEachEnergyUpdate)
				{
					// Counts whole intervals elapsed: 1250 seconds divided by 300 is 4.16,
					// truncated to 4, which grants 20 energy. Both branches compute the same
					// count.
					GiveEnergy(Mathf.Abs((int)((float)secondsTillNextEnergyAddition / (float)_timeInSecondsForEachEnergyUpdate)));
				}
			} else
			{
				if (secondsTillNextEnergyAddition >= TimeInSecondsForEachEnergyUpdate)
				{
					GiveEnergy(Mathf.Abs((int)((float)secondsTillNextEnergyAddition / (float)TimeInSecondsForEachEnergyUpdate)));
				}
			}

			// Recomputed after any grant. GiveEnergy has just reset lastEnergyGiven to now, so the
			// countdown restarts near 300 and the leftover 50 seconds from the example above is
			// not carried over.
			nextEnergyAdditionInSeconds = TimeInSecondsForEachEnergyUpdate - SecondsSinceLastEnergyAddition();
			nextEnergyAddition = DDExtensions.ToSimpleTimeString(nextEnergyAdditionInSeconds);
		} 
		else
		{
			nextEnergyAddition = offlineTranslation;
		}
	}

	void GiveEnergy(int numberOfTimesToGive)
	{
		// Stamped before any energy is added, so the next interval is timed from this call rather
		// than from when the earned intervals actually ended.
		SingletonBase<GameManager>.instance.PlayerData.lastEnergyGiven = SingletonBase<GameManager>.instance.GetServerTime();
		int originalEnergy = SingletonBase<GameManager>.instance.PlayerData.energy;

		for ( ; numberOfTimesToGive > 0; numberOfTimesToGive--)
		{
			// Adds 5 per step and stops at the first step that passes maxEnergy, capping the value
			// there. For example, 92 with 3 steps becomes 97, then 102, which is capped to 100.
			SingletonBase<GameManager>.instance.PlayerData.energy += EnergyAmount;

			if (SingletonBase<GameManager>.instance.PlayerData.energy > SingletonBase<GameManager>.instance.PlayerData.maxEnergy)
			{
				SingletonBase<GameManager>.instance.PlayerData.energy = SingletonBase<GameManager>.instance.PlayerData.maxEnergy;
				break;
			}
		}

        if(Debug.isDebugBuild)
        {
            Debug.Log("Energy Given: " + (SingletonBase<GameManager>.instance.PlayerData.energy - originalEnergy));
        }

        // Refills that start from zero energy are not reported to analytics.
        if (originalEnergy > 0)
        {
            SingletonBase<AnalyticsManager>.Instance.LogEventResourceUsage(
        PlayerResourceType.Energy.ToString(),
        originalEnergy,
        "Timer",
        SingletonBase<GameManager>.instance.PlayerData.energy);
        }

		// Saved immediately, so the new lastEnergyGiven survives a restart.
		SingletonBase<GameManager>.instance.SaveGame();
	}

    bool TryToUseEnergy(int energyToUse)
	{
		// Works on PlayerData.energy directly, not on the PlayerResource dictionary, and the
		// change is not saved here.
		if (SingletonBase<GameManager>.Instance.PlayerData.energy >= energyToUse)
		{
			SingletonBase<GameManager>.instance.PlayerData.energy -= (energyToUse);
            // The spend is logged as a negative amount, under the same Timer source label that
            // refills use.
            SingletonBase<AnalyticsManager>.Instance.LogEventResourceUsage(PlayerResourceType.Energy.ToString(), energyToUse * -1, "Timer", SingletonBase<GameManager>.instance.PlayerData.energy);
            DDSportsEventManager.AddSportsEvent(DDSportsResourceEvents.UsedEnergy,energyToUse);
			return true;
		}
        DDSportsEventManager.AddSportsEvent(DDSportsResourceEvents.NotEnoughEnergy);
        return false;
	}

    public bool TryToUseTournamentEnergy()
    {
        // While the energy booster is active, entry costs AdData.EnergyBoosterCost instead of the
        // normal 15.
        if (SingletonBase<BoosterManager>.Instance.GetActiveBooster() == Boosters.Energy)
        {
            return TryToUseEnergy(SingletonBase<DDDatabase>.Instance.AdData.EnergyBoosterCost);
        }
        return TryToUseEnergy(TournamentEnergyCost);
    }

	public bool HasMaxEnergy()
	{
		return SingletonBase<GameManager>.Instance.PlayerData.energy >= SingletonBase<GameManager>.Instance.PlayerData.maxEnergy;
	}

	public void GiveRawEnergy(int energy, string location)
	{
		SingletonBase<GameManager>.Instance.PlayerData.energy += energy;
        int energyUsed = energy;
		if (SingletonBase<GameManager>.Instance.PlayerData.energy > SingletonBase<GameManager>.Instance.PlayerData.maxEnergy)
		{
            // energyUsed becomes the amount actually added after capping. For example, 95 plus 10
            // with a max of 100 gives 105 and an overflow of 5, so 5 is logged and energy is set
            // to 100.
            energyUsed = energyUsed - (SingletonBase<GameManager>.Instance.PlayerData.energy - SingletonBase<GameManager>.Instance.PlayerData.maxEnergy);
			SingletonBase<GameManager>.Instance.PlayerData.energy = SingletonBase<GameManager>.Instance.PlayerData.maxEnergy;
		}

        SingletonBase<AnalyticsManager>.Instance.LogEventResourceUsage(PlayerResourceType.Energy.ToString(), energyUsed, location, SingletonBase<GameManager>.instance.PlayerData.energy);
    }

	public bool HasLowEnergy()
	{
		return SingletonBase<GameManager>.Instance.PlayerData.energy <= _lowEnergy;
	}

    public bool TryToUseCoins(int coins)
    {
        if(SingletonBase<GameManager>.Instance.PlayerData.coins >= coins)
        {
            SingletonBase<GameManager>.Instance.PlayerData.coins -=  coins;
            // Unlike the energy spenders, a coin spend is saved immediately.
            SingletonBase<GameManager>.Instance.SaveGame();
            DDSportsEventManager.AddSportsEvent(DDSportsResourceEvents.CoinsUsed, coins);
            return true;
        }
        else
        {
            DDSportsEventManager.AddSportsEvent(DDSportsResourceEvents.NotEnoughCoins);
            return false;
        }
    }
}
