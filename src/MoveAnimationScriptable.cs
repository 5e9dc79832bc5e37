/*
 * Moves a transform along an eased offset for _animationLength seconds of unscaled time, then
 * returns it to where it started. The start, step and completion callbacks are called around the
 * motion.
 */
using System.Collections;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "MoveAnimationAsset", menuName = "Animations/Move Animation")]
public partial class MoveAnimationScriptable : AnimationScriptable
{
    [SerializeField]
    private AnimationCurve _easing;

    private bool _playBackward = false;

    public override IEnumerator AnimationRoutine(Transform transform, float delay = 0, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
    {
        if (delay > 0f)
        {
            yield return new WaitForSecondsRealtime(delay);
        }

        if (OnAnimationStart != null)
        {
            OnAnimationStart();
        }

        Vector3 origPosition = transform.position;
        // The offset is _endPoint minus origPosition, scaled by the curve: a start of (2,0,0) and
        // an _endPoint of (5,0,0) give (3,0,0), so at a curve value of 0.5 the transform sits at
        // (3.5,0,0).
        Vector3 calculatedEndPoint = _endPoint - origPosition;

        bool runAnimation = true;

		float time = 0f;

        while (runAnimation)
        {
            time += Time.unscaledDeltaTime;
            float progress = time / _animationLength;
            progress = Mathf.Clamp(progress, 0f, 1f);

            Vector3 val = _playBackward ? calculatedEndPoint * _easing.Evaluate(1 - progress) : calculatedEndPoint * _easing.Evaluate(progress);

            transform.position = origPosition + val;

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

        // The start position is restored after the last frame, before the completion callback
        // runs.
        transform.position = origPosition;

        if (OnAnimationComplete != null)
        {
            OnAnimationComplete();
        }
    }
}
