/// <summary>
/// Binds DDEventManager to itself as type argument, which gives the sports code its own singleton,
/// queue and observer table, kept apart from any other DDEventManager type. Each region adds one
/// enum family (sports, tournament, resource, ad, practice, gameplay and offer events) with the
/// same three or four overloads: post an event, register a delegate pair or an observer, and
/// unregister. Each overload turns the enum member into its name and forwards to the base string
/// method, so delivery works the same as for generic events: observers run inside the posting call,
/// and members with the same name in different families reach the same observers.
/// </summary>
public class DDSportsEventManager : DDEventManager<DDSportsEventManager>
{
    #region Sports Events

    public static void AddSportsEvent(DDSportsEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDSportsEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDSportsEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDSportsEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    #endregion

    #region Sports Tournament Events

    public static void AddSportsEvent(DDSportsTournamentEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDSportsTournamentEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDSportsTournamentEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDSportsTournamentEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    #endregion

    #region Sports Resource Events

    public static void AddSportsEvent(DDSportsResourceEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDSportsResourceEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDSportsResourceEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDSportsResourceEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    #endregion


    #region Ad Events

    public static void AddSportsEvent(DDSportsAdEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDSportsAdEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDSportsAdEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDSportsAdEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    #endregion

    #region Practice Events

    public static void AddSportsEvent(DDSportsPracticeEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDSportsPracticeEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDSportsPracticeEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDSportsPracticeEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    #endregion

    #region Gameplay Events

    public static void AddSportsEvent(DDSportsGameplayEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDSportsGameplayEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDSportsGameplayEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDSportsGameplayEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    #endregion

    #region Offer Events

    public static void AddSportsEvent(DDSportsOfferEvents eventName, object eventData = null)
    {
        AddGenericEvent(new DDEvent(eventName.ToString(), eventData));
    }

    public static GenericObserver AddObserver(ObserverEventID idCallback, ObserverEventHappened eventFiredCallback,
        DDSportsOfferEvents eventName)
    {
        return AddObserver(idCallback, eventFiredCallback, eventName.ToString());
    }

    public static void AddObserver(IDDEventObserver observer, DDSportsOfferEvents eventName)
    {
        AddObserver(observer, eventName.ToString());
    }

    public static void RemoveObserver(IDDEventObserver observer, DDSportsOfferEvents eventName)
    {
        RemoveObserver(observer, eventName.ToString());
    }

    #endregion
}
