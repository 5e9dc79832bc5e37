/*
 * Fades a CanvasGroup's alpha along an easing curve as a coroutine. After an optional delay it
 * activates the object and calls the start callback. It then sets alpha every frame from unscaled
 * time, calls the step callback on each frame before the last, and finally calls the completion
 * callback.
 */
using System.Collections;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "CanvasGroupAlphaFadeAnimationAsset", menuName = "Animations/Canvas Group Alpha Fade Animation")]
public class CanvasGroupAlphaFadeAnimationScriptable : AnimationScriptable
{
    [SerializeField]
    private AnimationCurve _fadeEasing;

    [SerializeField]
    private bool _playBackward = false;

    public override IEnumerator AnimationRoutine(Transform transform, float delay = 0, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
    {
        if (delay > 0f)
        {
            // The delay counts scaled time, unlike the fade itself.
            yield return new WaitForSeconds(delay);
        }

        // The object must have a CanvasGroup, or setting alpha below fails.
        CanvasGroup cvGroup = transform.GetComponent<CanvasGroup>();

        if (!transform.gameObject.activeInHierarchy)
        {
            transform.gameObject.SetActive(true);
        }

        if (OnAnimationStart != null)
        {
            OnAnimationStart();
        }

        bool runAnimation = true;
        float time = 0f;

        while (runAnimation)
        {
            // Unscaled time keeps the fade running when Time.timeScale is 0. For example, a 0.5 s
            // length after 0.2 s gives progress 0.4, and backward play evaluates the curve at 0.6.
            time += Time.unscaledDeltaTime;
            float progress = time / _animationLength;
            progress = Mathf.Clamp(progress, 0f, 1f);

            cvGroup.alpha = _playBackward ? _fadeEasing.Evaluate(1 - progress) : _fadeEasing.Evaluate(progress);

            if (progress >= 1)
            {
                runAnimation = false;
            }
            else
            {
                if (OnAnimationStep != null)
                {
                    OnAnimationStep();
                }

                yield return null;
            }
        }

        if (OnAnimationComplete != null)
        {
            OnAnimationComplete();
        }
    }
}
