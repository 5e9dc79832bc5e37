/*
 * Holds an arena's configuration and runs its sudden-death hazards and spawn points. Init must run
 * first: it fills the per-type delay table and collects spawn and light positions from the arena's
 * direct children. TryActivateSuddenDeath is polled with a countdown and fires each configured
 * hazard once its delayed countdown reaches zero, recording it as active so it is not fired again.
 * Retract, Stop and Reset forward to every hazard component and clear that record, and
 * GetFreeSpawnPositions lets each hazard narrow the spawn list in turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

/// <summary>
/// This contains all data and behaviour for an arena (like position of spawns, sudden death mechanics, backgrounds etc.)
/// </summary>
public partial class Arena : MonoBehaviour
{
    public int id = -1;
    public string nameKey = string.Empty;
    public Utils.SuddenDeathType[] suddenDeathTypes = new Utils.SuddenDeathType[1];
    public SuddenDeathWater.WaterType suddenDeathWaterType;
    //Specify at which height the water stops rising
    public float minWaterHeight = GlobalConstants.DefaultMinWaterLevel;
    public float maxWaterHeight = GlobalConstants.DefaultMaxWaterLevel;
	public bool overrideSuddenDeathTime = false;
    public float suddenDeathTime = 10f;
    public SuddenDeathDelay[] suddenDeathDelays;
    public Utils.LevelTheme theme;
    public Utils.LevelType type;
    public Utils.GroundType groundType;
    public Utils.LevelMirroringType mirroringType;
    public bool allowedInKothMode = true;
    public bool allowedInMultiplayer;
    public Utils.UnlockedBy unlockedBy;
    public Utils.LevelCameraPosition cameraPosition;
    public bool allowSpawningAbovePlayer = false;
    public int aiMinDifficulty = 1;
    /// <summary>
    /// Reads the Spawn1 child's current position on every call, so it follows the child if it moves
    /// and needs Init to have found that child; the setter discards its value.
    /// </summary>
    public Vector3 SpawnPositionP1 { 
        get {
            return this._spawn1.transform.position;
        } 
        private set { } 
    }
    public Vector3 SpawnPositionP2 { 
        get {
            return this._spawn2.transform.position;
        } 
        private set { } 
    }

    private Transform _spawn1;
    private Transform _spawn2;
    public GameObject lightPrefab;
    private GameObject lightObj;

    /// <summary>
    /// ActivateSuddenDeath returns without effect while this array is null.
    /// </summary>
    private ISuddenDeath[] _suddenDeaths;
    /// <summary>
    /// Types fired since the last retract, stop or reset; TryActivateSuddenDeath skips them, so
    /// each hazard fires at most once until the list is cleared.
    /// </summary>
    private List<Utils.SuddenDeathType> _activeSuddenDeaths = new List<Utils.SuddenDeathType>();

    private Dictionary<Utils.SuddenDeathType, float> _suddenDeathDelays = new Dictionary<Utils.SuddenDeathType, float>();

    /// <summary>
    /// Guards the alarm so that activating several hazards in the same call plays it once.
    /// </summary>
    private bool _suddenDeathAlarmPlayed;
    
    private BaseScene _baseScene;

    public void Init()
    {
        foreach (SuddenDeathDelay sdd in suddenDeathDelays)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each type may appear
            // only once in suddenDeathDelays.
            _suddenDeathDelays.Add(sdd.suddenDeathType, sdd.delay);
        }

        _baseScene = FindObjectOfType<BaseScene>();
        _suddenDeaths = Array.ConvertAll(suddenDeathTypes, AddSuddenDeath);

        foreach (Transform element in transform)
        {
            // Exact names are tested before the general prefix, so Spawn1 and Spawn2 become the
            // player spawns while a name such as Spawn3 only joins the shared spawn list;
            // LightSpawn does not start with Spawn and reaches the last branch.
            if (element.name.Equals("Spawn1"))
            {
                _spawn1 = element;
                _spawnPositions.Add(element.transform.position);
            }
            else if (element.name.Equals("Spawn2"))
            {
                _spawn2 = element;
                _spawnPositions.Add(element.transform.position);
            }
            else if (element.name.StartsWith("Spawn"))
            {
                _spawnPositions.Add(element.transform.position);
            }
            else if (element.name.StartsWith("LightSpawn"))
            {
                _lightSpawnPosition = element.position;
            }
        }
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    public Utils.LevelTheme GetLevelType()
    {
        return theme;
    }

    /// <summary>
    /// Will activate the sudden death if the given sudden death timer is smaller than 0.
    /// Also checks for activation delays 
    /// </summary>
    /// <returns>List of activated types</returns>
    public List<Utils.SuddenDeathType> TryActivateSuddenDeath(float suddenDeathTimer)
    {
        // A hazard's delay is added to the shared countdown before the zero test: with a delay of
        // 5, a countdown of -2 gives 3 and nothing fires, while -5 gives 0 and the hazard fires.
        // The returned list holds only the types fired by this call.
        List<Utils.SuddenDeathType> activated = new List<SuddenDeathType>();
        _suddenDeathAlarmPlayed = false;

        foreach (Utils.SuddenDeathType suddenDeath in suddenDeathTypes)
        {
            if (_activeSuddenDeaths.Contains(suddenDeath))
            {
                continue;
            }
			
            float localSuddenDeathTimer = suddenDeathTimer;

            if (_suddenDeathDelays.ContainsKey(suddenDeath))
            {
                float suddenDeathDelay = 0f;
                _suddenDeathDelays.TryGetValue(suddenDeath, out suddenDeathDelay);
                localSuddenDeathTimer += suddenDeathDelay;
            }

            if (localSuddenDeathTimer <= 0)
            {
                if (!_suddenDeathAlarmPlayed)
                {
                    AudioManager.Instance.FXPlayOneShot("alarm3", 0.5f);
                    _suddenDeathAlarmPlayed = true;
                }								
                ActivateSuddenDeath(suddenDeath);
                activated.Add(suddenDeath);
            }
        }

        return activated;
    }

    /// <summary>
    /// Directly activate the given sudden death type
    /// </summary>
    public void ActivateSuddenDeath(Utils.SuddenDeathType type)
    {
        // Only the first component reporting the type is invoked and marked active; if none
        // matches, nothing is recorded.
        if (_suddenDeaths == null)
        {
            return;
        }
        Debug.Log("Activate sudden death");
        foreach (ISuddenDeath suddenDeath in _suddenDeaths)
        {
            if (suddenDeath.GetSuddenDeathType().Equals(type))
            {
                suddenDeath.Invoke();
                _activeSuddenDeaths.Add(type);
                break;
            }
        }
    }

    public void RetractSuddenDeath(bool fastRetract)
    {
        // Clearing the active list lets TryActivateSuddenDeath fire the same hazards again once
        // the countdown allows.
        foreach (ISuddenDeath suddenDeath in _suddenDeaths)
        {
            suddenDeath.Retract(fastRetract);
        }
        _activeSuddenDeaths.Clear();
    }

    /// <summary>
    /// Stops all sudden deaths
    /// </summary>
    public void StopSuddenDeath()
    {
        foreach (ISuddenDeath suddenDeath in _suddenDeaths)
        {
            suddenDeath.Stop();
        }
        _activeSuddenDeaths.Clear();
    }

    /// <summary>
    /// Resets all sudden deaths
    /// </summary>
    public void ResetSuddenDeath()
    {
        foreach (ISuddenDeath suddenDeath in _suddenDeaths)
        {
            suddenDeath.Reset();
        }
        _activeSuddenDeaths.Clear();
    }

    public List<Vector3> GetFreeSpawnPositions()
    {
        // Copying keeps _spawnPositions unchanged while each hazard, in array order, filters the
        // result of the previous one.
        List<Vector3> freeSpawnPositions = new List<Vector3>(_spawnPositions);
		
        foreach (ISuddenDeath suddenDeath in _suddenDeaths)
        {
            freeSpawnPositions = suddenDeath.GetFreeSpawnPositions(freeSpawnPositions);
        }
		
        return freeSpawnPositions;
    }

    private ISuddenDeath AddSuddenDeath(Utils.SuddenDeathType type)
    {
        // StaticWater is a water component with isStatic set, and an unknown type logs errors and
        // falls back to water. GetComponent returns the first component of that type on the
        // object, which is the one just added unless one was already there.
        switch (type)
        {
            case SuddenDeathType.Water:
                return gameObject.AddComponent<SuddenDeathWater>();
            case SuddenDeathType.Asteroids:
                gameObject.AddComponent<SuddenDeathAsteroids>();
                return GetComponent<SuddenDeathAsteroids>();
            case SuddenDeathType.Spikes:
                gameObject.AddComponent<SuddenDeathSpikes>();
                return GetComponent<SuddenDeathSpikes>();
            case SuddenDeathType.StaticWater:
                SuddenDeathWater waterScript = gameObject.AddComponent<SuddenDeathWater>();
                waterScript.isStatic = true;
                return waterScript;
            case SuddenDeathType.Volcano:
                gameObject.AddComponent<SuddenDeathVolcano>();
                return GetComponent<SuddenDeathVolcano>();
            case SuddenDeathType.Cows:
                gameObject.AddComponent<SuddenDeathCows>();
                return GetComponent<SuddenDeathCows>();
            default:
                Debug.LogError("Unsupported SuddenDeath Type: " + type);
                Debug.LogError("Adding water instead..");
                gameObject.AddComponent<SuddenDeathWater>();
                return GetComponent<SuddenDeathWater>();
        }
    }

    public void LightWeight()
    {        
        // Transform.Find returns null for a missing child, so this needs a ForegroundClouds child,
        // and ice hockey arenas also need a SnowFlake child.
        gameObject.transform.Find("ForegroundClouds").gameObject.SetActive(false);
        if (theme == LevelTheme.Icehockey)
        {
            gameObject.transform.Find("SnowFlake").gameObject.SetActive(false);
        }
    }

    public void HeightenMotorsportsClouds()
    {
        if (theme == LevelTheme.MotorSports)
        {
            // Only the y scale is replaced with 100; x and z keep their values.
            Vector3 clouds = gameObject.transform.Find("ForegroundClouds").Find("PixelCloud").localScale;
            clouds.y = 100.0f;
            gameObject.transform.Find("ForegroundClouds").Find("PixelCloud").localScale = clouds;
        }
    }

    /// <summary>
    /// Inspector entry pairing a hazard type with the amount added to its countdown; Init copies
    /// these into _suddenDeathDelays.
    /// </summary>
    [Serializable]
    public class SuddenDeathDelay
    {
        public Utils.SuddenDeathType suddenDeathType;
        public float delay;
    }
}
