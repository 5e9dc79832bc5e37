// Stand-in for UnityEngine.Networking.NetworkIdentity (UNET, Unity engine), not the real thing: marks a networked
// object and knows which client owns it. This process is the host's device: any networked object is on the server
// while the host runs, and the local players are the players of the host's own client. A client that joins in the
// same process stands for the other device, whose own scripts do not run here: its players are not local players.
namespace UnityEngine.Networking
{
	public class NetworkIdentity : MonoBehaviour
	{
		internal short playerControllerId;
		/// <summary>Set by NetworkServer.UnSpawn: the object is off the network.</summary>
		internal bool unspawned;

		/// <summary>The server's link to the client that owns this object; null for objects no client owns.</summary>
		public NetworkConnection connectionToClient { get; internal set; }

		internal bool IsServer { get { return NetworkServer.active && !unspawned; } }

		internal bool IsLocalPlayer
		{
			get
			{
				NetworkConnection conn = connectionToClient;
				return conn != null && conn.connected && conn.client.isLocalClient && conn.client.isRunning
					&& conn.PlayerFor(playerControllerId) == this;
			}
		}
	}
}
