/*
 * Extends UNet's NetworkLobbyManager to track spawned game players in static lists and to let
 * callers wait until at least two of them are initialized. Any lobby disconnect is turned into a
 * DisconnectionInfo record before the client or host is stopped. The lists are replaced with empty
 * ones whenever the host or client stops, so they describe only the current session. A
 * NetworkProblemsDetected flag stays raised until networkProblemFlagDisplayTime seconds have
 * passed since the last report.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// DisconnectionHappened reads disconnectedMyself and error, may overwrite error, and always sets
/// wasHost.
/// </summary>
public class DisconnectionInfo
{
    public bool disconnectedMyself;
    public bool wasHost;
    public MultiplayerErrors error;
}

public class MyNetworkManager : NetworkLobbyManager
{

    #region Variables
    /// <summary>
    /// Static, so the record is shared through the class rather than an instance. Each lobby
    /// session starts with a new one, so every disconnect callback finds it.
    /// </summary>
    public static DisconnectionInfo disconnectionInfo;
    /// <summary>
    /// Server-side list of every game player created this session, host included.
    /// </summary>
    static List<Multiplayer> players = new List<Multiplayer>();
    /// <summary>
    /// Holds only players whose connection id is above 0, which excludes the host's local
    /// connection.
    /// </summary>
    static List<Multiplayer> clientPlayers = new List<Multiplayer>();
    private static Multiplayer hostPlayer;

	private bool networkProblemsDetected;
	private float networkProblemTimer;
    #endregion

    #region Properties

    [SerializeField]
    private float networkProblemFlagDisplayTime = 3f;

    public static List<Multiplayer> Players
    {
        get { return players; }
    }

    public static List<Multiplayer> ClientPlayers
    {
        get { return clientPlayers; }
    }

    public static Multiplayer HostPlayer
    {
        get { return hostPlayer; }
        set { hostPlayer = value; }
    }
    #endregion


    #region LobbyManager calls    

    public override void OnLobbyStartHost()
    {
        base.OnLobbyStartHost();
    }

    public override void OnLobbyStartClient(NetworkClient client)
    {
        base.OnLobbyStartClient(client);
        // A host starts its own lobby client too, so every side of a session gets a new record.
        disconnectionInfo = new DisconnectionInfo();
        // Sets the game mode to Multiplayer as soon as this side starts as a lobby client.
        GameManager.Instance.matchSettings.gameMode = Utils.GameMode.Multiplayer;
    }

    public override void OnLobbyClientSceneChanged(NetworkConnection conn)
    {
        base.OnLobbyClientSceneChanged(conn);

        // networkSceneName is the scene the server switched to; only the match scene "Game"
        // changes activeScene.
        if (NetworkManager.networkSceneName.Equals("Game"))
        {
            SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
        }
    }

    public static bool AllPlayersLoaded()
    {
		// Fewer than two players is never ready, so one player cannot start a match alone. With 2
		// players of which only one is initialized, 1 < 2 and the method returns false.
		if (players.Count < 2)
			return false;

		if (players.Where(x => x.isInitialized).Count() < players.Count)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks once per frame with no timeout; it ends only when AllPlayersLoaded returns true.
    /// </summary>
    public static IEnumerator WaitForPlayersToInitialize()
    {
        while(!AllPlayersLoaded())
        {
            yield return null;
        }
    }

    public override GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId)
    {
        GameObject prefab = GameObject.Instantiate(gamePlayerPrefab, Vector3.zero, Quaternion.identity);
        Multiplayer player = prefab.GetComponent<Multiplayer>();
        players.Add(player);
        // Connection id 0 is the host's local client, so only remote players are added to
        // clientPlayers.
        if (conn.connectionId > 0)
        {
            clientPlayers.Add(player);
        }
        return prefab;
    }
    
    public override GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId)
    {
        GameObject prefab = GameObject.Instantiate(lobbyPlayerPrefab.gameObject);
        return prefab;
    }
    public override void OnLobbyClientConnect(NetworkConnection conn)
    {
        base.OnLobbyClientConnect(conn);
    }
    #endregion
    #region NetworkManager calls

    void StopSearching()
    {
        SingletonBase<GameManager>.Instance.GetComponent<NetworkConnector>().StopMatchmaking(noError: true);
    }

    /// <summary>
    /// The reason is recorded before the client is stopped.
    /// </summary>
    public override void OnLobbyClientDisconnect(NetworkConnection conn)
    {
		DisconnectionHappened();
        NetworkManager.singleton.StopClient();
    }


    public override void OnLobbyServerDisconnect(NetworkConnection conn)
    {
		DisconnectionHappened();
        NetworkManager.singleton.StopHost();
    }

    public override void OnLobbyStopHost()
    {
        Init();
    }

    public override void OnLobbyStopClient()
    {
        Init();
    }

    /// <summary>
    /// Assigns new lists instead of clearing the old ones, so a list obtained earlier through
    /// Players keeps its old contents.
    /// </summary>
    void Init()
    {
        players = new List<Multiplayer>();
        clientPlayers = new List<Multiplayer>();
    }

	private void DisconnectionHappened()
	{
		// Only a disconnect the player did not cause resets the menu route, to Main followed by
		// ModeSelection2P.
		if (!disconnectionInfo.disconnectedMyself)
		{
			GameManager gm = SingletonBase<GameManager>.Instance;
			gm.initialMenuOrder.Clear();
			gm.initialMenuOrder.Add(Utils.Menus.Main);
			gm.initialMenuOrder.Add(Utils.Menus.ModeSelection2P);
		}
		StopSearching();

		// Any value other than the two opponent-left cases is reported as NetworkProblem.
		if (disconnectionInfo.error != MultiplayerErrors.OpponentLeft
			&& disconnectionInfo.error != MultiplayerErrors.OpponentLeftMidGame)
		{
			disconnectionInfo.error = MultiplayerErrors.NetworkProblem;
		}
		// Read before the host or client is stopped, because the callers stop it only after this
		// returns.
		disconnectionInfo.wasHost = NetworkServer.active;
	}

	/// <summary>
	/// Setting false does nothing, since the flag clears itself when its timer runs out. Setting
	/// true while it is already raised restarts the countdown instead of starting a second
	/// coroutine.
	/// </summary>
	public bool NetworkProblemsDetected
	{
		get
		{
			return networkProblemsDetected;
		}
		set
		{
			if (value)
			{
				if (networkProblemsDetected)
				{
					networkProblemTimer = networkProblemFlagDisplayTime;
				}
				else
				{
					StartCoroutine(RaiseNetworkProblemFlag());
				}
			}
		}
	}

	/// <summary>
	/// With the default 3 seconds, a second report 2 seconds in resets the timer to 3, so the flag
	/// stays up about 5 seconds in all.
	/// </summary>
	private IEnumerator RaiseNetworkProblemFlag()
	{
		networkProblemTimer = networkProblemFlagDisplayTime;
		networkProblemsDetected = true;
		while (networkProblemTimer > 0)
		{
			yield return null;
			networkProblemTimer -= Time.deltaTime;
		}
		networkProblemsDetected = false;
	}
	#endregion
}
