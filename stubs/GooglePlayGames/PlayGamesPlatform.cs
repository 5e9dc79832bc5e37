// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin), not the real thing: no Play Games
// service here, so the player is never signed in and achievement calls answer false.
using System;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		PlayGamesPlatform() { }

		public static PlayGamesPlatform Instance { get { return instance; } }

		public static void Activate()
		{
			Debug.Log("Play Games stand-in: activated, not signed in");
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Debug.Log("Play Games stand-in: not signed in, " + steps + " steps of " + achievementID + " not reported");
			if (callback != null) callback(false);
		}

		public void SignOut()
		{
			Debug.Log("Play Games stand-in: sign out (was not signed in)");
		}
	}
}
