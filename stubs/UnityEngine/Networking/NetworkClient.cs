// Stand-in for UnityEngine.Networking.NetworkClient (UNET, Unity engine), not the real thing: a client of the
// server that runs in this same process (a host's own client, or a second client that joins it). `active` is true
// while any client runs in this process.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkClient
	{
		static readonly List<NetworkClient> running = new List<NetworkClient>();

		/// <summary>The manager whose client callbacks this client raises.</summary>
		internal readonly NetworkManager manager;
		/// <summary>True for a host's own client.</summary>
		internal readonly bool isLocalClient;
		internal NetworkConnection connection;

		NetworkClient(NetworkManager manager, bool isLocalClient)
		{
			this.manager = manager;
			this.isLocalClient = isLocalClient;
		}

		/// <summary>True while at least one client runs in this process.</summary>
		public static bool active { get { return running.Count > 0; } }

		internal bool isRunning { get { return running.Contains(this); } }

		internal static NetworkClient Start(NetworkManager manager, bool isLocalClient)
		{
			var client = new NetworkClient(manager, isLocalClient);
			running.Add(client);
			return client;
		}

		internal void Stop() { running.Remove(this); }
	}
}
