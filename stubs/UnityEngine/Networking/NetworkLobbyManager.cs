// Stand-in for UnityEngine.Networking.NetworkLobbyManager (UNET, Unity engine), not the real thing: a
// NetworkManager with a lobby. When at least minPlayers lobby players sit in its slots and all have sent their
// ready message, the server switches every side to playScene, and as each client reports the scene loaded its
// lobby players are replaced by game players (from OnLobbyServerCreateGamePlayer, else a copy of
// gamePlayerPrefab). The lobby's own callbacks are raised from the engine's.
namespace UnityEngine.Networking
{
	public class NetworkLobbyManager : NetworkManager
	{
		/// <summary>Whether the lobby draws its own debug GUI (no GUI is drawn here).</summary>
		public bool showLobbyGUI = true;
		/// <summary>How many ready lobby players it takes to start the match.</summary>
		public int minPlayers = 1;
		public NetworkLobbyPlayer lobbyPlayerPrefab;
		public GameObject gamePlayerPrefab;
		/// <summary>The scene the match is played in.</summary>
		public string playScene = "";

		internal NetworkLobbyPlayer[] lobbySlots = new NetworkLobbyPlayer[0];

		bool InLobby { get { return networkSceneName != playScene || string.IsNullOrEmpty(playScene); } }

		// The lobby's callbacks.

		public virtual void OnLobbyStartHost() { }

		public virtual void OnLobbyStopHost() { }

		public virtual void OnLobbyStartClient(NetworkClient lobbyClient) { }

		public virtual void OnLobbyStopClient() { }

		public virtual void OnLobbyClientConnect(NetworkConnection conn) { }

		public virtual void OnLobbyClientDisconnect(NetworkConnection conn) { }

		public virtual void OnLobbyServerDisconnect(NetworkConnection conn) { }

		public virtual void OnLobbyClientSceneChanged(NetworkConnection conn) { }

		/// <summary>Returns the lobby player object for the connection, or null for a copy of lobbyPlayerPrefab.</summary>
		public virtual GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId) { return null; }

		/// <summary>Returns the game player object for the connection, or null for a copy of gamePlayerPrefab.</summary>
		public virtual GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId) { return null; }

		internal override void OnStopHost() { OnLobbyStopHost(); }

		internal override void OnStopClient() { OnLobbyStopClient(); }

		/// <summary>Starts the match once enough lobby players are there and every one is ready.</summary>
		internal void CheckReadyToBegin()
		{
			if (!InLobby || !NetworkServer.active || NetworkServer.owner != this) return;
			int count = 0;
			foreach (NetworkLobbyPlayer lobbyPlayer in lobbySlots)
			{
				if (lobbyPlayer == null) continue;
				if (!lobbyPlayer.readyToBegin) return;
				count++;
			}
			if (count < minPlayers) return;
			ServerChangeScene(playScene);
		}

		internal override void OnServerReady(NetworkConnection conn)
		{
			base.OnServerReady(conn);
			if (InLobby) return;
			// The connection's lobby players become game players.
			foreach (NetworkLobbyPlayer lobbyPlayer in lobbySlots)
			{
				if (lobbyPlayer == null) continue;
				NetworkIdentity identity = lobbyPlayer.GetComponent<NetworkIdentity>();
				if (identity == null || identity.connectionToClient != conn) continue;
				short controllerId = identity.playerControllerId;
				if (conn.PlayerFor(controllerId) != identity) continue;
				GameObject gamePlayer = OnLobbyServerCreateGamePlayer(conn, controllerId);
				if (gamePlayer == null)
				{
					if (gamePlayerPrefab == null)
					{
						Debug.LogError("Lobby: no gamePlayerPrefab set");
						continue;
					}
					gamePlayer = Instantiate(gamePlayerPrefab);
				}
				if (!conn.connected) return;
				NetworkServer.ReplacePlayerForConnection(conn, gamePlayer, controllerId);
			}
		}

		internal override void OnServerDisconnect(NetworkConnection conn)
		{
			for (int i = 0; i < lobbySlots.Length; i++)
			{
				NetworkLobbyPlayer lobbyPlayer = lobbySlots[i];
				if (lobbyPlayer == null) continue;
				NetworkIdentity identity = lobbyPlayer.GetComponent<NetworkIdentity>();
				if (identity != null && identity.connectionToClient == conn) lobbySlots[i] = null;
			}
			base.OnServerDisconnect(conn);
			OnLobbyServerDisconnect(conn);
		}

		internal override void OnClientDisconnect(NetworkConnection conn)
		{
			OnLobbyClientDisconnect(conn);
			base.OnClientDisconnect(conn);
		}

		internal override void OnClientSceneChanged(NetworkConnection conn)
		{
			OnLobbyClientSceneChanged(conn);
			base.OnClientSceneChanged(conn);
		}
	}
}
