/*
 * Raises the top bar's canvas above other canvases on a ShowTopBar event and returns it to its
 * scene-set sorting order on HideTopBar. It listens for both event names through
 * DDSportsEventManager only while enabled. Start records the original order so hiding can restore
 * it.
 */
using UnityEngine;

public class TopBar : MonoBehaviour, IDDEventObserver {
	
	/// <summary>
	/// Order used while the bar is shown; the default 99 puts it above canvases with lower orders.
	/// </summary>
	[SerializeField] private int _topSortingOrder = 99;

	private int _defaultSortingOrder;

	//  Unity Callbacks

	void OnEnable() {
		SubscribeToDDSportsEvents(true);
	}

	void OnDisable() {
		SubscribeToDDSportsEvents(false);
	}

	void Start() {
		_defaultSortingOrder = GetComponent<Canvas>().sortingOrder;
	}

	//  Subscription Handlers
	
	void SubscribeToDDSportsEvents(bool subscribe) {
		if (subscribe) {
			DDEventManager<DDSportsEventManager>.AddObserver(this, "HideTopBar");
			DDEventManager<DDSportsEventManager>.AddObserver(this, "ShowTopBar");
		} else {
			DDEventManager<DDSportsEventManager>.RemoveObserver(this, "HideTopBar");
			DDEventManager<DDSportsEventManager>.RemoveObserver(this, "ShowTopBar");
		}
	}
	
	//  Actions

	void ShowTopBarOnTop() {
		GetComponent<Canvas>().sortingOrder = _topSortingOrder;
	}

	void HideTopBarOnDefaultOrder() {
		GetComponent<Canvas>().sortingOrder = _defaultSortingOrder;
	}
	
	//  Observer Implementation
	
	public void EventHappened(DDEvent se){
		
		// Names are matched exactly; any other event name changes nothing.
		if (se.EventName.Equals("ShowTopBar")) {
			ShowTopBarOnTop();
		}
		
		if (se.EventName.Equals("HideTopBar")) {
			HideTopBarOnDefaultOrder();
		}
		
	}

	
	public string ObserverId(){
		return "Top Bar";
	}

}
