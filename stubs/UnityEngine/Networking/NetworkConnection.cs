// Stand-in for UnityEngine.Networking.NetworkConnection (UNET, Unity engine), not the real thing: the link between
// the in-process server and one client. Id 0 with address "localClient" is the host's own client; a client that
// joins the host in this same process gets the next id (1, 2, ...) and the loopback address. No sockets.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkConnection
	{
		/// <summary>The client at the other end of this link.</summary>
		internal NetworkClient client;
		internal bool connected;
		/// <summary>Set when the client has loaded the server's scene and asked for its player.</summary>
		internal bool isReady;
		/// <summary>The player object for each player controller id of this client.</summary>
		internal readonly Dictionary<short, NetworkIdentity> players = new Dictionary<short, NetworkIdentity>();

		internal NetworkConnection(int connectionId, string address)
		{
			this.connectionId = connectionId;
			this.address = address;
		}

		public int connectionId { get; }

		public string address { get; }

		internal NetworkIdentity PlayerFor(short playerControllerId)
		{
			players.TryGetValue(playerControllerId, out NetworkIdentity identity);
			return identity;
		}

		public override string ToString()
		{
			return "connectionId: " + connectionId + " address: " + address;
		}
	}
}
