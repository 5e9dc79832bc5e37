// Stand-in for UnityEngine.Networking.NetworkManager (UNET, Unity engine), not the real thing: stops a host (the
// server of this process plus its own client) or a client in this same process (no sockets), and raises the server
// and client callbacks in the order a match goes through them: on a scene change the client's scene-changed then
// the server's ready; on stopping, host stop, server shutdown (clients dropped), client stop. Nothing here starts
// a host or a client (the game never does), so no server or client runs.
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

		internal virtual void OnStopHost() { }

		internal virtual void OnStopClient() { }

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
