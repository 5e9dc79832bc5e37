/*
 * Fills a Text with identifiers: the device id, a local IP, the platform, the playfabID from
 * player data, the advertising id and the Firebase Analytics instance id. The advertising id comes
 * from a Unity callback, and the Firebase id from a task that is polled every frame. Each path
 * calls FillDeviceInfo, which writes the label only after both values have replaced their "empty"
 * sentinel. OnDataFill then fires and HasDeviceAllInfo becomes true, which is what
 * CopyToClipBoardButton waits for.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Collections.Generic;
using Firebase.Analytics;
using System.Collections;
using System.Threading.Tasks;
using System.Text;


public class DeviceInfoLabel : MonoBehaviour
{
    public delegate void DoOnDataFill();
    /// <summary>
    /// The empty delegate lets OnDataFill() be invoked with no subscribers and no null check.
    /// </summary>
    public event DoOnDataFill OnDataFill = delegate { };

    public bool HasDeviceAllInfo
    {
        get { return _hasDeviceInfo; }
        private set 
        {
            _hasDeviceInfo = value;
        }
    }

    private bool _hasDeviceInfo;

    /// <summary>
    /// "empty" means the value has not arrived yet; the two results may arrive in either order.
    /// </summary>
    private string adId = "empty";
    private string firebaseId = "empty";
    private Task<string> firebaseTask;

    private void Start()
    {
        Text label = GetComponent<Text>();
        if (label != null)
        {
            label.text = LocalizationManager.Instance.GetString("loading");
        }

        Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) => {
            adId = advertisingId;

            Debug.Log("advertisingId " + advertisingId + " " + trackingEnabled + " " + error);
            FillDeviceInfo();
        });

        firebaseTask = FirebaseAnalytics.GetAnalyticsInstanceIdAsync();

        StartCoroutine(checkFirebaseTask());
    }

    private IEnumerator checkFirebaseTask ()
    {
        // The task is polled instead of awaited, so Result is read and the label is written on
        // Unity's main thread. Result rethrows if the task faulted.
        while (!firebaseTask.IsCompleted)
        {
            yield return null;
        }

        firebaseId = firebaseTask.Result;
        FillDeviceInfo();
    }

    private void FillDeviceInfo()
    {
        if (adId == "empty" || firebaseId == "empty")
            return;

        Text label = GetComponent<Text>();
        if (label != null)
        {
            string ipAddress = GetIP();
            string device = SystemInfo.deviceUniqueIdentifier;
            string platform = Application.platform.ToString();
            string playfab = GameManager.Instance.PlayerData.playfabID;

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("device: ");
            stringBuilder.Append(device);
            stringBuilder.Append("\n");
            stringBuilder.Append("ip_address: ");
            stringBuilder.Append(ipAddress);
            stringBuilder.Append("\n");
            stringBuilder.Append("platform: ");
            stringBuilder.Append(platform);
            stringBuilder.Append("\n");
            stringBuilder.Append("playfab_id: ");
            stringBuilder.Append(playfab);
            stringBuilder.Append("\n");
            stringBuilder.Append("ad_id: ");
            stringBuilder.Append(adId);
            stringBuilder.Append("\n");
            stringBuilder.Append("firebase_id: ");
            stringBuilder.Append(firebaseId);

            label.text = stringBuilder.ToString();

            // OnDataFill runs before HasDeviceAllInfo is set, so subscribers still read false.
            OnDataFill();
            HasDeviceAllInfo = true;
        }
    }

    private string GetIP()
    {
        string hostName = Dns.GetHostName();
        IPHostEntry ipHostEntry = Dns.GetHostEntry(hostName);
        List<IPAddress> ipAddress = new List<IPAddress>(ipHostEntry.AddressList);

        // Returns the last address the host name resolves to, which may be IPv4 or IPv6.
        return ipAddress[ipAddress.Count - 1].ToString();
    }
}
