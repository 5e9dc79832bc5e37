/*
 * A named-event hub: callers post events by name with an optional payload, and every observer
 * registered under that name gets EventHappened with the event. Each closed type DDEventManager<T>
 * is a singleton of its own, with its own queue and observer table, because static members are
 * separate for each type argument. Posting enqueues the event and drains the queue at once, so
 * observers run inside the posting call; the per-frame CheckQueue coroutine started by Init drains
 * anything still waiting. The enum overloads only turn the enum member into its name and forward
 * to the string methods.
 */
using System.Collections;
using System.Collections.Generic;

public class DDEventManager<T> : SingletonBase<DDEventManager<T>> where T : UnityEngine.MonoBehaviour
{
    public delegate void ObserverEventHappened(DDEvent se);

    public delegate string ObserverEventID();

    /// <summary>
    /// Set only by Init and read only by CheckQueue; the immediate drain in AddGenericEvent does
    /// not look at it.
    /// </summary>
    private bool Active;

    /// <summary>
    /// Events wait here; each drain moves the whole batch into TempEvents and dispatches it from
    /// there.
    /// </summary>
    protected Queue<DDEvent> EventQueue = new Queue<DDEvent>();
    protected Queue<DDEvent> TempEvents = new Queue<DDEvent>();
    /// <summary>
    /// Maps an event name to its observers in registration order; lists are made on first add, and
    /// also by RemoveObserver for a name not yet seen.
    /// </summary>
    protected Dictionary<string, List<IDDEventObserver>> Observers = new Dictionary<string, List<IDDEventObserver>>();


    public IEnumerator Init()
    {
        Active = true;
        StartCoroutine(CheckQueue());
        yield return null;
    }

    /// <summary>
    /// Runs forever, once per frame, after Init starts it; it only works while Active is true and
    /// the queue is not empty.
    /// </summary>
    private IEnumerator CheckQueue()
    {
        while (true)
        {
            if (Active && EventQueue.Count > 0)
            {
                while (EventQueue.Count > 0)
                {
                    TempEvents.Enqueue(EventQueue.Dequeue());
                }

                while (TempEvents.Count > 0)
                {
                    ActivateEvent(TempEvents.Dequeue());
                }

                TempEvents.Clear();
            }

            yield return null;
        }
    }

    /// <summary>
    /// An observer that posts an event during dispatch re-enters here, and the nested call drains
    /// the shared TempEvents too, so events still left in the outer batch are delivered before that
    /// observer's callback returns.
    /// </summary>
    private void CheckQueueNow()
    {
        if (EventQueue.Count > 0)
        {
            while (EventQueue.Count > 0)
            {
                TempEvents.Enqueue(EventQueue.Dequeue());
            }

            while (TempEvents.Count > 0)
            {
                ActivateEvent(TempEvents.Dequeue());
            }

            TempEvents.Clear();
        }
    }

    private void ActivateEvent(DDEvent se)
    {
        string debugMessage = "Fired Event: " + se.EventName;
        if (Observers.ContainsKey(se.EventName))
        {
            // Observers are copied before the calls, so a callback may add or remove observers
            // without changing the list being walked; observers added during the calls get only
            // later events.
            var observerQueue = new Queue<IDDEventObserver>(Observers[se.EventName]);
            var observerCount = observerQueue.Count;
            for (var i = 0; i < observerCount; i++)
            {
                var ob = observerQueue.Dequeue();
                // Null or destroyed entries are skipped and only written into the log.
                if (ob != null && !(ob is UnityEngine.Object && (UnityEngine.Object)ob == null))
                {
                    ob.EventHappened(se);
                    debugMessage += "\nSent Notice to " + ob.ObserverId();
                }
                else
                {
                    debugMessage += "\nObserver Destroyed";
                }
            }
        }

        // One log line per event, listing each observer that was notified.
        UnityEngine.Debug.Log(debugMessage);
    }

    public static void AddGenericEvent(DDEvent se)
    {
        SingletonBase<DDEventManager<T>>.Instance.EventQueue.Enqueue(se);
        // Dispatch happens right away on the caller's side, not on the next frame.
        SingletonBase<DDEventManager<T>>.Instance.CheckQueueNow();
    }

    public static void AddGenericEvent(string eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName, eventData));
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        string eventName)
    {
        var observer = new GenericObserver(idCallback, eventFiredCallback);
        AddObserver(observer, eventName);
        return observer;
    }

    /// <summary>
    /// Removing first means the same observer registered twice under one name is still called only
    /// once per event.
    /// </summary>
    public static void AddObserver(IDDEventObserver observer, string eventName)
    {
        RemoveObserver(observer, eventName);
        if (!SingletonBase<DDEventManager<T>>.Instance.Observers.ContainsKey(eventName))
        {
            SingletonBase<DDEventManager<T>>.Instance.Observers.Add(eventName, new List<IDDEventObserver>());
        }

        SingletonBase<DDEventManager<T>>.Instance.Observers[eventName].Add(observer);
    }

    /// <summary>
    /// Does nothing before the singleton exists. With no event name given, it removes the observer
    /// from every event.
    /// </summary>
    public static void RemoveObserver(IDDEventObserver observer, string eventName = "")
    {
        if (SingletonBase<DDEventManager<T>>.Instance == null || SingletonBase<DDEventManager<T>>.Instance.Observers == null)
        {
            return;
        }

        if (eventName != string.Empty)
        {
            if (!SingletonBase<DDEventManager<T>>.Instance.Observers.ContainsKey(eventName))
            {
                // Removing from a name that was never used still creates an empty list for it.
                SingletonBase<DDEventManager<T>>.Instance.Observers.Add(eventName, new List<IDDEventObserver>());
            }

            SingletonBase<DDEventManager<T>>.Instance.Observers[eventName].Remove(observer);
        }
        else
        {
            foreach (string eName in SingletonBase<DDEventManager<T>>.Instance.Observers.Keys)
            {
                SingletonBase<DDEventManager<T>>.Instance.Observers[eName].Remove(observer);
            }
        }
    }

    /// <summary>
    /// Adapts two delegates to IDDEventObserver; the id delegate is called only to build the
    /// dispatch log text.
    /// </summary>
    public class GenericObserver : IDDEventObserver
    {
        public ObserverEventHappened happenedDel;
        public ObserverEventID idDel;

        public GenericObserver(ObserverEventID idDelegate, ObserverEventHappened eventHappenedDelegate)
        {
            idDel = idDelegate;
            happenedDel = eventHappenedDelegate;
        }

        public void EventHappened(DDEvent se)
        {
            happenedDel(se);
        }

        public string ObserverId()
        {
            return idDel();
        }
    }


    #region Remaining Events

    /// <summary>
    /// These overloads key by the enum member's name only, so members with the same name in
    /// different enums share one observer list and one event.
    /// </summary>
    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDUnityEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDGameEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDLeaderboardEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDUIEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDMenuTransitionEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static void AddGenericEvent(DDUnityEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static void AddGenericEvent(DDGameEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static void AddGenericEvent(DDLeaderboardEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static void AddGenericEvent(DDUIEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static void AddGenericEvent(DDMenuTransitionEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static void AddObserver(IDDEventObserver observer, DDUnityEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDGameEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDLeaderboardEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDUIEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDMenuTransitionEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDUnityEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDGameEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDLeaderboardEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDUIEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDMenuTransitionEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }
    #endregion
}
