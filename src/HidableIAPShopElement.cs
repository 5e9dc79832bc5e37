/*
 * Holds in, idle and out animations for a shop element, each started with no delay. Each Get
 * method stops the routine it last handed out and returns a new, unstarted one, or null if that
 * animation is unassigned. The caller must start whatever is returned.
 */
using System.Collections;
using UnityEngine;

public class HidableIAPShopElement : MonoBehaviour
{
    [SerializeField]
    protected AnimationScriptable _inAnimation = null;

    [SerializeField]
    protected AnimationScriptable _outAnimation = null;

    [SerializeField]
    protected AnimationScriptable _idleAnimation = null;

    /// <summary>
    /// Only the last returned routine is tracked, so a later Get call stops just that one, and only
    /// if it was started on this component.
    /// </summary>
    private IEnumerator _animationRoutine = null;

    /// <summary>
    /// Returns null without an in animation, so the caller must check before starting it.
    /// </summary>
    public IEnumerator GetInAnimation(System.Action OnAnimationStart = null, System.Action OnAnimationStep = null, System.Action OnAnimationComplete = null)
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
            _animationRoutine = null;
        }

        if (_inAnimation != null)
            _animationRoutine = _inAnimation.AnimationRoutine(transform, 0f, OnAnimationStart, OnAnimationStep, OnAnimationComplete);

        return _animationRoutine;
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.L))
        {
            PlayIdleAnimation();
        }
    }

    public void PlayIdleAnimation()
    {
        StartCoroutine(PlayIdleAnimationRoutine());
    }

    /// <summary>
    /// Starts each idle pass as its own coroutine and begins the next when it ends. The loop itself
    /// is never stored and runs while an idle animation is assigned, until the object is deactivated
    /// or its coroutines are stopped.
    /// </summary>
    public IEnumerator PlayIdleAnimationRoutine()
    {
        while (_idleAnimation != null)
            yield return StartCoroutine(GetIdleAnimation());
    }

    public IEnumerator GetIdleAnimation(System.Action OnAnimationStart = null, System.Action OnAnimationStep = null, System.Action OnAnimationComplete = null)
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
            _animationRoutine = null;
        }

        if (_idleAnimation != null)
            _animationRoutine = _idleAnimation.AnimationRoutine(transform, 0f, OnAnimationStart, OnAnimationStep, OnAnimationComplete);

        return _animationRoutine;
    }

    /// <summary>
    /// Replaces any running in or idle routine that was started from the returned enumerator.
    /// </summary>
    public IEnumerator GetOutAnimation(System.Action OnAnimationStart = null, System.Action OnAnimationStep = null, System.Action OnAnimationComplete = null)
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
            _animationRoutine = null;
        }

        if (_outAnimation != null)
            _animationRoutine = _outAnimation.AnimationRoutine(transform, 0f, OnAnimationStart, OnAnimationStep, OnAnimationComplete);

        return _animationRoutine;
    }
}
