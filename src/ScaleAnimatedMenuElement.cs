/*
 * Scales a menu element along per-axis curves: the in animation plays the IN curves forward from 0
 * to 1, and the out animation plays the OUT curves backward from 1 to 0. Each call stops the
 * running routine before starting a new one, so an out animation can interrupt an in animation.
 * The element animates in on Start and out when a scene starts loading.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Class representing an element animated on UI of the menu.
/// Animates the scale between 0 and 1.
/// </summary>
public class ScaleAnimatedMenuElement : AnimatedMenuElement
{
    #region Variables
    
    [SerializeField]
    protected AnimationCurve _xEasingIN;

    [SerializeField]
    protected AnimationCurve _yEasingIN;
    
    [SerializeField]
    protected AnimationCurve _xEasingOUT;

    [SerializeField]
    protected AnimationCurve _yEasingOUT;
    
    #endregion // Variables
            
    #region Public Methods
    
    public override void AnimateMenuElementIN()
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }
        
        // 1 selects the IN settings and forward playback; -1 selects OUT and reverse.
        _animationRoutine = ScaleRoutine(1);
        
        StartCoroutine(_animationRoutine);
    }
    
    public override void AnimateMenuElementOUT()
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }
        
        _animationRoutine = ScaleRoutine(-1);
        
        StartCoroutine(_animationRoutine);
    }
    
    #endregion // Public Methods
    
    #region Private Methods
    
    private void Start()
    {
        AnimateMenuElementIN();
    }
    
    private IEnumerator ScaleRoutine(int animationDirection)
    {
        // Raised before the delay, so listeners see the start even while the element waits.
        RaiseAnimatedMenuElementAnimatingStartEvent(this);
        
        Transform uiTransform = GetComponent<Transform>();
        
        float normalizedElapsedAnimationTime = 0f;
        float elapsedAnimationTime = 0f;
        
        float animationDelay = (animationDirection > 0) ? _animationDelayIN : _animationDelayOUT;
        float animationLength = (animationDirection > 0) ? _animationLengthIN : _animationLengthOUT;
        
        AnimationCurve xPositionEasing = (animationDirection > 0) ? _xEasingIN: _xEasingOUT;
        AnimationCurve yPositionEasing = (animationDirection > 0) ? _yEasingIN: _yEasingOUT;

        // Sets the start pose before waiting, so the element does not keep its current scale
        // during the delay; the two-value Vector3 constructor sets the z scale to 0.
        uiTransform.localScale = (animationDirection > 0)
            ? new Vector3(xPositionEasing.Evaluate(0), yPositionEasing.Evaluate(0)) 
            : new Vector3(xPositionEasing.Evaluate(1), yPositionEasing.Evaluate(1));
        
        if (animationDelay > 0)
        {
            yield return new WaitForSeconds(animationDelay);
        }

        while(normalizedElapsedAnimationTime < 1)
        {
            elapsedAnimationTime += Time.deltaTime;
            // With a length of 0.5 s at 60 fps, each frame adds about 0.0167 s and the value
            // reaches 1 after about 30 frames; a zero length with a positive frame time divides to
            // infinity and clamps to 1, ending on the first pass.
            normalizedElapsedAnimationTime = Mathf.Clamp01(elapsedAnimationTime / animationLength);

            // Out plays in reverse, so at normalized time 0.25 it evaluates the OUT curves at
            // 0.75.
            uiTransform.localScale = (animationDirection > 0)
                ? new Vector3(xPositionEasing.Evaluate(normalizedElapsedAnimationTime), 
                    yPositionEasing.Evaluate(normalizedElapsedAnimationTime)) 
                : new Vector3(xPositionEasing.Evaluate(1 - normalizedElapsedAnimationTime),
                    yPositionEasing.Evaluate(1 - normalizedElapsedAnimationTime));
            
            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact end values of the curves before reporting completion.
        uiTransform.localScale = (animationDirection > 0)
            ? new Vector3(xPositionEasing.Evaluate(1), yPositionEasing.Evaluate(1)) 
            : new Vector3(xPositionEasing.Evaluate(0), yPositionEasing.Evaluate(0));

        RaiseAnimatedMenuElementAnimatingCompleteEvent(this);
    }

    #endregion // Private Methods


}
