/*
 * Scales a transform along each axis by its own easing curve over _animationLength seconds of
 * unscaled time, optionally playing the curves in reverse. After an optional real-time delay it
 * activates the object if needed and calls the start callback. Each frame then sets the scale,
 * with the step callback on every frame but the final one and the completion callback after it.
 */
using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "ScaleAnimationAsset", menuName = "Animations/Scale Animation")]
public class ScaleAnimationScriptable : AnimationScriptable
{
    [SerializeField] protected AnimationCurve _xEasing;
    [SerializeField] protected AnimationCurve _yEasing;
    [SerializeField] protected AnimationCurve _zEasing;

    [SerializeField] private bool _playBackward;

    public override IEnumerator AnimationRoutine(Transform transform, float delay = 0,
        Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
    {
        if (delay > 0)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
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
            
        // The base is always unit scale rather than the current localScale, so curve values are
        // the final scale factors: a curve value of 0.5 gives 0.5 on that axis whatever the scale
        // was before.
        var originalScale = new Vector3(1, 1, 1);
            
        while(runAnimation)
        {
            time += Time.unscaledDeltaTime;
            var progress = time / _animationLength;
            progress = Mathf.Clamp(progress, 0f, 1f);

            // Backward playback samples each curve at 1 - progress, so it starts at the curve's
            // value for 1 and ends at its value for 0.
            if (_playBackward)
            {
                transform.localScale = new Vector3(originalScale.x * _xEasing.Evaluate((1 - progress)),
                    originalScale.y * _yEasing.Evaluate((1 - progress)),
                    originalScale.z * _zEasing.Evaluate((1 - progress)));
            }
            else
            {
                transform.localScale = new Vector3(originalScale.x * _xEasing.Evaluate(progress),
                    originalScale.y * _yEasing.Evaluate(progress),
                    originalScale.z * _zEasing.Evaluate(progress));
            }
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
