/*
 * Base class for menu elements that animate in and out: subclasses implement the two animation
 * methods, keep their running coroutine in _animationRoutine and report start and end through the
 * shared static events. While enabled, each element plays its out animation when
 * SceneLoadHelper.OnLoadingScene fires. Disabling unsubscribes and stops any running animation.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Class representing an element animated on UI of the menu.
/// </summary>
public abstract class AnimatedMenuElement : MonoBehaviour
{
    #region MonoBehaviour
    
    protected void OnEnable()
    {
        SubscribeToSceneLoadHelperEvents(true);
    }

    protected void OnDisable()
    {
        SubscribeToSceneLoadHelperEvents(false);
        
        // Only the routine stored here is stopped, so subclasses must store each coroutine they
        // start in _animationRoutine.
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }
    }
    
    #endregion // MonoBehaviour
    
    #region Varaibles
    
    public delegate void DoOnAnimatedMenuElementEvent(AnimatedMenuElement animatedMenuElement);

    /// <summary>
    /// Raised for every element, so listeners receive the element as the argument to tell them
    /// apart.
    /// </summary>
    public static event DoOnAnimatedMenuElementEvent OnAnimatedMenuElementAnimatingStart
        = delegate (AnimatedMenuElement animatedMenuElement) { };
    
    public static event DoOnAnimatedMenuElementEvent OnAnimatedMenuElementAnimatingComplete
        = delegate (AnimatedMenuElement animatedMenuElement) { };
    
    /// <summary>
    /// Delays and lengths are in seconds; the scale subclass waits the delay and divides elapsed
    /// time by the length.
    /// </summary>
    [SerializeField]
    protected float _animationDelayIN;

    [SerializeField]
    protected float _animationLengthIN;
    
    [SerializeField]
    protected float _animationDelayOUT;

    [SerializeField]
    protected float _animationLengthOUT;

    protected IEnumerator _animationRoutine;
    
    #endregion // Variables
        
    #region Private Methods

    private void SubscribeToSceneLoadHelperEvents(bool subscribe)
    {
        // Removing before adding keeps repeated enables from subscribing twice.
        SceneLoadHelper.OnLoadingScene -= OnLoadingScene;

        if (subscribe)
        {
            SceneLoadHelper.OnLoadingScene += OnLoadingScene;
        }
    }
    
    private void OnLoadingScene()
    {
        AnimateMenuElementOUT();
    }

    #endregion // Private Methods
    
    #region Protexted & Abstract Methods
    
    /// <summary>
    /// Starts the animation routine.
    /// </summary>
    public abstract void AnimateMenuElementIN();
    
    /// <summary>
    /// Starts the outgoing animation routine.
    /// </summary>
    public abstract void AnimateMenuElementOUT();
    
    /// <summary>
    /// C# events can be invoked only inside their declaring class, so subclasses raise them through
    /// these methods.
    /// </summary>
    protected void RaiseAnimatedMenuElementAnimatingStartEvent(AnimatedMenuElement animatedMenuElement)
    {
        OnAnimatedMenuElementAnimatingStart(animatedMenuElement);
    }
    
    protected void RaiseAnimatedMenuElementAnimatingCompleteEvent(AnimatedMenuElement animatedMenuElement)
    {
        OnAnimatedMenuElementAnimatingComplete(animatedMenuElement);
    }

    #endregion // Protected & Abstract Methods

}
