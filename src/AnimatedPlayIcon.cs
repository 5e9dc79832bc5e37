/*
 * Loops a set of animations on a play icon while its button can be used. Every entry in
 * _animations starts at the same moment, and the routine waits until each one has reported
 * completion. After 0.5 seconds it restarts them, but only if the object is still active in the
 * hierarchy. When the button can't be used, the loop stops and the icon is scaled to zero; when it
 * becomes usable again, full scale returns and the loop restarts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedPlayIcon : DisablingButtonContent
{
    [SerializeField]
    private AnimationScriptable[] _animations;

    private IEnumerator _animationRoutine;

    protected override void OnEnable()
    {
        base.OnEnable();

        RestartAnimation();
    }

    protected override void OnDisable()
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }
    }

    private void RestartAnimation()
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }

        _animationRoutine = AnimationRoutine();
        StartCoroutine(_animationRoutine);
    }

    protected override void OnButtonInteractable(bool isInteractable)
    {
        if (isInteractable)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            RestartAnimation();
        }
        else
        {
            StopAllCoroutines();

            CancelInvoke("RestartAnim");

            transform.localScale = Vector3.zero;
        }
    }

    private IEnumerator AnimationRoutine()
    {
        bool runAnimation = true;
        int animationsCompleted = 0;

        // Completion is counted through each animation's callback. With an empty array no callback
        // fires, so runAnimation stays true and the routine waits frame after frame until it is
        // stopped.
        for (int i = 0; i < _animations.Length; ++i)
        {
            StartCoroutine(_animations[i].AnimationRoutine(transform, 0f, null, null, () =>
            {
                ++animationsCompleted;
                if (animationsCompleted >= _animations.Length)
                {
                    runAnimation = false;
                }
            }));
        }

        while (runAnimation)
        {
            yield return null;
        }

        Invoke("RestartAnim", 0.5f);

        yield break;
    }

    private void RestartAnim()
    {
        if (gameObject.activeInHierarchy)
            RestartAnimation();
    }
}
