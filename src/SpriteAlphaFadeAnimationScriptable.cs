/*
 * Fades a SpriteRenderer's alpha along an easing curve over _animationLength seconds of unscaled
 * time, optionally running the curve in reverse. The renderer and its colour are read after the
 * optional real-time delay. The object is then activated if needed, and the start, per-frame step
 * and completion callbacks fire around the loop.
 */
using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SpriteAlphaFadeAnimationAsset", menuName = "Animations/Sprite Alpha Fade Animation")]
public class SpriteAlphaFadeAnimationScriptable : AnimationScriptable
{
    [SerializeField] private AnimationCurve _fadeEasing;
    [SerializeField] private bool _playBackward;

    public override IEnumerator AnimationRoutine(Transform transform, float delay = 0,
        Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
    {
        if (delay > 0)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        var spriteRenderer = transform.GetComponent<SpriteRenderer>();
        // Only alpha changes: the red, green and blue captured here are written back every frame,
        // so colour changes made elsewhere during the fade are overwritten.
        var graphicOrigColor = spriteRenderer.color;
        if (!transform.gameObject.activeInHierarchy)
        {
            transform.gameObject.SetActive(true);
        }
        if (OnAnimationStart != null)
        {
            OnAnimationStart.Invoke();
        }

        var runAnimation = true;
        float time = 0;
            
        while(runAnimation)
        {
            time += Time.unscaledDeltaTime;
            var progress = time / _animationLength;

            progress = Mathf.Clamp(progress, 0f, 1f);
            // With _playBackward set, a curve rising from 0 to 1 fades the sprite out instead of
            // in.
            var alpha = _playBackward ? _fadeEasing.Evaluate(1f - progress) : _fadeEasing.Evaluate(progress);

            spriteRenderer.color = new Color(graphicOrigColor.r,graphicOrigColor.g,graphicOrigColor.b, alpha);

            if (progress >= 1.0f)
            {
                runAnimation = false;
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

        if (OnAnimationComplete != null)
        {
            OnAnimationComplete.Invoke();
        }
    }
}
