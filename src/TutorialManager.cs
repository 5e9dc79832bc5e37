/*
 * Keeps one tutorial per triggering event name and shows it when the event manager delivers that
 * event to this observer. Tutorials announce themselves through static events on Tutorial: those
 * already recorded as completed in the player data are destroyed, and the rest are registered
 * while the manager subscribes to their triggering event. Init must run once the player data is
 * loaded, because until then every completion check returns false. Completing a tutorial records
 * and saves its name and raises an event with that name, so another tutorial can use it as its
 * triggering event and the chain continues.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A manager that checks tutorials scriptable objects which are added to a scene when ready
/// Both the trigger events and tutorial showing should be in the scene and not skipped over
/// </summary>
public class TutorialManager : SingletonBase<TutorialManager>, IDDEventObserver
{
    /// <summary>
    /// Mark if the player data has been checked so we can safely check with the tutorial playerprefs
    /// </summary>
    bool _isInitialised = false;

    /// <summary>
    /// Dictionary that stores the tutorial linked to the event that triggers it
    /// </summary>
    Dictionary<string, Tutorial> _tutorialEventsDict = new Dictionary<string, Tutorial>();

    private void OnEnable()
    {
        SubscribeToTutorialEvents(true);
    }

    private void OnDisable()
    {
        SubscribeToTutorialEvents(false);
    }

    /// <summary>
    /// Remove unnecessary tutorials and start showing all those that are ready
    /// </summary>
    public IEnumerator Init()
    {
        // Set first so the completion checks below read the player data.
        _isInitialised = true;
        List<Tutorial> availableTutorials = new List<Tutorial>(_tutorialEventsDict.Values);

        // Remove tutorials that already are completed
        for (int t = availableTutorials.Count - 1; t >= 0; t--)
        {
            // Walking the list backwards keeps RemoveAt from skipping the next entry.
            if (IsTutorialShown(availableTutorials[t].TutorialName))
            {
                Tutorial tut = availableTutorials[t];
                availableTutorials.RemoveAt(t);
                tut.DestroyTutorial();
            }
        }

        // This is needed. Other things may need to be re-triggered from init first before the other tutorials can work
        yield return null;

        // Start the rest
        for (int t = 0; t < availableTutorials.Count; t++)
        {
            // A triggering event counts as fulfilled when a tutorial of that name is already
            // completed; for example, if tutorial A is done and tutorial B triggers on A, raising
            // A here makes EventHappened show B.
            if (!IsTutorialShown(availableTutorials[t].TutorialName) && IsTutorialShown(availableTutorials[t].TriggeringEvent))
            {
                // Tutorial requirement is already fulfilled. Send delayed message to self to start the tutorial
                DDEventManager<DDSportsEventManager>.AddGenericEvent(availableTutorials[t].TriggeringEvent);
            }
        }
    }

    private void SubscribeToTutorialEvents(bool subscribe)
    {
        // Get tutorials whenever they are available
        Tutorial.OnTutorialAvailable -= OnTutorialAvailable;
        Tutorial.OnTutorialUnavailable -= OnTutorialUnavailable;
        Tutorial.OnTutorialCompleted -= OnTutorialCompleted;
        Tutorial.OnTutorialDestroyed -= OnTutorialDestroyed;

        if (subscribe)
        {
            // Get tutorials whenever they are available
            Tutorial.OnTutorialAvailable += OnTutorialAvailable;
            Tutorial.OnTutorialUnavailable += OnTutorialUnavailable;
            Tutorial.OnTutorialCompleted += OnTutorialCompleted;
            Tutorial.OnTutorialDestroyed += OnTutorialDestroyed;
        }
    }

    private void AddTutorial(Tutorial tutorial)
    {
        // Tutorials are keyed by triggering event, so a second tutorial with the same event is
        // ignored.
        if (!_tutorialEventsDict.ContainsKey(tutorial.TriggeringEvent))
        {
            _tutorialEventsDict.Add(tutorial.TriggeringEvent, tutorial);

            DDEventManager<DDSportsEventManager>.AddObserver(this, tutorial.TriggeringEvent);

            // Before Init this is always false, which leaves such tutorials to the check in Init.
            if (IsTutorialShown(tutorial.TriggeringEvent))
            {
                // Event requirement is already fulfilled. Send delayed message to self to start the tutorial
                StartCoroutine(DelayedMessageRoutine(tutorial.TriggeringEvent, 0.1f));
            }
        }
    }

    private void RemoveTutorial(string triggeringEvent)
    {
        if (_tutorialEventsDict.ContainsKey(triggeringEvent))
        {
            _tutorialEventsDict.Remove(triggeringEvent);
            DDEventManager<DDSportsEventManager>.RemoveObserver(this, triggeringEvent);
        }
    }

    private bool IsTutorialShown(string tutorialName)
    {
        // We need to wait until the progress data is loaded
        if (!_isInitialised)
        {
            return false;
        }

        // Tutorial names and triggering events are both looked up in the same completed list.
        return SingletonBase<GameManager>.Instance.PlayerData.CompletedTutorials.Contains(tutorialName);
    }

    #region Event Callbacks

    public void EventHappened(DDEvent se)
    {
        if (_tutorialEventsDict.ContainsKey(se.EventName))
        {
            Debug.Log("TutorialManager contains tutorial for: " + se.EventName);
            // Only event names registered by AddTutorial reach this lookup; any other name is
            // ignored.
            _tutorialEventsDict[se.EventName].ShowTutorial();
        }
    }

    private void OnTutorialAvailable(Tutorial tutorial)
    {
        // Before Init this is false, so every announced tutorial is registered and Init later
        // destroys the completed ones.
        if (IsTutorialShown(tutorial.TutorialName))
        {
            tutorial.DestroyTutorial();
        }
        else
        {
            AddTutorial(tutorial);
        }
    }

    private void OnTutorialUnavailable(Tutorial tutorial)
    {
        RemoveTutorial(tutorial.TriggeringEvent);
    }
    
    private void OnTutorialCompleted(Tutorial tutorial)
    {
        // Analytics records the step only on the first completion; the name is still added and
        // saved when already present.
        if (!SingletonBase<GameManager>.Instance.PlayerData.CompletedTutorials.Contains(tutorial.TutorialName))
        {
            SingletonBase<AnalyticsManagerV2>.Instance.TutorialStep(tutorial.TutorialName, tutorial.TutorialStep, tutorial.TutorialGroup);
        }
        SingletonBase<GameManager>.Instance.PlayerData.CompletedTutorials.Add(tutorial.TutorialName);
        SingletonBase<GameManager>.Instance.SaveGame();
        RemoveTutorial(tutorial.TriggeringEvent);
        // Announces the completion as an event, starting any tutorial whose triggering event is
        // this tutorial's name.
        DDEventManager<DDSportsEventManager>.AddGenericEvent(tutorial.TutorialName);
    }

    private void OnTutorialDestroyed(Tutorial tutorial)
    {
        RemoveTutorial(tutorial.TriggeringEvent);
    }

    #endregion

    /// <summary>
    /// Raises the event after the given number of seconds; AddTutorial passes 0.1.
    /// </summary>
    IEnumerator DelayedMessageRoutine(string msg, float time)
    {
        yield return new WaitForSeconds(time);
        DDEventManager<DDSportsEventManager>.AddGenericEvent(msg);
    }

    public string ObserverId()
    {
        // Fixed identifier reported to the event manager.
        return "Tutorial Manager";
    }
}
