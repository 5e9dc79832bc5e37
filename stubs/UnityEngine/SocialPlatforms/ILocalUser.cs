// Stand-in for UnityEngine.SocialPlatforms.ILocalUser (Unity Social API), not the real thing: the local player,
// who is never signed in here.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>The local user of the stand-in: no game service to sign in to, so Authenticate answers false.</summary>
	internal sealed class StandInLocalUser : ILocalUser
	{
		public bool authenticated { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("Social stand-in: no game service, not signed in");
			if (callback != null) callback(false);
		}
	}
}
