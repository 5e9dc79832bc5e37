/*
 * Something that acts when a moving Plane reaches one of its waypoints (BallLauncher fires a queued
 * ball then).
 */

public interface IWaypointTrigger
{
	void OnWaypointReached();
}
