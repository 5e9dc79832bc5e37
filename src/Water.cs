/*
 * Handles a liquid trigger volume. When a rigidbody enters, its angular drag is raised and a
 * pooled splash is played, with the splash sized by speed times mass. While the body stays inside,
 * its velocity shrinks every physics step, and when it leaves, its angular drag is set to
 * defaultAngularDrag. Start picks the splash prefab from the arena's sudden-death liquid type. The
 * splash coroutine waits until that choice exists, so a splash triggered before Start still plays
 * once a prefab is chosen.
 */
using Utils;
using System.Collections;
using UnityEngine;

public class Water : MonoBehaviour
{
    #region Properties

    public GameObject splashParticleSystemWater;
    public GameObject splashParticleSystemAcid;
    public GameObject splashParticleSystemPumpkinjuice;
    public GameObject splashParticleSystemLava;
    public float maxSplashIntensity = 2f;
    public float minSplashIntensity = .4f;
    /// <summary>
    /// Multiplied into both velocity components on every OnTriggerStay2D call, so 0.9 removes a
    /// tenth of the speed per physics step while inside.
    /// </summary>
    private float velocityFactor = .9f;
    private float angularDragInWater = 10f;
    private float defaultAngularDrag = 0.05f;

    private float _surfacePos;
    private DynamicGameObjectPool _splashPool;
    private ParticleSystemWrapper _particleSystemWrapper;
    private GameObject _selectedParticleSystem;
    /// <summary>
    /// Holds the layer index returned by NameToLayer; OnTriggerEnter2D compares it directly against
    /// GameObject.layer.
    /// </summary>
    private LayerMask _floatingVehicleLayerMask;

    #endregion

    #region Messages

    private void Awake()
    {
        // The pool is built from this bare object carrying a ParticleSystemWrapper;
        // PlaySplashEffect later reads that component from each object it acquires.
        GameObject particleSystemGO = new GameObject();
        ParticleSystemWrapper psw = particleSystemGO.AddComponent<ParticleSystemWrapper>();
        _splashPool = new DynamicGameObjectPool(particleSystemGO, 4, 2, transform);
        psw.transform.parent = transform;
        _floatingVehicleLayerMask = LayerMask.NameToLayer("FloatingVehicle");
    }

    private void Start()
    {
        // Requires an Arena in the scene; any liquid type not listed falls back to the water
        // splash.
        Arena level = FindObjectOfType<Arena>();
        switch (level.suddenDeathWaterType)
        {
            case SuddenDeathWater.WaterType.Water:
                _selectedParticleSystem = splashParticleSystemWater;
                break;
            case SuddenDeathWater.WaterType.Acid:
                _selectedParticleSystem = splashParticleSystemAcid;
                break;
            case SuddenDeathWater.WaterType.Lava:
                _selectedParticleSystem = splashParticleSystemLava;
                break;
            case SuddenDeathWater.WaterType.PumpkinJuice:
                _selectedParticleSystem = splashParticleSystemPumpkinjuice;
                break;
            default:
                _selectedParticleSystem = splashParticleSystemWater;
                break;

        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Rigidbody2D rb = other.gameObject.GetComponent<Rigidbody2D>();

        if (rb != null)
        {
            // Angular drag is raised for every entering rigidbody, including FloatingVehicle-layer
            // ones that get no splash here.
            rb.angularDrag = angularDragInWater;
            // Example: speed 10 and mass 5 give 50 × 0.02 = 1.0, which is kept; speed 2 and mass 1
            // give 0.04, raised to 0.4; speed 50 and mass 10 give 10, capped at 2.
            float intensity = rb.velocity.magnitude * rb.mass;
            intensity = 0.02f * intensity;
            if (intensity < minSplashIntensity)
            {
                intensity = minSplashIntensity;
            }
            else if (intensity > maxSplashIntensity)
            {
                intensity = maxSplashIntensity;
            }
            if (rb.gameObject.layer != _floatingVehicleLayerMask)//another FloatingVehicle script handles this type of vehicle entering the water
            {
                StartCoroutine(PlaySplashEffect(new Vector3(rb.position.x, rb.position.y), intensity));
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        Rigidbody2D rb = other.gameObject.GetComponent<Rigidbody2D>();

        if (rb != null)
        {
            rb.angularDrag = defaultAngularDrag;
        }
    }

    /// <summary>
    /// dampen the velocity of objects in the water.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        Rigidbody2D rb = other.gameObject.GetComponent<Rigidbody2D>();

        if (rb != null)
        {
            // Applied on every stay callback, so the damping compounds: after three steps at 0.9
            // the speed is 0.729 of what it was on entry.
            rb.velocity = new Vector2(rb.velocity.x * velocityFactor, rb.velocity.y * velocityFactor);
        }
    }

    #endregion

    #region Methods
    private IEnumerator PlaySplashEffect(Vector3 position, float intensity)
    { 
        // Waits frame by frame until Start has chosen a prefab.
        while (_selectedParticleSystem == null)
        {
            yield return null;
        }
        var splash = _splashPool.AcquireObject();
        ParticleSystemWrapper splashWrapper = splash.GetComponent<ParticleSystemWrapper>();

        // Init receives the chosen prefab and the clamped intensity, and the splash is emitted at
        // the entry point.
        splashWrapper.Init(_selectedParticleSystem, true, 90, true, position.y, intensity);
        splashWrapper.Emit(position);

        // The splash object stays active until its wrapper stops playing and is then deactivated.
        while (splashWrapper.IsPlaying)
        {
            yield return null;
        }
        splash.SetActive(false);
    }
    #endregion
}
