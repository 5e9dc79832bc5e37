/*
 * What DDEventManager calls on a registered observer: EventHappened with each event posted under a
 * name it observes, and ObserverId for the dispatch log.
 */

public interface IDDEventObserver
{
	void EventHappened(DDEvent se);

	string ObserverId();
}
