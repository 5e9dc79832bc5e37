/*
 * Formats analytics events into a colon-joined category string and writes them to the log. It also
 * exposes an IapBought event for purchase listeners. Event is static and returns immediately in
 * debug builds. The float overload stores its number as a value parameter, which is kept out of
 * the category and only appears in the log line. A helper reads a receipt file and returns its
 * bytes as Base64.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnalyticsController : SingletonBase<AnalyticsController>
{
    /// <summary>
    /// Because the event is static, handlers stay attached across instances until they unsubscribe.
    /// OnIapBought raises it only when a handler exists, since an event with no handlers is null.
    /// </summary>
    public static event IapBoughtEventHandler IapBought;
    public delegate void IapBoughtEventHandler(string name, int coinAmount);

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void IapItemBought(string sku, string itemType, int coinAmount, string purchaseReceipt, string purchaseSignature)
    {
    }

    void EveryplayVideoUploadComplete(int videoID)
    {
        List<string> hierarchy = new List<string>();
        hierarchy.Add("Everyplay");

        Event("Video Upload Complete", hierarchy.ToArray(), null);
    }

    public static void Event(string eventName, float value, string[] hierarchy = null)
    {
        // value.ToString() uses the current culture, so 1.5 may be written as 1,5 on some devices.
        Event(eventName, hierarchy, new Dictionary<string, string>()
        {{ "value", value.ToString() }});
    }

    public static void Event(string eventName, string[] hierarchy = null, Dictionary<string, string> parameters = null)
    {
        if (Debug.isDebugBuild)
            return;

        // Null or empty names are dropped before any other work.
        if (eventName == null || eventName.Length == 0) return;

        string category;

        List<string> parameterList = new List<string>();

        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> kvp in parameters)
            {
                if (kvp.Key.Equals("value"))
                    continue;

                parameterList.Add(kvp.Key + " - " + kvp.Value);
            }

            // Sorting keeps the category independent of dictionary order, so the same parameters
            // always produce the same string.
            parameterList.Sort();
        }

		// Example: hierarchy Shop and Coins, name Buy, and parameters b=2, a=1 give
		// Shop:Coins:Buy:a - 1:b - 2. Without a hierarchy, the parameters are left out and the
		// category is just the event name.
		if (hierarchy != null && hierarchy.Length > 0)
		{
			category = hierarchy[0];
			for (int i = 1; i < hierarchy.Length; i++)
			{
				category += ":" + hierarchy[i];
			}

			category += ":" + eventName;

			foreach (string param in parameterList)
			{
				category += ":" + param;
			}
		} else
		{
			category = eventName;
		}

        if (parameters != null && parameters.ContainsKey("value"))
            Debug.Log("Send GA (DISABLE) event: " + category + ", value: " + parameters["value"]);
        else
			Debug.Log("Send GA event: " + category);
    }

    private string readIOSReceipt(string originalReceiptUrl)
    {
        string path = string.Empty;

        if (originalReceiptUrl.StartsWith("file://"))
        {
            path = originalReceiptUrl.Substring(7);
        }
        else
        {
            path = originalReceiptUrl;
        }

        return Convert.ToBase64String(File.ReadAllBytes(path));
    }

    void OnIapBought(string name, int coinAmount)
    {
        if (IapBought != null) IapBought(name, coinAmount);
    }
}
