/*
 * Plays in, idle and out animations on its own transform from assigned AnimationScriptable assets.
 * Each Get method stops the routine this element last handed out and returns a fresh one without
 * starting it, so the caller must run it. Only the most recent routine is tracked.
 */
using System.Collections;
using UnityEngine;

public class AnimatedElement : MonoBehaviour
{
    [SerializeField]
    protected AnimationScriptable _inAnimation = null;

    [SerializeField]
    protected AnimationScriptable _outAnimation = null;

    [SerializeField]
    protected AnimationScriptable _idleAnimation = null;

    /// <summary>
    /// The enumerator handed out most recently. StopCoroutine with it only has an effect if the
    /// caller started that exact enumerator on this component.
    /// </summary>
    private IEnumerator _animationRoutine = null;

    /// <summary>
    /// Returns null when no in animation is assigned, so callers must check before starting it. The
    /// delay and callbacks pass straight to AnimationRoutine.
    /// </summary>
    public IEnumerator GetInAnimation(float delay = 0f, System.Action OnAnimationStart = null, System.Action OnAnimationStep = null, System.Action OnAnimationComplete = null)
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
            _animationRoutine = null;
        }

        if (_inAnimation != null)
        {
            _animationRoutine = _inAnimation.AnimationRoutine(transform, delay, OnAnimationStart, OnAnimationStep, OnAnimationComplete);
        }

        return _animationRoutine;
    }

    public void PlayIdleAnimation()
    {
        StartCoroutine(PlayIdleAnimationRoutine());
    }

    /// <summary>
    /// Starts a new idle pass each time one finishes. This outer loop is never stored, so it ends
    /// only when no idle animation is assigned, the object is deactivated or its coroutines are stopped.
    /// </summary>
    public IEnumerator PlayIdleAnimationRoutine()
    {
        while(_idleAnimation != null)
            yield return StartCoroutine(GetIdleAnimation());
    }

    public IEnumerator GetIdleAnimation(float delay = 0f, System.Action OnAnimationStart = null, System.Action OnAnimationStep = null, System.Action OnAnimationComplete = null)
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
            _animationRoutine = null;
        }

        if (_idleAnimation != null)
        {
            _animationRoutine = _idleAnimation.AnimationRoutine(transform, delay, OnAnimationStart, OnAnimationStep, OnAnimationComplete);
        }

        return _animationRoutine;
    }

    public IEnumerator GetOutAnimation(float delay = 0f, System.Action OnAnimationStart = null, System.Action OnAnimationStep = null, System.Action OnAnimationComplete = null)
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
            _animationRoutine = null;
        }

        if (_outAnimation != null)
        {
            _animationRoutine = _outAnimation.AnimationRoutine(transform, delay, OnAnimationStart, OnAnimationStep, OnAnimationComplete);
        }

        return _animationRoutine;
    }
}
