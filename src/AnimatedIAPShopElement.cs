/*
 * Loops one AnimationScriptable on this transform while the shop element is enabled. Enabling
 * first activates the object, since a coroutine cannot start on an inactive one, then restarts the
 * loop; disabling stops it.
 */
using System.Collections;
using UnityEngine;

public class AnimatedIAPShopElement : IapShopElement
{
    [SerializeField]
    private AnimationScriptable _animation = null;
    private IEnumerator _animationRoutine = null;

    public override void EnableIAPShopElement()
    {
        if(gameObject.activeInHierarchy == false)
            gameObject.SetActive(true);

        if(_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }

        _animationRoutine = AnimationRoutine();
        StartCoroutine(_animationRoutine);
    }

    public override void DisableIAPShopElement()
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }
    }

    private IEnumerator AnimationRoutine()
    {
        while (true)
            yield return StartCoroutine(_animation.AnimationRoutine(transform));
    }
}
