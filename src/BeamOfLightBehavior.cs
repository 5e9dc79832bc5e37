/*
 * Once at start, attaches this object to the body of the first car found with player number 1 and
 * moves it onto that body; if there is no such car, it stays where it is.
 */
using UnityEngine;

public class BeamOfLightBehavior : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		CarBehavior[] carBehaviors = FindObjectsOfType<CarBehavior>();
		
		foreach(CarBehavior cb in carBehaviors)
		{
			if(cb.GetComponent<CarBehavior>().GetPlayer() == 1)
			{
				transform.parent = cb.Body.transform;
				transform.position = cb.Body.transform.position;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update() {}
}
