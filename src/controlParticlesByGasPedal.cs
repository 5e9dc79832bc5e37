/*
 * Drives the alpha of this wheel particle system's start colour from the owning car's input. The
 * CarBehavior is found by walking up the parents, and Update retries the search each frame until
 * it succeeds. Except in the MotorSports theme, the forward and backward flags are swapped for
 * player 2. Tracks either switch instantly between the original alpha and zero, or ramp up and
 * down within a min/max alpha range.
 */
using UnityEngine;
using Utils;

/// <summary>
/// This script controls the alpha for the tracks depending on gas pedal input.
/// this script is a child object of the FrontWheel/RearWheel
/// </summary>
public class controlParticlesByGasPedal : MonoBehaviour
{

    #region Properties
    public CarBehavior car;

    public bool forward = true;
    public bool backward;

    private ParticleSystem _particleSystem;
    private ParticleSystem.EmissionModule _particles;
    private Color _origcolor;

    public bool useAlphaFade;

    public float minAlpha;
    public float maxAlpha = 1.0f;
    private float _alpha;
    public float appearSpeed = 1.0f;
    public float fadeSpeed = 1.0f;

    private bool init;
    private Arena lvl;
    #endregion

    #region Methods

    void Start()
    {
        lvl = FindObjectOfType<Arena>();
        // This search overwrites any car set in the inspector, and it ends null if no ancestor has
        // a CarBehavior.
        for (Transform tr = transform.parent; tr != null; tr = tr.parent)
        {
            car = tr.GetComponent<CarBehavior>();
            if (car != null)
            {
                break;
            }
        }

        if (car == null)
        {
            return;
        }
        init = true;
        _particleSystem = GetComponent<ParticleSystem>();
        _origcolor = _particleSystem.startColor;
        // lvl is found in Start and must exist; Update's retry reuses it.
        if (lvl.theme != LevelTheme.MotorSports)
        {
            if (car.GetPlayer() == 2)
            {
                bool temp = backward;
                backward = forward;
                forward = temp;
            }
        }
    }

    void Update()
    {
        // Repeats Start's setup, including the player 2 flag swap, once a car is found; init stops
        // it from repeating.
        if (!init)
        {
            for (Transform tr = transform.parent; tr != null; tr = tr.parent)
            {
                car = tr.GetComponent<CarBehavior>();
                if (car != null)
                {
                    break;
                }
            }

            if (car == null)
            {
                return;
            }
            init = true;
            _particleSystem = GetComponent<ParticleSystem>();
            _origcolor = _particleSystem.startColor;
            if (lvl.theme != LevelTheme.MotorSports)
            {
                if (car.GetPlayer() == 2)
                {
                    bool temp = backward;
                    backward = forward;
                    forward = temp;
                }
            }

        }
        if (!useAlphaFade)
        {
            // With forward set, input below −0.1 shows the tracks; with backward set, input above
            // 0.1 does; input within ±0.1 hides them.
            if ((forward && car.Input < -0.1f) || (backward && car.Input > 0.1f))//playing alpha, eg fading in
            {
                _particleSystem.startColor = new Color(_origcolor.r, _origcolor.g, _origcolor.b, _origcolor.a);
            }
            else
            {
                _particleSystem.startColor = new Color(_origcolor.r, _origcolor.g, _origcolor.b, 0);
            }
        }
        else
        {
            // new color alpha fading
            if ((forward && car.Input < -0.1f) || (backward && car.Input > 0.1f))//playing alpha, eg fading in
            {
                LerpAlpha(1);
            }
            else
            {
                //"stop" alpha, eg fading out
                LerpAlpha(-1);
            }
        }
    }

    /// <summary>
    /// Moves the stored alpha up at appearSpeed or down at fadeSpeed per second, clamped to
    /// [minAlpha, maxAlpha]. For example, with appearSpeed 1 and maxAlpha 1, the tracks go from 0
    /// to fully visible in one second, and fadeSpeed 2 fades them out in half a second. The first
    /// clamp lifts the starting 0 to minAlpha.
    /// </summary>
    private void LerpAlpha(int dir)
    {
        if (dir == 1)
        {
            _alpha += Time.deltaTime * appearSpeed;
            _alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
        }
        else
        {
            _alpha -= Time.deltaTime * fadeSpeed;
            _alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
        }
        _particleSystem.startColor = new Color(_origcolor.r, _origcolor.g, _origcolor.b, _alpha);
    }
    #endregion
}
