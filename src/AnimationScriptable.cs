/*
 * Base asset for animations that run as coroutines over _animationLength seconds; the base routine
 * only waits one frame.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class AnimationScriptable : ScriptableObject
{
    [SerializeField]
    protected float _animationLength;

    public virtual IEnumerator AnimationRoutine(Transform transform, float delay = 0f, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
    {
        yield return null;
    }
}
