/*
 * Flies its object along a loop of waypoints at a constant speed. Each time a waypoint is reached
 * every registered trigger is told (BallLauncher adds itself in Start and shoots a queued ball),
 * and the flight goes on to the next waypoint, wrapping to the first after the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class Plane : MonoBehaviour
{
	[SerializeField] private Transform[] _waypoints = new Transform[0];
	[SerializeField] private float _speed = 100f;

	/// <summary>
	/// Told, in the order added, whenever a waypoint is reached.
	/// </summary>
	public List<IWaypointTrigger> triggers = new List<IWaypointTrigger>();

	private int _nextWaypoint;

	private void Update()
	{
		if (_waypoints == null || _waypoints.Length == 0)
		{
			return;
		}

		Transform target = _waypoints[_nextWaypoint];
		if (target == null)
		{
			_nextWaypoint = (_nextWaypoint + 1) % _waypoints.Length;
			return;
		}

		transform.position = Vector3.MoveTowards(transform.position, target.position, _speed * Time.deltaTime);

		if (Vector3.SqrMagnitude(transform.position - target.position) < 0.0001f)
		{
			_nextWaypoint = (_nextWaypoint + 1) % _waypoints.Length;
			// A copy, so a trigger that registers or unregisters while being told does not break
			// the loop.
			foreach (IWaypointTrigger trigger in new List<IWaypointTrigger>(triggers))
			{
				if (trigger != null)
				{
					trigger.OnWaypointReached();
				}
			}
		}
	}
}
