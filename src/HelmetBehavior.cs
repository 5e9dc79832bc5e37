/*
 * Ends a player's round when the helmet is lost: a hit from anything outside the car (or any prop
 * or detached part), contact with water, or falling below a kill height that is checked every
 * frame. Every path ends in KillPlayer, which reports the hit to the scene manager once, marks the
 * car dead and latches _isHit so later contacts are ignored. In multiplayer only the server
 * decides. Meteor and water deaths of human players are also added to the saved statistics.
 */
using UnityEngine;
using UnityEngine.Networking;

public class HelmetBehavior : MonoBehaviour
{
    public int helmetID = -1;
    public bool addJointAutomatically = true;
    public bool _immuneHelmet;

    private BaseScene _sceneScript;
    private Transform _myTransform;
    protected bool _isHit;
    private int _waterLayerMask;
    private int _asteroidLayerMask;
    private int _ufoLayerMask;
    protected CarBehavior _car;

    private float _killZoneHeight;
    private bool _isServer;
    // Use this for initialization
    private void Awake()
    {
        _waterLayerMask = LayerMask.NameToLayer("Water");
        _asteroidLayerMask = LayerMask.NameToLayer("Asteroids");
        _ufoLayerMask = LayerMask.NameToLayer("Ufo");
        _myTransform = GetComponent<Transform>();
        // The helmet must be a direct child of the car object, and that parent also decides which
        // colliders count as part of the same car.
        _car = _myTransform.parent.gameObject.GetComponent<CarBehavior>();
    }

    // Use this for initialization
    protected virtual void Start()
    {
        _isServer = NetworkServer.active;
        GameManager gm = SingletonBase<GameManager>.Instance;
        // The kill height is half a level below the centre plus the minimum water level; for
        // example, a 1000 px level with water level 50 gives -500 + 50 = -450.
        _killZoneHeight = -Utils.GlobalConstants.LevelHeightInPixels / 2f + Utils.GlobalConstants.DefaultMinWaterLevel;
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        _immuneHelmet = false;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if (_myTransform.position.y < _killZoneHeight)
        {
            KillPlayer();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (_sceneScript == null)
        {
            return;
        }

        if (_isHit || _sceneScript.roundOver)
        {
            return;
        }

        // Clients skip this check so that a kill is decided only once, on the server.
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Multiplayer && !_isServer)
        {
            return;
        }

        GameObject other = collision.gameObject;
        //if not part of the same car
        if (other.transform.parent != _myTransform.parent
            || other.CompareTag("Prop") || other.CompareTag("DetachedPart"))
        {
            //Also check if it was a meteor strike
            if (other.layer == _asteroidLayerMask)
            {
                UpdateStats(_asteroidLayerMask);
            }
            else if (other.layer == _ufoLayerMask)
            {
                UpdateStats(_ufoLayerMask);
            }

            KillPlayer();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        //if not already over
        if (_isHit || _sceneScript == null || _sceneScript.roundOver)
        {
            return;
        }
        if (other.gameObject.layer == _waterLayerMask)
        {
            HitWater();
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // Repeats the water check on every contact frame for water vehicles, so staying in the
        // water can still end the round after the entry was survived.
        if (other.gameObject.layer == _waterLayerMask && _car.isWaterVehicle && IsHitAngleTooSteep() && !_isHit)
        {
            KillPlayer();
        }
    }

    public virtual void KillPlayer()
    {
        if (_immuneHelmet)
        {
            return;
        }

        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Multiplayer && !_isServer)
        {
            return;
        }

        // Reports only the first hit, and none once the round is over, so a helmet touching
        // several things at once ends the round a single time.
        if (!_isHit && !_sceneScript.roundOver)
        {
            _sceneScript.HelmetHit(_car.GetPlayer(), _car.AIControlled, gameObject);
            _car.alive = false;
            _isHit = true;
        }
    }

    private void HitWater()
    {
        if (!_car.isWaterVehicle || IsHitAngleTooSteep())
        {
            UpdateStats(_waterLayerMask);
            KillPlayer();
        }
    }

    private bool IsHitAngleTooSteep()
    {
        Vector3 currentRotation = this.transform.rotation.eulerAngles;

        if (currentRotation.z > 90 && currentRotation.z < 270)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only human-controlled cars update stats. The UFO layer is accepted but counted nowhere, and
    /// any other layer logs an error.
    /// </summary>
    private void UpdateStats(int killedByLayer)
    {
        if (!_car.AIControlled) {
            GameManager g = SingletonBase<GameManager>.Instance;

            if (g != null)
            {
                if (killedByLayer == _asteroidLayerMask)
                {
                    g.PlayerData.statistics.KilledByMeteor++;
                    Debug.Log("updated killed by meteor stat");
                }
                else if (killedByLayer == _waterLayerMask)
                {
                    g.PlayerData.statistics.KilledByWater++;
                    Debug.Log("updated killed by water stat");
                }
                else if (killedByLayer != _ufoLayerMask) Debug.LogError("ERROR!: Couldn't update stats");
            }
        }
    }
}
