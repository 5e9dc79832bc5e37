/*
 * Reads the cross-platform input axes and jump buttons of two players once per frame and
 * rebroadcasts them as static events, so gameplay code listens to these events instead of polling
 * input itself. The polling runs from UpdateManager.OnUpdate, which this component joins while
 * enabled and leaves while disabled. Axis and button names come from the serialized input
 * settings, which must be assigned or the first update throws.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Observable manager that handles the various events for the input as it's observable.
/// Add all InputManager events to this class.
/// </summary>
public class SportsInputManager : SingletonBase<SportsInputManager>
{

    /// <summary>
    /// Holds the axis and button names for each player; read every frame in OnUpdate.
    /// </summary>
    [SerializeField] private InputSettings _inputSettings;

    private void OnEnable()
    {
        SubscribeToUpdateEvents(true);
    }

    private void OnDisable()
    {
        SubscribeToUpdateEvents(false);
    }

    private void SubscribeToUpdateEvents(bool subscribe)
    {

        // Removing first means repeated enables never add the handler twice; removing a handler
        // that is not attached does nothing.
        UpdateManager.OnUpdate -= OnUpdate;

        if (subscribe)
        {
            UpdateManager.OnUpdate += OnUpdate;
        }
    }

    private void OnUpdate()
    {
        // Each event starts with an empty handler that no subscriber can remove, so this check
        // always passes and both axes are read every frame even with no listeners.
        if (OnP1Horizontal != null)
        {
            // The same axis is also read raw below, so listeners can pick the smoothed or the
            // unsmoothed form.
            float horizontal = CrossPlatformInputManager.GetAxis(_inputSettings.P1HorizontalAxisName);
            OnP1Horizontal(horizontal);
        }

        if (OnP1HorizontalRaw != null)
        {
            float horizontalRaw = CrossPlatformInputManager.GetAxisRaw(_inputSettings.P1HorizontalAxisName);
            OnP1HorizontalRaw(horizontalRaw);
        }

        if (OnP1JumpButtonDown != null)
        {
            if (CrossPlatformInputManager.GetButtonDown(_inputSettings.P1JumpButtonName))
            {
                OnP1JumpButtonDown();
            }
        }

        if (OnP1JumpButtonUp != null)
        {
            if (CrossPlatformInputManager.GetButtonUp(_inputSettings.P1JumpButtonName))
            {
                OnP1JumpButtonUp();
            }
        }

        // Fires true on the frame the button goes down and false on the frame it is released, so
        // listeners can track the held state with one handler.
        if (OnP1JumpButtonPressed != null)
        {
            if (CrossPlatformInputManager.GetButtonDown(_inputSettings.P1JumpButtonName))
            {
                OnP1JumpButtonPressed(true);
            }
        }

        if (OnP1JumpButtonPressed != null)
        {
            if (CrossPlatformInputManager.GetButtonUp(_inputSettings.P1JumpButtonName))
            {
                OnP1JumpButtonPressed(false);
            }
        }


        // Player 2 mirrors player 1 with its own axis and button names.
        if (OnP2Horizontal != null)
        {
            float horizontal = CrossPlatformInputManager.GetAxis(_inputSettings.P2HorizontalAxisName);
            OnP2Horizontal(horizontal);
        }

        if (OnP2HorizontalRaw != null)
        {
            float horizontalRaw = CrossPlatformInputManager.GetAxisRaw(_inputSettings.P2HorizontalAxisName);
            OnP2HorizontalRaw(horizontalRaw);
        }

        if (OnP2JumpButtonDown != null)
        {
            if (CrossPlatformInputManager.GetButtonDown(_inputSettings.P2JumpButtonName))
            {
                OnP2JumpButtonDown();
            }
        }

        if (OnP2JumpButtonUp != null)
        {
            if (CrossPlatformInputManager.GetButtonUp(_inputSettings.P2JumpButtonName))
            {
                OnP2JumpButtonUp();
            }
        }

        if (OnP2JumpButtonPressed != null)
        {
            if (CrossPlatformInputManager.GetButtonDown(_inputSettings.P2JumpButtonName))
            {
                OnP2JumpButtonPressed(true);
            }
        }

        if (OnP2JumpButtonPressed != null)
        {
            if (CrossPlatformInputManager.GetButtonUp(_inputSettings.P2JumpButtonName))
            {
                OnP2JumpButtonPressed(false);
            }
        }
    }

    /// <summary>
    /// Signatures for axis values, pressed state and plain button edges.
    /// </summary>
    public delegate void DoOnInputHorizontalEvent(float h);

    public delegate void DoOnInputButtonPressedEvent(bool isPressed);

    public delegate void DoOnInputButtonEvent();

    /// <summary>
    /// Static events keep references to their listeners, so subscribing objects must unsubscribe
    /// before they are destroyed.
    /// </summary>
    public static event DoOnInputHorizontalEvent OnP1Horizontal = delegate (float h) { };
    public static event DoOnInputHorizontalEvent OnP1HorizontalRaw = delegate (float h) { };

    public static event DoOnInputHorizontalEvent OnP2Horizontal = delegate (float h) { };
    public static event DoOnInputHorizontalEvent OnP2HorizontalRaw = delegate (float h) { };

    public static event DoOnInputButtonPressedEvent OnP1JumpButtonPressed = delegate (bool isPressed) { };
    public static event DoOnInputButtonPressedEvent OnP2JumpButtonPressed = delegate (bool isPressed) { };

    public static event DoOnInputButtonEvent OnP1JumpButtonDown = delegate () { };
    public static event DoOnInputButtonEvent OnP1JumpButtonUp = delegate () { };

    public static event DoOnInputButtonEvent OnP2JumpButtonDown = delegate () { };
    public static event DoOnInputButtonEvent OnP2JumpButtonUp = delegate () { };
}
