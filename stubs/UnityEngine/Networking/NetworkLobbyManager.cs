// Stand-in for UnityEngine.Networking.NetworkLobbyManager (UNET, Unity engine), not the real thing: a
// NetworkManager with a lobby. Each client that connects while the lobby is open gets a lobby player (from
// OnLobbyServerCreateLobbyPlayer, else a copy of lobbyPlayerPrefab) in a free slot; when at least minPlayers lobby
// players exist and all have sent their ready message, the server switches every side to playScene, and as each
// client reports the scene loaded its lobby players are replaced by game players (from
// OnLobbyServerCreateGamePlayer, else a copy of gamePlayerPrefab). A client that connects once the match runs, or
// past maxPlayers, is refused. The lobby's own callbacks are raised from the engine's.
namespace UnityEngine.Networking
{
	public class NetworkLobbyManager : NetworkManager
	{
		/// <summary>Whether the lobby draws its own debug GUI (no GUI is drawn here).</summary>
		public bool showLobbyGUI = true;
		/// <summary>How many clients the lobby takes (Unity's default; the game keeps it).</summary>
		internal int maxPlayers = 4;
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

		// The engine's callbacks, as the lobby handles them.

		internal override void OnStartServer()
		{
			lobbySlots = new NetworkLobbyPlayer[maxPlayers];
		}

		internal override void OnStartHost() { OnLobbyStartHost(); }

		internal override void OnStopHost() { OnLobbyStopHost(); }

		internal override void OnStartClient(NetworkClient startedClient) { OnLobbyStartClient(startedClient); }

		internal override void OnStopClient() { OnLobbyStopClient(); }

		internal override void OnServerConnect(NetworkConnection conn)
		{
			if (NetworkServer.connections.Count > maxPlayers)
			{
				Debug.LogWarning("Lobby: refused " + conn + ", the lobby is full");
				NetworkServer.Drop(conn, false, true);
			}
			else if (!InLobby)
			{
				Debug.LogWarning("Lobby: refused " + conn + ", the match has started");
				NetworkServer.Drop(conn, false, true);
			}
		}

		internal override void OnClientConnect(NetworkConnection conn)
		{
			OnLobbyClientConnect(conn);
			base.OnClientConnect(conn);
		}

		internal override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (!InLobby) return;
			int slot = System.Array.FindIndex(lobbySlots, p => p == null);
			if (slot < 0)
			{
				Debug.LogWarning("Lobby: no free slot for " + conn);
				return;
			}
			GameObject obj = OnLobbyServerCreateLobbyPlayer(conn, playerControllerId);
			if (obj == null)
			{
				if (lobbyPlayerPrefab == null)
				{
					Debug.LogError("Lobby: no lobbyPlayerPrefab set");
					return;
				}
				obj = Instantiate(lobbyPlayerPrefab.gameObject);
			}
			NetworkLobbyPlayer lobbyPlayer = obj.GetComponent<NetworkLobbyPlayer>();
			if (lobbyPlayer == null)
			{
				Debug.LogError("Lobby: the lobby player object " + obj.name + " has no NetworkLobbyPlayer");
				return;
			}
			lobbyPlayer.slot = (byte)slot;
			lobbyPlayer.readyToBegin = false;
			lobbySlots[slot] = lobbyPlayer;
			NetworkServer.AddPlayerForConnection(conn, obj, playerControllerId);
		}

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
