/*
 * Signs the device in to PlayFab, then loads remote configuration through cloud script calls.
 * Initialize sets the title id and logs in with the device identifier as a custom ID, creating an
 * account on first use. On success the login callback stores the PlayFab id, marks the manager
 * initialized, raises PlayfabInitialized, fires the campaign, video and cross-promotion queries,
 * and applies the default first-time-flow card order. Each reply is handled by its own callback
 * whenever it arrives, in no fixed order, and is written to GameManager's singleton or to this
 * object's video dictionaries.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Utils;
using PlayFab.Json;
using Random = System.Random;

public class PlayfabManager {
    /// <summary>
    /// NA is the first member, so it is loginResult's value until a login reply arrives.
    /// </summary>
    public enum LoginResult {
        NA,
        NewAccount,
        OldAccount,
        Error
    }

    public delegate void InitializedEvent();

    /// <summary>
    /// Raised only from the login success callback, with no arguments; a handler registered after a
    /// login has succeeded doesn't see that login.
    /// </summary>
    public static event InitializedEvent PlayfabInitialized;

    /// <summary>
    /// Stays false when login is skipped in debug builds or fails, so callers can test it before
    /// relying on playfabId.
    /// </summary>
    public bool Initialized { get; private set; }

    public readonly string titleId = "PLAYFAB_TITLE_ID";
    public readonly string keychainDeviceIDKey = "device_id";
    public readonly string keychainService = "driveaheadsports";
    public LoginResult loginResult;
    public string playfabId;

    /// <summary>
    /// Both maps go from video id to author name; each stays null until a reply carrying its key
    /// arrives, and each reply replaces the whole map.
    /// </summary>
    public Dictionary<string, string> youtubeContent;
    public Dictionary<string, string> everyplayContent;


    public void Initialize() {
        if (Debug.isDebugBuild) {
            // In debug builds this GameManager flag skips PlayFab entirely: no login, no event,
            // Initialized stays false and none of the queries run.
            if (SingletonBase<GameManager>.Instance.playfabDisabledInDebug) {
                return;
            }
        }

        // The title id has to be in PlayFabSettings before any client API call.
        PlayFabSettings.TitleId = titleId;

        Login(titleId);
    }

    private void Login(string titleId) {
        // The device's unique identifier acts as the account key, so repeat logins from one device
        // reuse its account, while CreateAccount makes one the first time.
        string customID = SystemInfo.deviceUniqueIdentifier;

        var request = new LoginWithCustomIDRequest {
            TitleId = titleId,
            CreateAccount = true,
            CustomId = customID
        };

        PlayFabClientAPI.LoginWithCustomID(request,
            result => {
                playfabId = result.PlayFabId;
                SingletonBase<GameManager>.Instance.PlayerData.playfabID = result.PlayFabId;

                // Handlers of PlayfabInitialized run before loginResult is set below, so during
                // the event it still holds its earlier value.
                Initialized = true;
                if (PlayfabInitialized != null) {
                    PlayfabInitialized.Invoke();
                }

                // These requests run concurrently; their callbacks can fire in any order, and a
                // failed request goes to ErrorCallback instead.
                StartDataQuery();
                StartYouTubeQuery();
                StartEveryplayQuery();
                StartCrossPromoQuery();
                StartCrossPromoARQuery();
                StartCrossPromoARLinkQuery();
                // The default card order is applied on every successful login, independent of the
                // query results.
                SingletonBase<GameManager>.Instance.SetDefaultFTFCardOrder();

                if (result.NewlyCreated) {
                    loginResult = LoginResult.NewAccount;
                } else {
                    loginResult = LoginResult.OldAccount;
                }
            },
            error => {
                // A failed login leaves Initialized false and starts none of the queries.
                loginResult = LoginResult.Error;
                ErrorCallback(error);
            });
    }

    private void ErrorCallback(PlayFabError error) {
    }

    private void StartDataQuery() {
        var request = new ExecuteCloudScriptRequest {
            // Provide a Name for the CloudScript function in PlayFab that you wish to execute
            FunctionName = "activeCampaigns"
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnCampaigns, ErrorCallback);
    }

    /// <summary>
    /// Expects "campaigns" as comma-separated entries of campaign-country or
    /// campaign-country-platform. Example: "summer-US-Android, summer-DE, x-US-iOS" loses its
    /// spaces, adds US and DE to summer's country set, and skips x because only Android or ALL
    /// platforms are kept. Entries are merged into GameManager.activeCampaigns and never removed
    /// here.
    /// </summary>
    private void OnCampaigns(ExecuteCloudScriptResult result) {
        // JsonObject is defined in PlayFab.Json.dll
        var jsonResult = (JsonObject) result.FunctionResult;

        object ss;
        if (!jsonResult.TryGetValue("campaigns", out ss)) {
            return;
        }

        var campaigns = (string) ss;

        // Removes every space, including ones inside names, so "summer - US" parses like
        // "summer-US".
        campaigns = campaigns.Replace(" ", string.Empty);

        string[] campaignData = campaigns.Split(',');
        foreach (string data in campaignData) {
            string[] campaignCountryPlatform = data.Split('-');

            // An entry with no dash or with more than two dashes is ignored.
            if (campaignCountryPlatform.Length < 2 || campaignCountryPlatform.Length > 3) {
                continue;
            }

            string campaign = campaignCountryPlatform[0];
            string country = campaignCountryPlatform[1];
            string platform = campaignCountryPlatform.Length > 2 ? campaignCountryPlatform[2] : "ALL";

            // The comparison is case-sensitive, so "android" is rejected.
            if (!platform.Equals("Android") && !platform.Equals("ALL")) {
                Debug.Log("Did not add non-Android campaign " + campaign);

                continue;
            }

            Dictionary<string, HashSet<string>> activeCampaigns = SingletonBase<GameManager>.Instance.activeCampaigns;

            if (!activeCampaigns.ContainsKey(campaign)) {
                activeCampaigns.Add(campaign, new HashSet<string>());

                Debug.Log("Added campaign " + campaign);
            }

            // The HashSet drops a country already listed for the campaign.
            activeCampaigns[campaign].Add(country);

            Debug.Log("Added country " + country + " to campaign " + campaign);
        }
    }

    private void StartYouTubeQuery() {
        var request = new ExecuteCloudScriptRequest {
            // Provide a Name for the CloudScript function in PlayFab that you wish to execute
            FunctionName = "youtubeContent"
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnYoutubeContent, ErrorCallback);
    }

    /// <summary>
    /// Expects "youtubeVideos" as "id,author" pairs separated by semicolons;
    /// "v1,authorA;v2,authorB" gives two entries keyed v1 and v2.
    /// </summary>
    private void OnYoutubeContent(ExecuteCloudScriptResult result) {
        // JsonObject is defined in PlayFab.Json.dll
        var jsonResult = (JsonObject) result.FunctionResult;

        object ss;
        if (!jsonResult.TryGetValue("youtubeVideos", out ss)) {
            return;
        }

        // A fresh map for each reply, so content from an earlier reply isn't kept.
        youtubeContent = new Dictionary<string, string>();

        var contents = (string) ss;
        string[] contentData = contents.Split(';');

        for (int i = 0; i < contentData.Length; i++) {
            var content = contentData[i].Split(',');

            Debug.Log("video: https://www.youtube.com/watch?v=" + content[0] + " author: " + content[1]);
            // Dictionary.Add throws on an id repeated within one reply, ending the loop with the
            // earlier entries kept.
            youtubeContent.Add(content[0], content[1]);
        }
    }

    /// <summary>
    /// The current language goes as the function parameter, so the reply depends on the player's
    /// language at login time.
    /// </summary>
    private void StartCrossPromoQuery() {
        var request = new ExecuteCloudScriptRequest {
            FunctionName = "crosspromoContent",
            FunctionParameter = SingletonBase<LocalizationManager>.Instance.GetCurrentLanguage().ToString()
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnCrossPromo, ErrorCallback);
    }

    private void OnCrossPromo(ExecuteCloudScriptResult result) {
        // JsonObject is defined in PlayFab.Json.dll
        var jsonResult = (JsonObject) result.FunctionResult;

        object ss;
        if (!jsonResult.TryGetValue("crossPromoTitle", out ss)) {
            return;
        }

        // Overwrites the title on each reply; a reply without the key leaves the earlier title in
        // place.
        SingletonBase<GameManager>.Instance.CrosspromoTitle = (string) ss;
    }

    private void StartCrossPromoARQuery() {
        var request = new ExecuteCloudScriptRequest {
            FunctionName = "crosspromoARContent",
            FunctionParameter = SingletonBase<LocalizationManager>.Instance.GetCurrentLanguage().ToString()
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnCrossPromoAR, ErrorCallback);
    }

    /// <summary>
    /// Reads the same "crossPromoTitle" key as OnCrossPromo but stores it in CrosspromoARTitle.
    /// </summary>
    private void OnCrossPromoAR(ExecuteCloudScriptResult result) {
        // JsonObject is defined in PlayFab.Json.dll
        var jsonResult = (JsonObject) result.FunctionResult;

        object ss;
        if (!jsonResult.TryGetValue("crossPromoTitle", out ss)) {
            return;
        }

        SingletonBase<GameManager>.Instance.CrosspromoARTitle = (string) ss;
    }

    private void StartCrossPromoARLinkQuery() {
        var request = new ExecuteCloudScriptRequest {
            FunctionName = "crosspromoLink",
            FunctionParameter = "AR"
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnCrossPromoARLink, ErrorCallback);
    }

    private void OnCrossPromoARLink(ExecuteCloudScriptResult result) {
        // JsonObject is defined in PlayFab.Json.dll
        var jsonResult = (JsonObject) result.FunctionResult;

        object ss;
        if (!jsonResult.TryGetValue("crossPromoLink", out ss)) {
            return;
        }

        // The links map is created lazily, then the "AR" entry is inserted or overwritten.
        if (SingletonBase<GameManager>.Instance.CrossPromoLinks == null) {
            SingletonBase<GameManager>.Instance.CrossPromoLinks = new Dictionary<string, string>();
        }

        if (SingletonBase<GameManager>.Instance.CrossPromoLinks.ContainsKey("AR")) {
            SingletonBase<GameManager>.Instance.CrossPromoLinks["AR"] = (string) ss;
        } else {
            SingletonBase<GameManager>.Instance.CrossPromoLinks.Add("AR", (string) ss);
        }
    }

    private void StartFirstTimeFlowQuery() {
        var request = new ExecuteCloudScriptRequest {
            FunctionName = "FirstTimeFlowTreeOrder"
        };

        PlayFabClientAPI.ExecuteCloudScript(request, OnFirstTimeFlow, ErrorCallback);
    }

    /// <summary>
    /// Expects "Trees" as comma-separated pairs of a number and a placement key;
    /// "10,shop,25,league" yields shop=10 and league=25. A reply without the key falls back to the
    /// default card order.
    /// </summary>
    private void OnFirstTimeFlow(ExecuteCloudScriptResult result) {
        var jsonResult = (JsonObject) result.FunctionResult;

        object ss;
        if (!jsonResult.TryGetValue("Trees", out ss)) {
            Debug.Log("FTF result failed, setting up default");
            SingletonBase<GameManager>.Instance.SetDefaultFTFCardOrder();
            return;
        }

        if (SingletonBase<GameManager>.Instance.FirstTimeFlowTimesFromPlayfab == null) {
            SingletonBase<GameManager>.Instance.FirstTimeFlowTimesFromPlayfab = new SerializableDictionary<string, int>();
        }

        var ftfTimes = (string) ss;
        string[] ftfTimesData = ftfTimes.Split(',');
        Debug.Log("FTF: " + (string) ss);
        // A time of -1 means the next token must be a number; it goes back to -1 after each key is
        // stored, and a trailing number with no key after it is dropped.
        int time = -1;
        string placementKey = string.Empty;
        bool defaultFTF = false;

        for (int i = 0; i < ftfTimesData.Length; i++) {
            if (time < 0) {
                // A non-number where a number is expected stops parsing; pairs already added stay
                // and the default card order is applied as well. A negative number leaves time
                // below zero, so the following key is parsed as a number and ends up here.
                if (!int.TryParse(ftfTimesData[i], out time)) {
                    Debug.Log("FTF Ordering is wrong, setting up default");
                    defaultFTF = true;
                    break;
                }
            } else {
                placementKey = ftfTimesData[i];
                // Add throws if a placement key repeats in the reply or is already in the map from
                // an earlier reply.
                SingletonBase<GameManager>.Instance.FirstTimeFlowTimesFromPlayfab.Add(placementKey, time);
                placementKey = string.Empty;
                time = -1;
            }
        }

        if (defaultFTF) {
            SingletonBase<GameManager>.Instance.SetDefaultFTFCardOrder();
        }

        // Saved player times take precedence; the fetched times are adopted only when the player
        // has none.
        if (SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowTimes == null) {
            SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowTimes = SingletonBase<GameManager>.Instance.FirstTimeFlowTimesFromPlayfab;
        }
    }

    private void StartEveryplayQuery() {
        var request = new ExecuteCloudScriptRequest {
            // Provide a Name for the CloudScript function in PlayFab that you wish to execute
            FunctionName = "everyplayContent"
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnEveryplayContent, ErrorCallback);
    }

    /// <summary>
    /// Parses "everyplayVideos" in the same "id,author;id,author" form as the YouTube list,
    /// replacing the whole map on each reply.
    /// </summary>
    private void OnEveryplayContent(ExecuteCloudScriptResult result) {
        // JsonObject is defined in PlayFab.Json.dll
        var jsonResult = (JsonObject) result.FunctionResult;

        object ss;
        if (!jsonResult.TryGetValue("everyplayVideos", out ss)) {
            return;
        }

        everyplayContent = new Dictionary<string, string>();

        var contents = (string) ss;
        string[] contentData = contents.Split(';');

        for (int i = 0; i < contentData.Length; i++) {
            var content = contentData[i].Split(',');

            Debug.Log("video: https://api.everyplay.com/videos/" + content[0] + " author: " + content[1]);
            everyplayContent.Add(content[0], content[1]);
        }
    }
}
