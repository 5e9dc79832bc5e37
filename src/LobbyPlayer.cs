/*
 * A UNet lobby player that is kept across scene loads and, on the local client only, sends the
 * lobby its ready message as soon as it starts; serialization defers to the base class.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LobbyPlayer : NetworkLobbyPlayer
{



    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    void Start()
    {
        if (isLocalPlayer)
        {
            SendReadyToBeginMessage();
        }
    }

    void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool dirty = new bool();
        dirty |= base.OnSerialize(writer, forceAll);

        return dirty;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }

}
