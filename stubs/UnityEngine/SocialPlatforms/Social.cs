// Stand-in for UnityEngine.Social (Unity Social API), not the real thing: no game service behind it, so the local
// user is never signed in, progress reports answer false and the achievements UI is not shown.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser user = new StandInLocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social stand-in: not signed in, no achievements UI");
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social stand-in: not signed in, progress " + progress + " of " + achievementID + " not reported");
			if (callback != null) callback(false);
		}
	}
}
