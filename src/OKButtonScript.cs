/*
 * Calls Pulse on the PulseButton of the same GameObject once, when the object starts.
 */
using UnityEngine;

public class OKButtonScript : MonoBehaviour 
{
	void Start () 
	{
		GetComponent<PulseButton>().Pulse();
	}
}
