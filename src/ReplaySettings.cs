/*
 * Empty component: Unity calls Start and Update, but neither does any work.
 */
using UnityEngine;

public class ReplaySettings : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
