/*
 * Fades a UI Graphic's alpha along an easing curve while keeping its original red, green and blue,
 * using unscaled time for both the delay and the fade. The object is activated after the delay,
 * and the start, per-frame step and completion callbacks then run in that order.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "GraphicAlphaFadeAnimationAsset", menuName = "Animations/Graphic Alpha Fade Animation")]
public class GraphicAlphaFadeAnimationScriptable : AnimationScriptable
{
    [SerializeField]
    private AnimationCurve _fadeEasing;

    [SerializeField]
    private bool _playBackward = false;

    public override IEnumerator AnimationRoutine(Transform transform, float delay = 0, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
    {
        if (delay > 0f)
        {
            yield return new WaitForSecondsRealtime(delay);
        }

        Graphic graphic = transform.GetComponent<Graphic>();

        // RGB is captured once before the loop, so other code's color changes during the fade are
        // overwritten every frame.
        Color graphicOrigColor = graphic.color;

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
            time += Time.unscaledDeltaTime;
            float progress = time / _animationLength;
            progress = Mathf.Clamp(progress, 0f, 1f);

            float alpha = _playBackward ? _fadeEasing.Evaluate(1 - progress) : _fadeEasing.Evaluate(progress);

            graphic.color = new Color(graphicOrigColor.r, graphicOrigColor.g, graphicOrigColor.b, alpha);

            // The final frame sets alpha to the curve's value at 1, or at 0 when playing backward,
            // before ending, so the end state is exact even when the last frame overshoots.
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
