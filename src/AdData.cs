/*
 * Holds ad booster tuning as an editor-created asset with read-only properties: cooldown and
 * duration in seconds, a point multiplier and an energy cost. The field initializers are only the
 * starting values for newly created assets.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "AdData", menuName = "GameData/AdData")]
public class AdData : ScriptableObject{
	[SerializeField] private string _id = "default";
	[SerializeField] private int _boosterCooldown = 30;   // 30 seconds.
	[SerializeField] private int _boosterDuration = 10;   // 10 seconds.
	[SerializeField] private float _pointBoosterMultiplier = 1.25f;	// 25%.
    [SerializeField] private int _energyBoosterCost = 7;   // 7 energy.

	public string Id{
		get{ return _id; }
	}

	public int BoosterCooldown{
		get{ return _boosterCooldown; }
	}

	public int BoosterDuration{
		get{ return _boosterDuration; }
	}

	public float PointBoosterMultiplier{
		get{ return _pointBoosterMultiplier; }
	}

    public int EnergyBoosterCost{
        get{ return _energyBoosterCost; }
    }

}
