/*
 * Describes what one purchase grants, as an editor asset. It lists cars, levels and skin IDs to
 * unlock and a max ticket value, plus amounts of coins, tickets, free spins and energy and a flag
 * to refill tickets. The properties return the stored arrays and list themselves, so a caller that
 * changes them changes the asset's in-memory data.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "IAPContent", menuName = "SportsObjects/IAPContent")]
public class IAPContent : ScriptableObject {

	[SerializeField, Header("Non-Consumables")] private CarID[] _cars;
	[SerializeField] private LevelID[] _levels;
	[SerializeField] private int _maxTickets;
	[SerializeField] private List<string> _skinIDs;

	[SerializeField, Header("Consumables")] private bool _refillTickets;
	[SerializeField] private int _coins;
	[SerializeField] private int _tickets;
	[SerializeField] private int _freeSpins;
    [SerializeField] private int _energy;

	public CarID[] Cars{
		get{ return _cars; }
	}

	public LevelID[] Levels{
		get{ return _levels; }
	}

	public int MaxTickets{
		get{ return _maxTickets; }
	}

	public List<string> SkinIDs{
		get{ return _skinIDs; }
	}

	public bool RefillTickets{
		get{ return _refillTickets; }
	}

	public int Coins{
		get{ return _coins; }
	}

	public int Tickets{
		get{ return _tickets; }
	}

	public int FreeSpins{
		get{ return _freeSpins; }
	}

    public int Energy{
        get{ return _energy; }
    }
}
