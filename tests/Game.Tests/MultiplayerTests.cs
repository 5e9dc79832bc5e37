/*
 * Runs the networked two-player flow in one process, with a host manager and a second manager
 * started as a client standing for the two devices. Frames and StandInHost.StepUntil advance the
 * game between steps. The first test follows the lobby ready handshake into the match scene, then
 * the players' initialization wait and the host's steering input. The second has the client leave
 * the lobby and checks how the host shuts down and which menus the player returns to.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace Game.Tests
{
	public class MultiplayerTests : OfflineGameTest
	{
		[Fact]
		public void TwoLobbyPlayersReachTheMatchAndTheHostsSteeringIsSynced()
		{
			Boot();
			GameManager game = GameManager.Instance;
			var host = (MyNetworkManager)NetworkManager.singleton;
			host.StartHost();
			// The other phone joins; in this process its manager stands for that device's.
			MyNetworkManager other = new GameObject("OtherDevice").AddComponent<MyNetworkManager>();
			// The freshly added component has none of the host's prefab references, so they are
			// copied before it connects.
			other.lobbyPlayerPrefab = host.lobbyPlayerPrefab;
			other.gamePlayerPrefab = host.gamePlayerPrefab;
			other.StartClient();
			Frames(2);

			// The host's lobby player sent its ready message as it started; the match waits for the other one.
			LobbyPlayer[] lobbyPlayers = Object.FindObjectsOfType<LobbyPlayer>();
			Assert.Equal(2, lobbyPlayers.Length);
			Assert.NotEqual("Game", SceneManager.GetActiveScene().name);
			// The host's lobby player is the local one, so the single non-local lobby player is
			// the other device's.
			lobbyPlayers.Single(p => !p.isLocalPlayer).SendReadyToBeginMessage();
			StandInHost.StepUntil(() => MyNetworkManager.Players.Count == 2, 60);

			Assert.Equal("Game", SceneManager.GetActiveScene().name);
			Assert.Equal(Utils.GameMode.Multiplayer, game.matchSettings.gameMode);
			Assert.Equal(Utils.Scenes.Main, game.activeScene);
			// Exactly one client player is expected: the other device's, next to the host's own.
			Multiplayer remote = Assert.Single(MyNetworkManager.ClientPlayers);
			Frames(1);
			Multiplayer own = MyNetworkManager.HostPlayer;
			Assert.True(own.isLocalPlayer && own.isInitialized);
			Assert.False(MyNetworkManager.AllPlayersLoaded());
			remote.isInitialized = true; // the other device's player reports itself
			// Once every player is initialized, the coroutine finishes without yielding, so its
			// first MoveNext returns false.
			System.Collections.IEnumerator waiting = MyNetworkManager.WaitForPlayersToInitialize();
			Assert.False(waiting.MoveNext());

			// The host's steering goes to the server once, and its car's controller reads it.
			GameUI.P1HorizontalVirtualAxisName = "HorizontalP1";
			var axis = new CrossPlatformInputManager.VirtualAxis(GameUI.P1HorizontalVirtualAxisName);
			CrossPlatformInputManager.RegisterVirtualAxis(axis);
			axis.Update(0.75f);
			Frames(1);
			// Clearing the name and removing the axis leaves no steering input behind for later
			// tests.
			GameUI.P1HorizontalVirtualAxisName = null;
			axis.Remove();
			Assert.Equal(0.75f, own.input);
			// The controller negates the synced value, so an axis of 0.75 reads as -0.75.
			Assert.Equal(-0.75f, new MultiplayerController(own).GetControl());
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void TheOpponentLeavingTheLobbyStopsTheHostAndSendsThePlayerBackToTheTwoPlayerModes()
		{
			Boot();
			var host = (MyNetworkManager)NetworkManager.singleton;
			host.StartHost();
			MyNetworkManager other = new GameObject("OtherDevice").AddComponent<MyNetworkManager>();
			other.StartClient();
			Frames(2);

			other.StopClient();
			Assert.False(NetworkServer.active);
			Assert.False(NetworkClient.active);
			// The host was the one left behind, and the loss of the opponent is recorded as a
			// network problem.
			Assert.True(MyNetworkManager.disconnectionInfo.wasHost);
			Assert.Equal(MultiplayerErrors.NetworkProblem, MyNetworkManager.disconnectionInfo.error);
			Assert.Equal(new[] { Utils.Menus.Main, Utils.Menus.ModeSelection2P }, GameManager.Instance.initialMenuOrder);
		}
	}
}
