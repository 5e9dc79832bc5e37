// Stand-in for UnityEngine.Networking.NetworkServer (UNET, Unity engine), not the real thing: the one server of
// this process, run by the NetworkManager that started a host. It keeps its connections and the objects it spawned
// for them; `active` is true while it runs. No sockets: clients join it in the same process.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
	public static class NetworkServer
	{
		/// <summary>The manager whose server callbacks this server raises.</summary>
		internal static NetworkManager owner;
		internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
		internal static readonly List<NetworkIdentity> spawned = new List<NetworkIdentity>();
		static int nextConnectionId = 1;

		public static bool active { get; private set; }

		/// <summary>
		/// Takes the object off the network: clients no longer see it, the server keeps the object itself
		/// (isServer and isClient turn false on it).
		/// </summary>
		public static void UnSpawn(GameObject obj)
		{
			if (!active || obj == null) return;
			NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
			if (identity == null)
			{
				Debug.LogError("UnSpawn: " + obj.name + " has no NetworkIdentity");
				return;
			}
			identity.unspawned = true;
			spawned.Remove(identity);
		}

		internal static void Start(NetworkManager manager)
		{
			owner = manager;
			active = true;
			connections.Clear();
			spawned.Clear();
			nextConnectionId = 1;
		}

		/// <summary>Ends the server: every connection drops and the objects it spawned are destroyed.</summary>
		internal static void Shutdown(bool tellClients)
		{
			active = false;
			owner = null;
			foreach (NetworkConnection conn in connections.ToArray())
				Drop(conn, false, tellClients && !conn.client.isLocalClient);
			foreach (NetworkIdentity identity in spawned.ToArray())
				if (identity != null) Object.Destroy(identity.gameObject);
			spawned.Clear();
		}

		/// <summary>Opens a link for a client; the host's own client gets id 0, any other the next id.</summary>
		internal static NetworkConnection Accept(NetworkClient client)
		{
			NetworkConnection conn = client.isLocalClient
				? new NetworkConnection(0, "localClient")
				: new NetworkConnection(nextConnectionId++, "127.0.0.1");
			conn.client = client;
			conn.connected = true;
			client.connection = conn;
			connections.Add(conn);
			return conn;
		}

		/// <summary>Closes a link and tells the server's and the client's managers as asked.</summary>
		internal static void Drop(NetworkConnection conn, bool tellServer, bool tellClient)
		{
			if (!conn.connected) return;
			conn.connected = false;
			conn.isReady = false;
			connections.Remove(conn);
			if (tellServer && active && owner != null) owner.OnServerDisconnect(conn);
			if (tellClient && conn.client.isRunning) conn.client.manager.OnClientDisconnect(conn);
		}

		/// <summary>Makes the object the connection's player for that controller id.</summary>
		internal static void AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity identity = player.GetComponent<NetworkIdentity>() ?? player.AddComponent<NetworkIdentity>();
			identity.connectionToClient = conn;
			identity.playerControllerId = playerControllerId;
			identity.unspawned = false;
			conn.players[playerControllerId] = identity;
			if (!spawned.Contains(identity)) spawned.Add(identity);
		}

		/// <summary>
		/// The new object takes the old one's place as the connection's player; the old object stays,
		/// no longer the player.
		/// </summary>
		internal static void ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			AddPlayerForConnection(conn, player, playerControllerId);
		}

		/// <summary>Destroys every object the server spawned for this connection.</summary>
		internal static void DestroyPlayersForConnection(NetworkConnection conn)
		{
			foreach (NetworkIdentity identity in spawned.Where(i => i != null && i.connectionToClient == conn).ToArray())
			{
				spawned.Remove(identity);
				Object.Destroy(identity.gameObject);
			}
			conn.players.Clear();
		}

		/// <summary>Forgets the server without raising any callback (its manager is being destroyed).</summary>
		internal static void Forget()
		{
			active = false;
			owner = null;
			foreach (NetworkConnection conn in connections) conn.connected = false;
			connections.Clear();
			spawned.Clear();
		}
	}
}
