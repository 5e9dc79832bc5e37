/*
 * On the server, broadcasts the observable object's z rotation to all clients at most once per
 * syncInterval of real time. Clients rebuild it as a rotation about z alone.
 */
using UnityEngine.Networking;
using UnityEngine;
[NetworkSettings(channel = 2)]
public class SyncConstant : NetworkBehaviour {

    public GameObject observable;
    private float syncInterval = 0.1f; //seconds

    private void Update() {
        if(NetworkServer.active) {
            TransmitData();
        }
    }

    [Server]
    void TransmitData() {
        float now = Time.realtimeSinceStartup;
        // nextTransmitTime starts at 0, so the first server frame sends at once. A send at 3.00
        // blocks further sends until after 3.10.
        if(now > nextTransmitTime) {
            nextTransmitTime = now + syncInterval;
            RpcTransmitData(observable.transform.eulerAngles.z);
            Debug.Log("Sending rotation:" + observable.transform.eulerAngles.z + " at:" + now);
        }
    }
    private float nextTransmitTime;

    [ClientRpc]
    void RpcTransmitData(float rotation) {
        // The host has the server active, so it skips applying the value it sent itself.
        if(!NetworkServer.active && observable != null) {
            observable.transform.rotation = Quaternion.Euler(0, 0, rotation);

            Debug.Log("receiving rotation:" + observable.transform.rotation.z + " at:" + Time.realtimeSinceStartup);
        }
    }

    private float networkRotation;
}
