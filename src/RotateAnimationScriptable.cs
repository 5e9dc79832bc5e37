/*
 * Rotates a transform about the Z axis, starting at minRotation, over _animationLength seconds of
 * unscaled time, with the easing curve shaping progress. After an optional real-time delay it
 * activates the object if needed and calls the start callback. It then sets the angle once per
 * frame, calling the step callback on every frame but the last and the completion callback at the
 * end.
 */
using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "RotateAnimationAsset", menuName = "Animations/Rotate Animation")]
public class RotateAnimationScriptable : AnimationScriptable
{
    [SerializeField] private float minRotation;
    [SerializeField] private AnimationCurve _easing;
    [SerializeField] private float maxRotation = 360f;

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

        // Because the distance is absolute, the angle always grows from minRotation: with
        // minRotation 90 and maxRotation 0, delta is 90 and a curve running 0 to 1 turns from 90
        // to 180.
        var delta = Mathf.Abs(minRotation - maxRotation);
        Debug.Log("delta " + delta);
        var runAnimation = true;
        float time = 0;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, this.minRotation));
        while (runAnimation)
        {
            // Unscaled time keeps the rotation running while Time.timeScale is 0.
            time += Time.unscaledDeltaTime;
            float progress = time / _animationLength;
            progress = Mathf.Clamp01(progress);
            var step = _easing.Evaluate(progress);
            Debug.Log("step: " + step);

            var angle = this.minRotation + step * delta;
            Debug.Log("angle: " + angle);
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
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
