// Stand-in for UnityEngine.Networking.NetworkManager (UNET, Unity engine), not the real thing: starts and stops a
// host (the server of this process plus its own client) or a client that joins the host running in this same
// process (no sockets), and raises the server and client callbacks in the order a match goes through them:
// server start, host start, client start, server connect, client connect, add player; on a scene change the
// client's scene-changed then the server's ready; on stopping, host stop, server shutdown (clients dropped), client
// stop. A client started with no host in this process fails to connect and gets the client-disconnect callback.
using System.Collections;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		/// <summary>The scene the server last switched to; empty until it switches.</summary>
		public static string networkSceneName = "";

		internal NetworkClient client;

		private void Awake()
		{
			if (singleton == null) singleton = this;
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>The manager going away takes its server and client with it, without callbacks.</summary>
		private void OnDestroy()
		{
			if (NetworkServer.owner == this)
			{
				NetworkServer.Forget();
				networkSceneName = "";
			}
			if (client != null)
			{
				client.Stop();
				if (client.connection != null) client.connection.connected = false;
				client = null;
			}
			if (singleton == this) singleton = null;
		}

		public NetworkClient StartHost()
		{
			if (NetworkServer.active || client != null)
			{
				Debug.LogError("StartHost: a server or this manager's client is already running");
				return null;
			}
			NetworkServer.Start(this);
			networkSceneName = "";
			OnStartServer();
			OnStartHost();
			return StartOwnClient(true);
		}

		public NetworkClient StartClient()
		{
			if (client != null)
			{
				Debug.LogError("StartClient: this manager's client is already running");
				return null;
			}
			return StartOwnClient(false);
		}

		NetworkClient StartOwnClient(bool local)
		{
			NetworkClient started = NetworkClient.Start(this, local);
			client = started;
			OnStartClient(started);
			if (!NetworkServer.active)
			{
				Debug.LogWarning("StartClient: no host runs in this process to connect to");
				OnClientDisconnect(new NetworkConnection(0, "localhost"));
				return started;
			}
			NetworkConnection conn = NetworkServer.Accept(started);
			NetworkServer.owner.OnServerConnect(conn);
			if (conn.connected && started.isRunning) OnClientConnect(conn);
			return started;
		}

		public void StopHost()
		{
			OnStopHost();
			if (NetworkServer.owner == this)
			{
				NetworkServer.Shutdown(true);
				networkSceneName = "";
			}
			StopClient();
		}

		public void StopClient()
		{
			NetworkClient stopping = client;
			if (stopping == null) return;
			client = null;
			OnStopClient();
			stopping.Stop();
			if (stopping.connection != null) NetworkServer.Drop(stopping.connection, true, false);
		}

		/// <summary>Switches every side to the scene: the server loads it, then each client reports it loaded.</summary>
		internal void ServerChangeScene(string sceneName)
		{
			if (string.IsNullOrEmpty(sceneName))
			{
				Debug.LogError("ServerChangeScene: no scene name");
				return;
			}
			networkSceneName = sceneName;
			foreach (NetworkConnection conn in NetworkServer.connections) conn.isReady = false;
			StartCoroutine(LoadNetworkScene(sceneName));
		}

		IEnumerator LoadNetworkScene(string sceneName)
		{
			yield return SceneManager.LoadSceneAsync(sceneName);
			if (NetworkServer.owner != this || networkSceneName != sceneName) yield break;
			foreach (NetworkConnection conn in NetworkServer.connections.ToArray())
				if (conn.connected && conn.client.isRunning) conn.client.manager.OnClientSceneChanged(conn);
		}

		// The engine's callbacks. NetworkLobbyManager turns them into its OnLobby... callbacks.

		internal virtual void OnStartServer() { }

		internal virtual void OnStartHost() { }

		internal virtual void OnStartClient(NetworkClient startedClient) { }

		internal virtual void OnStopHost() { }

		internal virtual void OnStopClient() { }

		internal virtual void OnServerConnect(NetworkConnection conn) { }

		/// <summary>The client is connected: it reports ready and asks the server for its player.</summary>
		internal virtual void OnClientConnect(NetworkConnection conn)
		{
			if (!conn.connected || !NetworkServer.active) return;
			NetworkServer.owner.OnServerReady(conn);
			if (conn.connected && NetworkServer.active) NetworkServer.owner.OnServerAddPlayer(conn, 0);
		}

		internal virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }

		internal virtual void OnServerReady(NetworkConnection conn) { conn.isReady = true; }

		/// <summary>A client left: the objects spawned for it leave with it.</summary>
		internal virtual void OnServerDisconnect(NetworkConnection conn)
		{
			NetworkServer.DestroyPlayersForConnection(conn);
		}

		/// <summary>The link to the server is gone: the client stops.</summary>
		internal virtual void OnClientDisconnect(NetworkConnection conn)
		{
			StopClient();
		}

		/// <summary>The client has the server's scene loaded: it reports ready.</summary>
		internal virtual void OnClientSceneChanged(NetworkConnection conn)
		{
			if (conn.connected && NetworkServer.active) NetworkServer.owner.OnServerReady(conn);
		}
	}
}
