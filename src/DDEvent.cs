/*
 * One event posted to DDEventManager: the name observers are registered under and an optional
 * payload (a car id, a menu, a booster...). Observers compare EventName with an enum member's
 * name and cast EventObject to what that event carries.
 */

public class DDEvent
{
	public string EventName { get; private set; }
	public object EventObject { get; private set; }

	public DDEvent(string eventName, object eventObject)
	{
		EventName = eventName;
		EventObject = eventObject;
	}
}
