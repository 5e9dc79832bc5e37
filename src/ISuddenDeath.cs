/*
 * One sudden-death hazard of an arena (rising water, asteroids, spikes, a volcano, cows). Arena
 * adds one component per configured type and drives them all through this: Invoke sets the hazard
 * off, Retract takes it back (at once when fastRetract), Stop freezes it where it is, Reset puts it
 * back as before the match, and GetFreeSpawnPositions drops the spawn points the hazard makes
 * unsafe from the list it is given.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ISuddenDeath
{
	Utils.SuddenDeathType GetSuddenDeathType();

	void Invoke();

	void Retract(bool fastRetract);

	void Stop();

	void Reset();

	List<Vector3> GetFreeSpawnPositions(List<Vector3> spawnPositions);
}
