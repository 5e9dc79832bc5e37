/*
 * Sends its Button's clicks to the menu handler of the nearest parent MenuScreenBase, which
 * transitions to _menuToLaunch. The listener is attached while the object is enabled and detached
 * when it is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LaunchMenuButton : MonoBehaviour
{
    [SerializeField] Utils.Menus _menuToLaunch;

    private UnityEngine.Events.UnityAction _buttonOnClickListener;

    private void OnEnable()
    {
        // Created once so RemoveListener gets the same delegate instance that was added; a fresh
        // lambda each time could never be matched and removed.
        if (_buttonOnClickListener == null)
        {
            _buttonOnClickListener = new UnityEngine.Events.UnityAction(() => { OnLaunchButtonOnClick(); });
        }

        SubscribeToButtonEvents(true);
    }

    private void OnDisable()
    {
        SubscribeToButtonEvents(false);
    }

    void SubscribeToButtonEvents(bool subscribe)
    {
        var button = GetComponent<Button>();
        if (button != null)
        {
            if (_buttonOnClickListener != null)
            {
                // Removing before adding leaves a single registration after repeated enables.
                button.onClick.RemoveListener(_buttonOnClickListener);
            }

            if (subscribe)
            {
                button.onClick.AddListener(_buttonOnClickListener);
            }
        }
    }

    private void OnLaunchButtonOnClick()
    {
        var controller = GetComponentInParent<MenuScreenBase>().MenuHandlerScript;

        if (controller != null)
        {
            controller.TransitionToNextScreen(_menuToLaunch);
        }
    }
}
