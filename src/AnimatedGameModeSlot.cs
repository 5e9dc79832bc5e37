/*
 * Loops a reveal animation on a game-mode slot while its button can be used: the slot scales in
 * from zero, waits, fades out, and then starts over from scratch. RestartAnimation resets the
 * scale and the alpha and replaces the running coroutine. It is called on enable, when the button
 * becomes usable and at the end of each loop. When the button can't be used, the loop stops and
 * the slot stays at full size and full opacity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedGameModeSlot : DisablingButtonContent
{
    [SerializeField]
    private ScaleAnimationScriptable _inScaleAnimation;

    [SerializeField]
    private GraphicAlphaFadeAnimationScriptable _outFadeAnimation;

    [SerializeField]
    private float _startDelay;

    [SerializeField]
    private float _delayBetweenAnimations;
    
    [SerializeField]
    private float _delayBetweenLoops;


    /// <summary>
    /// Keeps the running loop so that StopCoroutine can be passed this same IEnumerator instance.
    /// </summary>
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
        transform.localScale = Vector3.zero;
        GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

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
            RestartAnimation();
        }
        else
        {
            StopAllCoroutines();

            transform.localScale = new Vector3(1f, 1f, 1f);
            GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
    }

    private IEnumerator AnimationRoutine()
    {
        if (_startDelay > 0f)
        {
            yield return new WaitForSecondsRealtime(_startDelay);
        }

        // The nested StartCoroutine makes the loop wait for the scale animation to finish. The
        // delays use real time, so a zero timeScale does not pause them.
        yield return StartCoroutine(_inScaleAnimation.AnimationRoutine(transform, 0f));

        if (_delayBetweenAnimations > 0f)
        {
            yield return new WaitForSecondsRealtime(_delayBetweenAnimations);
        }

        yield return StartCoroutine(_outFadeAnimation.AnimationRoutine(transform, 0f));

        RestartAnimation();
        yield break;
    }
}
