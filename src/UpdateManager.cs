/*
 * Receives Unity's Update and LateUpdate and fans them out as static events, so components such as
 * SportsInputManager hook OnUpdate instead of defining their own Update. The events fire only
 * while an active instance exists in the scene.
 */
using UnityEngine;

/// <summary>
/// Observable manager that handles the various events for the update functions.
/// Add all update events to this class and have the class and event handled by SubscribeToUpdateEvents.
/// </summary>
public class UpdateManager : SingletonBase<UpdateManager>
{
    #region Events/Delegates

    public delegate void DoOnUpdateManagerEvent();

    public delegate void DoOnUpdateManagerTimeEvent(float time);

    public static event DoOnUpdateManagerEvent OnUpdate = delegate () { };
    public static event DoOnUpdateManagerEvent OnLateUpdate = delegate () { };

    public static event DoOnUpdateManagerTimeEvent OnUpdateDeltaTime = delegate (float time) { };
    public static event DoOnUpdateManagerTimeEvent OnLateUpdateDeltaTime = delegate (float time) { };

    #endregion Events/Delegates

    #region Unity Methods

    private void Update()
    {
        // OnUpdate runs before OnUpdateDeltaTime each frame; the time variants pass the scaled
        // Time.deltaTime.
        if (OnUpdate != null)
            OnUpdate();

        if (OnUpdateDeltaTime != null)
            OnUpdateDeltaTime(Time.deltaTime);
    }

    private void LateUpdate()
    {
        if (OnLateUpdate != null)
            OnLateUpdate();

        if (OnLateUpdateDeltaTime != null)
            OnLateUpdateDeltaTime(Time.deltaTime);
    }

    #endregion Unity Methods
}
