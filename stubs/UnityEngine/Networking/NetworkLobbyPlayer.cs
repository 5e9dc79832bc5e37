// Stand-in for UnityEngine.Networking.NetworkLobbyPlayer (UNET, Unity engine), not the real thing: a client's
// player while in the lobby. It holds its lobby slot and whether it is ready; SendReadyToBeginMessage marks it ready
// on the lobby that runs in this process, which starts the match when every lobby player is ready (the lobby
// player of a client that joined in this process stands for the other device: a caller sends its ready message
// for it, as that device's own copy of the lobby player would). OnSerialize
// writes the slot and the ready flag (then the [SyncVar] fields), OnDeserialize reads them back.
namespace UnityEngine.Networking
{
	public class NetworkLobbyPlayer : NetworkBehaviour
	{
		internal byte slot;
		internal bool readyToBegin;

		public void SendReadyToBeginMessage()
		{
			NetworkIdentity identity = GetComponent<NetworkIdentity>();
			NetworkConnection conn = identity != null ? identity.connectionToClient : null;
			if (conn == null || !conn.connected || !conn.client.isRunning)
			{
				Debug.LogWarning("SendReadyToBeginMessage: " + name + " is not a connected client's lobby player");
				return;
			}
			NetworkLobbyManager lobby = NetworkServer.owner as NetworkLobbyManager;
			if (lobby == null) return;
			readyToBegin = true;
			lobby.CheckReadyToBegin();
		}

		public override bool OnSerialize(NetworkWriter writer, bool initialState)
		{
			writer.Write(slot);
			writer.Write(readyToBegin);
			base.OnSerialize(writer, initialState);
			return true;
		}

		public override void OnDeserialize(NetworkReader reader, bool initialState)
		{
			slot = reader.ReadByte();
			readyToBegin = reader.ReadBoolean();
			base.OnDeserialize(reader, initialState);
		}
	}
}
