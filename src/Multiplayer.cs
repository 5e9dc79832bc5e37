/*
 * The networked game player of a multiplayer match (MyNetworkManager creates one per connection).
 * The owning client reads its steering every frame and sends it to the server when it changes;
 * the server keeps it in input, which UNet syncs to every client, where the cars read it.
 * Once the player's object has started on its owner, the owner reports it to the server as
 * initialized, and MyNetworkManager waits until every player is. Each side also records the
 * host's player as MyNetworkManager.HostPlayer: on the host that is its own player, on a client
 * the player it does not own.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;

public class Multiplayer : NetworkBehaviour
{
	[SyncVar]
	public float input;

	[SyncVar]
	public bool isInitialized;

	/// <summary>
	/// The last steering value sent to the server, so unchanged input is not sent again.
	/// </summary>
	private float _sentInput;

	private void Start()
	{
		if (isServer == isLocalPlayer)
		{
			MyNetworkManager.HostPlayer = this;
		}

		if (isLocalPlayer)
		{
			CmdSetInitialized();
		}
	}

	private void Update()
	{
		if (!isLocalPlayer)
		{
			return;
		}

		string axisName = GameUI.P1HorizontalVirtualAxisName;
		float localInput = string.IsNullOrEmpty(axisName) ? 0f : CrossPlatformInputManager.GetAxis(axisName);
		if (localInput != _sentInput)
		{
			_sentInput = localInput;
			CmdSetInput(localInput);
		}
	}

	[Command]
	private void CmdSetInput(float value)
	{
		input = value;
	}

	[Command]
	private void CmdSetInitialized()
	{
		isInitialized = true;
	}
}
