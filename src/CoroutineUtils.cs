/*
 * Coroutine helpers. WaitForUnscaledSeconds waits in real time, so it runs its full length while
 * Time.timeScale slows or pauses the game (slow motion after a goal, a paused match).
 */
using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
	public static IEnumerator WaitForUnscaledSeconds(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}
}
