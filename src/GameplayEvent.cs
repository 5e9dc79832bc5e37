/*
 * Abstract base for gameplay event assets. Subclasses must supply both the action and the name
 * string, because neither has a default here.
 */
using UnityEngine;

public abstract class GameplayEvent : ScriptableObject
{

    /// <summary>
    /// Abstract function required by all Gameplay events. This function defines the behavior of the scriptable object
    /// </summary>
    public abstract void TriggerGameplayEvent();

    /// <summary>
    /// Name of the gameplay event, could be used to get a message with the same key dialog  
    /// </summary>
    /// <returns></returns>
    public abstract string GameplayEventName();
}
