/*
 * Fades a full-screen Image to a target alpha on unscaled time, keeping the color captured at
 * first use. Fade runs a fade at once, and GetFadeRoutine hands back the routine for a caller to
 * start or yield on. Both lead to FadeRoutine, which initialises lazily, waits an optional
 * real-time delay, eases alpha along the curve, and fires the start, per-frame and complete
 * callbacks. Asking for a new routine stops the one last requested.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 1591

public class FadeScreen : MonoBehaviour
{
    [SerializeField]
    [Header("components")]
    private Image _background = null ;

    private bool _isActive;
    public bool IsActive
    {
        get { return _isActive; }
        private set { _isActive = value; }
    }

    // the current FadeRoutine
    private IEnumerator _animationRoutine;
    [SerializeField]
    private AnimationCurve _easing;

    private Color _origColor;
    private bool _isInitialised;

    public IEnumerator Initialise()
    {
        _origColor = _background.color;
        // Needs a Canvas on this same object, which is then moved to the UI sorting layer.
        Canvas canvas = this.GetComponent<Canvas>();
        canvas.sortingLayerName = "UI";
        _isInitialised = true;
        yield return null;
    }

    public void Fade(float targetAlpha, float animationLength = 1f, float delay = 0f, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
    {
        StartCoroutine(GetFadeRoutine(targetAlpha, animationLength, delay, OnAnimationStart, OnAnimationStep, OnAnimationComplete));
    }

    public IEnumerator GetFadeRoutine(
        float targetAlpha,
        float animationLength = 1f,
        float delay = 0f, 
        Action OnAnimationStart = null, 
        Action OnAnimationStep = null, 
        Action OnAnimationComplete = null
        )
    {
        // If we have an existing animation routine, stop the old coroutine
        if(_animationRoutine != null)
        {
            // Only one fade writes alpha at a time. The new routine is returned but not started
            // here.
            StopCoroutine(_animationRoutine);
        }
        _animationRoutine = FadeRoutine(targetAlpha, animationLength, delay, OnAnimationStart, OnAnimationStep, OnAnimationComplete);
        return _animationRoutine;
    }

    private IEnumerator FadeRoutine(
        float targetAlpha, 
        float animationLength = 0.5f,
        float delay = 0f, 
        Action OnAnimationStart = null, 
        Action OnAnimationStep = null, 
        Action OnAnimationComplete = null)
    {
        if(!_isInitialised)
        {
            yield return StartCoroutine(Initialise());
        }

        if(!_background.gameObject.activeInHierarchy)
        {
            _background.gameObject.SetActive(true);
        }

        // Negative lengths fall back to one second.
        if(animationLength < 0)
        {
            animationLength = 1f;
        }

        if(delay > 0f)
        {
            yield return new WaitForSecondsRealtime(delay);
        }

        if(OnAnimationStart != null)
        {
            OnAnimationStart.Invoke();
        }

        bool runAnimation = false;
        float time = 0f;
        float startingAlpha = _background.color.a;
        float delta = targetAlpha - startingAlpha;

        if (Mathf.Abs(delta) != float.Epsilon)
        {
            runAnimation = true;
        }

        while (runAnimation)
        {
            // Unscaled time keeps fades running while the time scale is 0. Example: alpha 0 to 1
            // over 0.5 s gives progress 0.5 after 0.25 s, and alpha equals the curve's value
            // there. A zero length reaches 1 on the first step, because time over zero clamps to
            // 1.
            time += Time.unscaledDeltaTime;
            float progress = time / animationLength;
            progress = Mathf.Clamp01(progress);
            float scalar = _easing.Evaluate(progress);

            float alpha = startingAlpha + (delta * scalar);
            _background.color = new Color(_origColor.r, _origColor.g, _origColor.b, alpha);

            if (progress >= 1f)
            {
                runAnimation = false;
                // The final frame sets the exact target, and the step callback does not run on it.
                _background.color = new Color(_origColor.r, _origColor.g, _origColor.b, targetAlpha);
            }
            else
            {
                if (OnAnimationStep != null)
                {
                    OnAnimationStep.Invoke();
                }
                yield return null;
            }
        }

        // Near-transparent targets disable the image so it stops covering the screen. The next
        // fade turns it back on.
        if (targetAlpha <= 0.01f)
        {
            _background.gameObject.SetActive(false);
        }
        if (OnAnimationComplete != null)
        {
            OnAnimationComplete.Invoke();
        }
    }
}
