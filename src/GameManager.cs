/*
 * Keeps the game's global state and the player's save data in one singleton component, with
 * helpers the rest of the game calls for unlocks, thumbnails, time, country checks and slow
 * motion. Init builds car and level lookups from static data, deserializes the save file or
 * creates default player data, and upgrades older saves through a chain of version checks. It then
 * fills missing settings in PlayerPrefs and starts the geolocation lookup, the store version check
 * and the periodic save loop. Saving is deferred: SaveGame only raises a flag, and
 * SaveGameCoroutine writes the file on its next half-second tick through SaveGameNow, which quit
 * handling also calls directly. Update does nothing until Init has finished.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using Utils;
using Serializer;
using GooglePlayGames;
using NewIAPSetup;

/// <summary>
/// Reached through SingletonBase&lt;GameManager&gt;.Instance, so every accessor below reads the
/// same PlayerData object; most of them assume Init has already run and PlayerData is not null.
/// </summary>
public class GameManager : SingletonBase<GameManager>
{
	[HideInInspector]
	public Utils.Scenes activeScene;

	/// <summary>
	/// Set in Init and reset each time the app resumes from pause.
	/// </summary>
	private System.DateTime _sessionStartTime;
	public bool firstTimeInMainMenu;
	public bool firstTimeInMainMenuThisLaunch = true;
	/// <summary>
	/// Read by GetServerOrDeviceTime, which returns it instead of the server or device time in
	/// debug builds when its day, month and year all differ from the values tested there.
	/// </summary>
	public DateTime currentTime;
	public bool debugVersion = false;
	public int currentDay = 1;
	public int currentMonth = 1;
	public int currentYear = 2017;

	public bool suddenDeathDisabledInDebug;
	public bool randomItemsDisabledInDebug;
	public bool playfabDisabledInDebug;
	public bool ShowDailyChallengeRewardPopUp;				//Should we show the daily challenge popup next time we enter the lobby?
	public bool overrideSuddenDeathTimeInDebug;			//Should we use the suddenDeathTime in matchSettings insted of our dedicated suddeathtime flow?
	public float suddenDeathTime;						//The suddendeathtime to use with overrideSuddenDeathTimeInDebug

	public MatchSettings matchSettings;
	public MultiplayerSettings multiplayerSettings;
	public GameMode selectedGameMode;

	public Dictionary<int, GameObject> CarThumbnailsBlue;
	public Dictionary<int, GameObject> CarThumbnailsRed;

	public SpecialEventType lastActiveEvent;
	public SportsType lastActiveSports;

	private TimeManager _timeManager;
	private float lastPlaySessionTimeUpdate;

	public const bool SALE_IAP_POPUP_ENABLED = false;

	/// <summary>
	/// Filled by LoadData, keyed by CarBehavior.id; GetCar indexes it directly, so an unknown id
	/// throws KeyNotFoundException.
	/// </summary>
	private Dictionary<int, CarBehavior> _carDictionary;
	/// <summary>
	/// Filled by LoadData, keyed by Arena.id and read by GetLevel, which throws
	/// KeyNotFoundException for an unknown id.
	/// </summary>
	private Dictionary<int, Arena> _levelDictionary;

	[HideInInspector]
	public List<Utils.Menus> initialMenuOrder = new List<Utils.Menus>{Utils.Menus.GameModesMenu};

	/// <summary>
	/// Maps a campaign name to the country codes it is shown in; the entry "ALL" makes
	/// ShouldShowCampaign accept any country.
	/// </summary>
	public Dictionary<string, HashSet<string>> activeCampaigns = new Dictionary<string, HashSet<string>>();

	/// <summary>
	/// Guards SloMoRoutine so only one slow-motion run changes Time.timeScale at a time.
	/// </summary>
	private bool _isSloMoing;
	/// <summary>
	/// Time.time at the start of the last slow motion, compared against _sloMoCooldown in
	/// StartSloMo.
	/// </summary>
	private float _lastSloMo;
	/// <summary>
	/// Default slow-motion length in unscaled seconds, used when a caller passes zero or a negative
	/// length.
	/// </summary>
	private float _sloMoTime = 0.3f;
	/// <summary>
	/// Minimum scaled time between two slow-motion starts; a StartSloMo call within 0.1 seconds of
	/// the previous start is ignored.
	/// </summary>
	private float _sloMoCooldown = 0.1f;

	/// <summary>
	/// Created with the component but only set up when Init calls Initialize.
	/// </summary>
	private PlayfabManager _playfabManager = new PlayfabManager();
	private Utils.PromotionManager _promotionManager = new Utils.PromotionManager();
	/// <summary>
	/// Name of the save file under Application.persistentDataPath; SaveGameNow writes it and
	/// LoadGame reads and backs it up.
	/// </summary>
	private readonly string saveFileName = "gamedatau";

	private bool _loadedOldSaveFile = false;

	/// <summary>
	/// Flags to remember if a tutorial has been shown;
	/// </summary>
	public bool missionCompletedForFirstTime = false;

    public bool showFlyingCoins = false;                 //When true show the flying coins 

	public bool gameEnded = false;
    public int starsAddedLastTime = 0;
	public bool skipAds = false;

	/// <summary>
	/// Set to true by LoadGame when the save file exists; only used there to decide whether to log
	/// that no file was found.
	/// </summary>
	private bool newSaveFileAvailable;
	private int _activeLevel;
	private int _activeP1Car;
	private int _activeP2Car;
	public int matchLength = 3;
	public int numberOfCharacters = 4;
	public int activeCharacter = 1;

	public int footballScore1 = 0;
	public int footballScore2 = 0;

	public int oldKothScore = -1;
	public int overrideMatchLength = -1;
	public string CrosspromoTitle = "test";
	public string CrosspromoARTitle = "testAR";
	public int missionThatWasPlayed = -1;
	public string activeTree = "test";

	public int secondsSurvided = 0;

	public GameType currentGameType = GameType.OneVSOne;

	public int analyticsSpending = 0;	// how many coins spent this session
	public int analyticsIncome = 0;	// how many coins recieved this session

	private SportsAchievementManager _achievementManager = new SportsAchievementManager();
	private NewSportsMissionManager _sportsMissionManager;
	/// <summary>
	/// Calls Initialize on every read before handing out the instance; the instance is only created
	/// near the end of Init, so reading this earlier throws NullReferenceException.
	/// </summary>
	public KothChallengeManager kothChallengeManager
	{
		get
		{
			_kothChallengeManager.Initialize();
			return _kothChallengeManager;
		}
	}

	private KothChallengeManager _kothChallengeManager;

	public SportsLeaderboardManager GetLeaderBoard
	{
		get
		{
 			// Looked up with GetComponent on every access, so it is null when the GameObject
 			// carries no SportsLeaderboardManager.
 			return GetComponent<SportsLeaderboardManager>();
		}
	}
	// Public properties

	public PlayerDataObject PlayerData { get; private set; }

	public int ActiveLevel 
	{
		get { return _activeLevel; } 
	}

	public int ActiveP1Car 
	{ 
		get { return _activeP1Car; } 
	}

	public int ActiveP2Car 
	{ 
		get { return _activeP2Car; } 
	}

	// Is this the game's first run?
	public bool FirstRun { get; private set; }

    public bool FPSCounterOn = false;

	// test groups for all new features
	[SerializeField]
	private TestGroup _testGroup;

	public TestGroup TestGroup
	{
		get { return _testGroup; }
		set { _testGroup = value; }
	}

	private bool myInit;

	public bool showPrizeInsteadOfShop;

	public int coinsAwardedFromMission;

	public SportsAchievementManager SAM{ get{return _achievementManager;} }
	public PromotionManager    PromotionManager{ get{return _promotionManager;} }
	public PlayfabManager 	  PlayfabManager{ get{return _playfabManager;} }


	/***********************League Parameters**********************************************************/
	 DateTime _LeagueSystemStartDate = new DateTime( 2016, 12, 26); // Year Month Day
	/// <summary>
	/// Length of a league season in days, counted from LeagueSystemStartDate.
	/// </summary>
	int SeasonLengthInDays = 7;

	public System.DateTime LeagueSystemStartDate
	{ get{ return _LeagueSystemStartDate; } }

	public int SeasonLength
	{ get { return SeasonLengthInDays; } }

	/// <summary>
	/// DateTime.MinValue until the first pause; OnApplicationPause compares the resume time against
	/// it to decide whether a new session began.
	/// </summary>
	private System.DateTime SessionPausedAt = System.DateTime.MinValue;
        
	public bool CheckPaymentProcessingInDebugMode = true; 

    
	/***********************League Parameters**********************************************************/

    public void AddCoins(int coins)
    {
        // Does nothing unless a coin meter has been registered. A positive delayCoins sends the
        // call to AddCoinsDelayed and is cleared at once, so only this one call is delayed;
        // otherwise the counter under CoinsContainer/CoinCount plays the amount, and only if the
        // meter is active.
        if (activeCoinMeter != null)
        {
            if (delayCoins > 0)
            {
                StartCoroutine(AddCoinsDelayed(coins, delayCoins));
                delayCoins = 0f;
            }
            else if (activeCoinMeter != null && activeCoinMeter.activeSelf)
            {
                activeCoinMeter.transform.Find("CoinsContainer").Find("CoinCount").GetComponent<CoinCounterAnimation>().PlayCoins(coins);
            }
        }
    }
    IEnumerator AddCoinsDelayed(int coins, float time)
    {
        // Waits in 0.2-second steps until the delay is used up; for a delay of 0.5 the timer goes
        // 0.5, 0.3, 0.1 and then below zero, so it waits three times, 0.6 seconds in all.
        float timer = time;
        while (timer > 0)
        {
            timer -= 0.2f;
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Registered by whichever screen shows a coin meter; AddCoins animates only through this
    /// object.
    /// </summary>
    [HideInInspector]
    public GameObject activeCoinMeter;
    /// <summary>
    /// One-shot delay in seconds, consumed and reset to zero by the next AddCoins call.
    /// </summary>
    public float delayCoins = 0f;

	public bool GiveNewSportMission = false; 	//When true give the next scoring behavior a sports mission

	public int normalMatchCounter;  //counting normal matches since the end of previous sports mission

	public bool loadingSocial = false;

	public void SetActiveLevel(int id)
	{
		_activeLevel = id;
	}
	
	public void SetActiveP1Car(int id)
	{
		_activeP1Car = id;
	}
	
	public void SetActiveP2Car(int id)
	{
		_activeP2Car = id;
	}

    public Dictionary<string,string> CrossPromoLinks = new Dictionary<string,string>(); // A dictionary of the cross promo links that existed in Playfab when the game loaded
	public bool shownGiftTicketPopup;

	public DAStoreInfo daStoreInfo;


    public bool useTestLevel = false;
    public bool CustomTime = false;
	
	public bool isOnline;

	public bool foundFlawless = false;

    // game starts when the player hits the brake button on the start screen
    public bool gameStarted = false;

	public bool Player1Jumped;
	public bool Player2Jumped;

	/// <summary>
	/// Reset to null by Init each launch and filled with default offsets by SetDefaultFTFCardOrder.
	/// </summary>
	public SerializableDictionary<string, int> FirstTimeFlowTimesFromPlayfab = null;


    /// <summary>
    /// Default skin ids for the two players, editable in the Inspector.
    /// </summary>
    [SerializeField]
    string ninjaSkinP1 = "DefaultNinjaSkin";
    [SerializeField]
    string ninjaSkinP2 = "RedNinjaSkin";

	public bool achievementsInit = false;

	/// <summary>
	/// Screen width divided by height, taken once in Init; a 1920 by 1080 screen gives about 1.78.
	/// </summary>
	public float resolutionRatio;

	public bool showDailyMissionCompletedAnimation = false;

    [SerializeField]
    AnimationCurve SlowmoEasing1;

    /// <summary>
    /// Dirty flag raised by SaveGame and cleared by SaveGameNow; SaveGameCoroutine polls it.
    /// </summary>
    bool saveGameCalled;

	/// <summary>
	/// Set at the end of Init; Update returns early until then, because it reads PlayerData.
	/// </summary>
	private bool hasBeenInit;

	/// <summary>
	/// Runs as a coroutine but yields only once, at its very end, so all setup happens during the
	/// first step. The order matters: the lookup dictionaries must exist before LoadData fills
	/// them, LoadGame must run before PlayerData is tested, and the background coroutines need
	/// PlayerData to be set.
	/// </summary>
	public IEnumerator Init(){
		Debug.Log("Game Manager Init");

		// Per-launch data fetched from the backend is cleared so nothing from an earlier Init
		// survives.
		CrossPromoLinks = new Dictionary<string,string>();
		FirstTimeFlowTimesFromPlayfab = null;

		resolutionRatio = (float)Screen.width  / (float)Screen.height;

		activeScene = Utils.Scenes.Menu;
		_promotionManager.Initialize();

		_playfabManager.Initialize();
		// Caps rendering at 60 frames per second on platforms that honour targetFrameRate.
		Application.targetFrameRate = 60;
        

		multiplayerSettings = new MultiplayerSettings();

		// Created fresh here because LoadData adds every id with Dictionary.Add, which would throw
		// on a repeated id if the old dictionaries were kept.
		_carDictionary = new Dictionary<int, CarBehavior>();
		_levelDictionary = new Dictionary<int, Arena>();

		_sessionStartTime = System.DateTime.Now;

		// load data
		LoadData();

		// load save file
		LoadGame();

		// if new save file created with the file format of the current version
		// set defaults etc
		if(PlayerData == null)
		{
			// No save was loaded, either because no file exists or because deserialization failed,
			// so the player starts with defaults.
			CreateEmptyPlayerData();
			FirstRun = true;
			firstTimeInMainMenu = true;
		}
		else
		{
		    // A loaded save is brought up to the current version before anything reads its newer
		    // fields.
		    FirstRun = false;
		    firstTimeInMainMenu = false;
            // Part of the duct-tape fix to update save data object when changes are made
            ApplySaveDataVersionFixes();
        }

        // CreateEmptyPlayerData sets sessionNumber to 0, so a brand-new player starts at session
        // 1; a loaded save counts one more session per launch.
        PlayerData.sessionNumber += 1;
        achievementsInit = false;

		// set initial values
		lastPlaySessionTimeUpdate = Time.time;

		// Only writes settings that are missing, so choices stored in earlier launches are kept.
		InitSettings();

		// Each of the two geolocation attempts gets up to 20 unscaled seconds.
		StartCoroutine(CheckGeoLocation(20f));

		// Check for updates on store
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			// The store page is only checked on a local-area connection such as Wi-Fi, not on
			// mobile data.
			StartCoroutine(CheckStoreForUpdates());
		}

        // Starts the save loop; the SaveGame calls made while creating or migrating the data above
        // only raised the flag, so the file is first written by this loop after its two-second
        // start delay.
        StartCoroutine(SaveGameCoroutine());

		// Created last, so kothChallengeManager must not be read before Init finishes.
		_kothChallengeManager = new KothChallengeManager();

		// Lets Update start running its checks.
		hasBeenInit = true;

        yield return null;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	}

    // level select skips the flow - fix timestamps
    public void SkipOldOnboarding()
    {
        // Marks the first-time flow as finished and fills FirstTimeFlowTimes with one value per
        // sport, 0 to 6 in the order listed, then points the carousel at Football.
        SingletonBase<GameManager>.Instance.PlayerData.gamePhase = 33;
        SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowDone = true;
        SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowStarted = new System.DateTime(2017, 1, 1);

        var times = new SerializableDictionary<string, int>();

        times.Add("Football", 0);
        times.Add("AmericanFootball", 1);
        times.Add("Volleyball", 2);
        times.Add("Basketball", 3);
        times.Add("Icehockey", 4);
        times.Add("Golf", 5);
        times.Add("MotorSports", 6);

        SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowTimes = times;
        SingletonBase<GameManager>.Instance.PlayerData.CarouselTarget = "Football";
    }


    void GotSettings(Dictionary<string, object> settings, int testGroup)
    {
        Debug.Log("Got Settings!");
    }


	internal void Start()
	{
    }

	// !! do not use this to shut off on application quit - this gets called multiple times per quit
	private void OnApplicationQuit()
	{
		// Time.realtimeSinceStartup is measured in seconds since launch, which is what the log
		// line reports despite the variable name.
		float totalPlayTimeHours = Time.realtimeSinceStartup;
		Debug.Log("Application quitting");
		Debug.Log("session time: " + totalPlayTimeHours + " seconds");

		// save data
		if (PlayerData != null)
			SaveGameNow();
	}

	/// <summary>
	/// On pause the pause time is recorded and this session's coin spending and income go to
	/// analytics, then both counters reset so the next session reports only its own totals. On
	/// resume a gap of more than two minutes counts as a new session, for example a pause of three
	/// minutes adds one to sessionNumber. If no pause was recorded the stored time is
	/// DateTime.MinValue, so the gap always exceeds two minutes.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{		
		if(pauseStatus)
		{
			SessionPausedAt = GetServerOrDeviceTime();
			AnalyticsController.Event("Session Spending", new string[]{"Session"}, new Dictionary<string, string>{{"value",""+analyticsSpending}});
			AnalyticsController.Event("Session Income", new string[]{"Session"}, new Dictionary<string, string>{{"value",""+analyticsIncome}});
			analyticsIncome = 0;
			analyticsSpending = 0;

		}
		else
		{

			if ( PlayerData != null )
				if ( (GetServerOrDeviceTime() - SessionPausedAt).TotalMinutes > 2 ){
					PlayerData.sessionNumber += 1;
				}

			// reset session timer
			_sessionStartTime = System.DateTime.Now;
		}
	}


	/// <summary>
	/// Each key is written only when absent, so this sets first-launch defaults and never overrides
	/// a player's later choice; the values written are 1 or -1.
	/// </summary>
	private void InitSettings()
	{
	// init settings	
		if( !PlayerPrefs.HasKey( "MusicEnabled" ))
		{
			PlayerPrefs.SetInt( "MusicEnabled", 1 );
		}
		if( !PlayerPrefs.HasKey( "SoundFXEnabled" ))
		{
			PlayerPrefs.SetInt( "SoundFXEnabled", 1 );
		}
        
		if( !PlayerPrefs.HasKey( "RandomObjectsEnabled" ))
		{
			PlayerPrefs.SetInt( "RandomObjectsEnabled", 1 );
		}

		if( !PlayerPrefs.HasKey( "ContinousMatchesEnabled" ))
		{
			PlayerPrefs.SetInt( "ContinousMatchesEnabled", -1 );
		}
		if( !PlayerPrefs.HasKey( "SpecialBallsEnabled" ))
		{
			PlayerPrefs.SetInt( "SpecialBallsEnabled", 1 );

		}
		
		if( !PlayerPrefs.HasKey( "UseNotifications" ))
		{
			PlayerPrefs.SetInt( "UseNotifications", 1 );

		}

		if( !PlayerPrefs.HasKey( "EveryplayEnabled" ))
		{
			var api = AndroidYearClass.GetAndroidYearClass();
			if (api < 2013) 
			{
				PlayerPrefs.SetInt( "EveryplayEnabled", -1 ); // disable for all pre-2013 devices
			}
			else
			{
				PlayerPrefs.SetInt( "EveryplayEnabled", 1 );
			}
			PlayerPrefs.SetInt( "EveryplayEnabled", -1 );
		}
    }

	/// <summary>
	/// Anything wider than 1.4 to 1 counts as a phone: 16:9 (1.78) and 3:2 (1.5) return false,
	/// while 4:3 (1.33) returns true. Multiplying by 1f forces floating-point division.
	/// </summary>
	public bool IsTabletResolution()
	{
		if(Screen.width / (Screen.height * 1f) > 1.4f)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Picks a reference resolution whose aspect matches the class found by IsTabletResolution: 454
	/// by 255 is about 1.78 for wide screens and 408 by 306 is about 1.33 for tablets.
	/// </summary>
	public void SetCorrectCanvasSize(CanvasScaler scaler)
	{
		if (!IsTabletResolution())
		{
			scaler.referenceResolution = new Vector2(454f,255f);
		}
		else if (IsTabletResolution())
		{
			scaler.referenceResolution = new Vector2(408f, 306f);
		}
	}

	/// <summary>
	/// A campaign must be listed in activeCampaigns. An "ALL" entry shows it everywhere, even
	/// before geolocation has produced a country; otherwise the player's country code must be known
	/// and appear in the campaign's set.
	/// </summary>
	public bool ShouldShowCampaign(string campaignName)
	{
		if (!SingletonBase<GameManager>.Instance.activeCampaigns.ContainsKey( campaignName ))
		{
			Debug.Log("Playfab campaign not active: " + campaignName);
			return false;
		}

		Debug.Log("Playfab campaign active: " + campaignName);

		HashSet<string> countryCodes = SingletonBase<GameManager>.Instance.activeCampaigns[campaignName];

		if (countryCodes.Contains("ALL"))
		{
			Debug.Log("Playfab campaign active for all, showing " );
			return true;
		}


		if (SingletonBase<GameManager>.Instance.PlayerData.countryCode == null) 
		{
			Debug.Log("Playfab campaign : " + campaignName + " : No country Code");
			return false;
		}

		if (countryCodes.Contains(SingletonBase<GameManager>.Instance.PlayerData.countryCode) )
		{
			Debug.Log("Playfab campaign : " + campaignName + " : Found Country : " + SingletonBase<GameManager>.Instance.PlayerData.countryCode);
			return true;
		}
				
		
		Debug.Log("Playfab campaign active, not showing " );
		return false;
	}


	
	/// <summary>
	/// Returns true as soon as one video key has not been shown yet and its content value equals
	/// the fixed title string tested below; returns false when the content map is null or every
	/// such video has been shown.
	/// </summary>
	public bool ShouldShowWhatsNewVideo()
	{
		if ( this._playfabManager.youtubeContent == null)
			return false;
		
		var s = string.Empty;	
		
		foreach (var key in this._playfabManager.youtubeContent.Keys) {
			s = key;
			
			 if (!SingletonBase<GameManager>.Instance.PlayerData.shownYoutubeVideos.Contains(s) &&
			     this._playfabManager.youtubeContent[key].Equals("Drive Ahead! Sports"))
			 {
			    return true;
			 }
		}
		
		
		return false;
	}
	
	
	
	/// <summary>
	/// Same scan as ShouldShowWhatsNewVideo without the title test: any key missing from
	/// shownYoutubeVideos is enough.
	/// </summary>
	public bool ShouldShowYoutubeVideo()
	{
		if ( this._playfabManager.youtubeContent == null)
			return false;
		
		var s = string.Empty;	
		
		foreach (var key in this._playfabManager.youtubeContent.Keys) {
			s = key;
			
			 if (!SingletonBase<GameManager>.Instance.PlayerData.shownYoutubeVideos.Contains(s))
			 {
			    return true;
			 }
		}
		
		
		return false;
	}
	
	
	/// <summary>
	/// Same scan over everyplayContent, checked against shownEveryplayVideos.
	/// </summary>
	public bool ShouldShowEveryplayVideo()
	{
		if ( this._playfabManager.everyplayContent == null)
			return false;
		
		var s = string.Empty;	
		
		foreach (var key in this._playfabManager.everyplayContent.Keys) {
			s = key;
			
			 if (!SingletonBase<GameManager>.Instance.PlayerData.shownEveryplayVideos.Contains(s))
			 {
			    return true;
			 }
		}
		
		
		return false;
	}
	
	/// <summary>
	/// Casts NetworkManager.singleton to NetworkLobbyManager, so it throws when no network manager
	/// exists or it is of another type; the HUD on this GameObject is hidden only if one is
	/// attached.
	/// </summary>
	private void DisableMultiplayerLobbyHUD()
	{
		((NetworkLobbyManager)NetworkManager.singleton).showLobbyGUI = false;

		NetworkManagerHUD lobbyManagerHUD = GetComponent<NetworkManagerHUD>();
		if (lobbyManagerHUD != null)
		{
			lobbyManagerHUD.showGUI = false;
		}


	}


	/// <summary>
	/// Builds a fresh PlayerDataObject and sets every field that the version migrations would
	/// otherwise add, then stamps the current version so no migration runs on it next launch.
	/// Called by Init when no save loaded and by ClearPlayerData. Debug builds get extra coins and
	/// upgrade points. It ends by flagging a save rather than writing one.
	/// </summary>
	private void CreateEmptyPlayerData()
	{
		Debug.Log("Create new empty player data object");

		// Setup the player data
		PlayerData = new PlayerDataObject();


		if (Debug.isDebugBuild) 
		{
			// Adds to whatever the constructor set, while release builds set the amount outright.
			PlayerData.coins += 10000;
		}
		else 
		{
			PlayerData.coins = 200;
		}

		//Unlock baseline cars and levels for custom games
		PlayerData.openCarIds.UnionWith(new[] { 5 });
		// UnionWith ignores ids that are already present, so calling this again cannot duplicate
		// unlocks.
		PlayerData.openLevelIds.UnionWith(new[] { 51, 95, 113, 116, 121, 128, 129, 132, 135 });


		if (Debug.isDebugBuild) 
		{
			// characterUpgradePoints is keyed by the zero-based index into StaticDataObjects.Cars,
			// whereas car ids elsewhere are that index plus one.
			for(int i = 0; i < StaticDataObjects.Cars.Length; i++)
			{
				PlayerData.characterUpgradePoints[i] = 100;
			}
		}
		else {
			for(int i = 0; i < StaticDataObjects.Cars.Length; i++)
			{
				PlayerData.characterUpgradePoints[i] = 0;
			}
		}

		// give current saveversion to new save file
		PlayerData.saveVersion = CurrentBundleVersion.version;

		// current game phase
		PlayerData.gamePhase = 0;
		PlayerData.FirstMatch = true;

		PlayerData.statistics.footballGamesStarted = 0;

		PlayerData.fbLikeRewardReclaimed = false;

		PlayerData.askLogin = true;

        PlayerData.AIDifficulty = 0;
		PlayerData.AIDifficultyChallenges = 0;

		PlayerData.shownNewMissionAnimation = false;

        PlayerData.waitingForNewLevel = true;

        PlayerData.skipWithAd = 3; // Initializing to overwrite value 0 default value which does not work properly

		PlayerData.previousDailyChallengesWithId = new List<int>();

		PlayerData.firstTimeHockey = true;

		PlayerData.currentLeagueStars = 0;

		PlayerData.seasonStartDate = DateTime.MinValue;
		PlayerData.finishedSeasonStars = new SerializableDictionary<int, int>();
		PlayerData.lastSeenStars = 0;
		PlayerData.showLeagueOnBoarding = true;

		PlayerData.unclaimedReward = -1;

		PlayerData.tickets = 0;

		PlayerData.shownYoutubeVideos = new List<string>();
		
		PlayerData.showStarOnboarding = false;
		PlayerData.showSuperstarOnboarding = false;
		
		
		PlayerData.challengesPlayedThisSeason = 0;
		PlayerData.challengesWonThisSeason = 0;

		PlayerData.shownPopupMessages = new List<string>();
		PlayerData.shownPopupMessages.Add("bowl");

		GiveNewSportMission = true;
		
		PlayerData.LadderOnboardingShown = false;
		
		PlayerData.statistics.highestStarAmount = 0;
		
		PlayerData.shownEveryplayVideos = new List<string>();
		
		PlayerData.currentLanguage = 4; //Initial Value is English


		PlayerData.starterPackStartDate = new DateTime(2017, 1, 1);

		PlayerData.newTicketsSent = new SerializableDictionary<string,string>();
		PlayerData.giftsGotten = new SerializableDictionary<string,int>();
		PlayerData.newLastTicketGot = new SerializableDictionary<string,string>();

		PlayerData.hasLoggedInToFacebook = false;
		PlayerData.hasLoggedOutOfFacebook = false;

		PlayerData.hasWatchedReplay = false;

		PlayerData.useSmallStarterPack = -1; // Means it has not been decided yet

		PlayerData.starterPackBought = false;

		PlayerData.currentLanguage = -1;

		PlayerData.ClickedOnUpgradePreview = false;

		PlayerData.showThemeTutorial = true;

		PlayerData.useAlternativeControlsFor1P = false;

		PlayerData.purchaseReceipts = new List<string>();

		PlayerData.pushNotificationPermissionAsked = false;

		PlayerData.basketballPackBought = false;


		PlayerData.basketballPackStartDate = new DateTime(2017, 1, 1);

		PlayerData.pushNotificationTurnedDown = new DateTime(2017, 1, 1);

		PlayerData.TicketsSent = 0;

		PlayerData.currentLeagueStars = 0;

		PlayerData.currentKothTime = DateTime.MinValue;
		PlayerData.currentKoth = -1;
		PlayerData.currentKothScore = -1;
		PlayerData.kothHighScores = new SerializableDictionary<int, int>();
		PlayerData.kothTickets = false;
		PlayerData.kothCoins = false;
		PlayerData.kothUpgradePoints = false;

		PlayerData.tickets = 0;

		PlayerData.notificationIDs = new SerializableDictionary<string,int>()
		{
			{"Any", 0},
			{"Challenge", 0},
			{"Season", 0},
			{"DailyTrial", 0},
		};

		PlayerData.notificationStatus = new SerializableDictionary<string,int>()
		{{"Any", 0},
			{"Challenge", 0},
			{"Season", 0},
			{"DailyTrial", 0},
		};


		PlayerData.characterPack1Bought = false;

		PlayerData.characterPack1StartDate = new System.DateTime(2017, 1, 1);

		PlayerData.lastFreePrizeGiven = new System.DateTime(2017, 1, 1);
		PlayerData.firstTimeInStore = true;

		PlayerData.characterFoxBought = false;

		PlayerData.LastSelectedNode = new SerializableDictionary<string,int>();
		PlayerData.NodeStates = new SerializableDictionary<int,TreeNodeDataObject>();
		PlayerData.MissionStates = new SerializableDictionary<int,MissionDataObject>();
		PlayerData.RewardStates = new SerializableDictionary<int,RewardDataObject>();

		PlayerData.lastTicketGiven = new System.DateTime(2017, 1, 1);
		PlayerData.UnclaimedTickets = 0;

		PlayerData.CurrentBobbleheadIndex = -1;

		PlayerData.ShownBobbleheadMessages = new SerializableDictionary<int,int>();

		PlayerData.FirstTimeFlowTimes = null;
		PlayerData.FirstTimeFlowStarted = DateTime.MinValue;
		PlayerData.FirstTimeFlowDone = false;

		PlayerData.CarouselTarget = "Football";

		PlayerData.tickets = 0;
		PlayerData.MaxTicketsBought20 = false;

		PlayerData.PurchasedProducts = new SKUDataObject[] {};
		PlayerData.MaxTickets = 10;

		// Starts ShownBobbleheadMessages with the single entry 1 to 1, as the 2.0.1 migration does
		// for players who have not finished the first-time flow.
		SingletonBase<GameManager>.instance.PlayerData.ShownBobbleheadMessages = new SerializableDictionary<int,int>();
		SingletonBase<GameManager>.instance.PlayerData.ShownBobbleheadMessages.Add(1,1);

		PlayerData.gamePhase = 0;

		PlayerData.seenCars = new List<int>() {5};

		PlayerData.TimedBundleSeen = new SerializableDictionary<string,System.DateTime>();

        PlayerData.CustomOutfits = new SerializableDictionary<string, SportsCustomOutfit>();
        PlayerData.UnlockedParts = new SerializableSet<string>();
        
        PlayerData.CustomOutfits = new SerializableDictionary<string, SportsCustomOutfit>();
        PlayerData.UnlockedParts = new SerializableSet<string>();
        // Unlocks the Default and Red part for every pair of CarID and SkinGroups value; each name
        // is built as prefix, car name, "Skin", group name.
        foreach (CarID id in System.Enum.GetValues(typeof(CarID)))
        {
            foreach (SkinGroups group in System.Enum.GetValues(typeof(SkinGroups)))
            {
                
                PlayerData.UnlockedParts.Add("Default" + id.ToString() + "Skin" + group.ToString());
                PlayerData.UnlockedParts.Add("Red" + id.ToString() + "Skin" + group.ToString());
            }
        }

        // Builds two outfits per car, keyed by the car name plus "P1" or "P2": P1 uses the Default
        // skinset and P2 the Red skinset in every group. Array index i maps to CarID i + 1.
        for (int i = 0; i < StaticDataObjects.Cars.Length; i++)
        {

            string key = (CarID)(i + 1) + "P1";
            string key2 = (CarID)(i + 1) + "P2";
            SportsCustomOutfit value = new SportsCustomOutfit();
            SportsCustomOutfit value2 = new SportsCustomOutfit();
            value.character = (CarID)(i + 1);
            value2.character = (CarID)(i + 1);
            value.SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>();
            value2.SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>();
            
            foreach(SkinGroups group in System.Enum.GetValues(typeof(SkinGroups)))
            {
                value.SkinsetGroupToSkinsetID.Add(group, "Default" + (CarID)(i + 1) +"Skin");
                value2.SkinsetGroupToSkinsetID.Add(group, "Red" + (CarID)(i + 1) +"Skin");
            }


            // Reaching half of a stat's maximum swaps one group to the upgraded skinset: handling
            // drives Effects, mass drives Car and acceleration drives Helmet. With
            // maxHandlingLevel 10, a handling level of 5 meets 5.0 and unlocks the upgraded
            // Effects part. Cars with no recorded level are skipped by the null and key checks.
            if (PlayerData.handlingLevels != null && PlayerData.handlingLevels.ContainsKey(i) && 
                PlayerData.handlingLevels[i] >= StaticDataObjects.Cars[i].maxHandlingLevel * 0.5f)
            {
                PlayerData.UnlockedParts.Add("Upgraded" + (CarID)(i + 1) + "Skin" + SkinGroups.Effects.ToString());
                PlayerData.UnlockedParts.Add("UpgradedRed" + (CarID)(i + 1) + "Skin" + SkinGroups.Effects.ToString());
                value.SkinsetGroupToSkinsetID[SkinGroups.Effects] = "Upgraded" + (CarID)(i + 1) +"Skin";
                value2.SkinsetGroupToSkinsetID[SkinGroups.Effects] = "UpgradedRed" + (CarID)(i + 1) + "Skin";
            }
            if (PlayerData.massLevels != null && PlayerData.massLevels.ContainsKey(i) &&
                PlayerData.massLevels[i] >= StaticDataObjects.Cars[i].maxDensityLevel * 0.5f)
            {
                PlayerData.UnlockedParts.Add("Upgraded" + (CarID)(i + 1) + "Skin" + SkinGroups.Car.ToString());
                PlayerData.UnlockedParts.Add("UpgradedRed" + (CarID)(i + 1) + "Skin" + SkinGroups.Car.ToString());
                value.SkinsetGroupToSkinsetID[SkinGroups.Car] = "Upgraded" + (CarID)(i + 1) + "Skin";
                value2.SkinsetGroupToSkinsetID[SkinGroups.Car] = "UpgradedRed" + (CarID)(i + 1) + "Skin";
            }
            if (PlayerData.accelerationLevels != null && PlayerData.accelerationLevels.ContainsKey(i) &&
                PlayerData.accelerationLevels[i] >= StaticDataObjects.Cars[i].maxVelocityLevel * 0.5f)
            {
                PlayerData.UnlockedParts.Add("Upgraded" + (CarID)(i + 1) + "Skin" + SkinGroups.Helmet.ToString());
                PlayerData.UnlockedParts.Add("UpgradedRed" + (CarID)(i + 1) + "Skin" + SkinGroups.Helmet.ToString());
                value.SkinsetGroupToSkinsetID[SkinGroups.Helmet] = "Upgraded" + (CarID)(i + 1) + "Skin";
                value2.SkinsetGroupToSkinsetID[SkinGroups.Helmet] = "UpgradedRed" + (CarID)(i + 1) + "Skin";
            }

            // Add throws on a duplicate key; the dictionary was just created, so each key appears
            // once.
            SingletonBase<GameManager>.instance.PlayerData.CustomOutfits.Add(key, value);
            SingletonBase<GameManager>.instance.PlayerData.CustomOutfits.Add(key2, value2);
        }

		PlayerData.pendingCoins = 0;
		PlayerData.superSoccerStreak = 0;
		
		PlayerData.starterPackSpecialOfferShown = false;
		
		PlayerData.firstWinOfTheDayClaimed = DateTime.MinValue;

		PlayerData.pendingNotices = new List<string>();
		
		PlayerData.seasonPrizePoints = new SerializableDictionary<string,int>();
		PlayerData.prizesGiven = new SerializableDictionary<string,string>();
		PlayerData.tiersOpened = new SerializableDictionary<int,string>(); 

		PlayerData.freeSpins = 0;
		
		PlayerData.energy = 0;
		PlayerData.maxEnergy = 100;
		PlayerData.lastEnergyGiven = DateTime.MinValue;

		//Tournament data
		PlayerData.tournamentRound = 1;
		PlayerData.pendingTournamentMatchResult = 0;
		PlayerData.tournamentMatchData = new TournamentMatchData[] {};
		PlayerData.tournamentPlayerData = new TournamentPlayerData[] {};


		//Tournament statistics
		PlayerData.SportsStatistics = new SportsStatistics();
		
		PlayerData.SportsStatistics.seasonRank = new SerializableDictionary<string,int>();
		PlayerData.SportsStatistics.seasonWins = new SerializableDictionary<string,int>();
		PlayerData.SportsStatistics.seasonTrophies = new SerializableDictionary<string,int>();
		PlayerData.SportsStatistics.CurrentTournamentRoundsWon = new SerializableDictionary<int,int>();
		PlayerData.SportsStatistics.CurrentTournamentRoundsLost = new SerializableDictionary<int,int>();
		PlayerData.SportsStatistics.CurrentTournamentRoundsStarted = new SerializableDictionary<int,int>();
		PlayerData.SportsStatistics.CurrentTournamentsWon = 0;
		
		PlayerData.SportsStatistics.TotalTournamentRoundsWon = new SerializableDictionary<int,int>();
		PlayerData.SportsStatistics.TotalTournamentRoundsLost = new SerializableDictionary<int,int>();
		PlayerData.SportsStatistics.TotalTournamentRoundsStarted = new SerializableDictionary<int,int>();
		PlayerData.SportsStatistics.TotalTournamentsWon = 0;

		PlayerData.AIDifficultyTournament = 2000;

		PlayerData.BoosterTimes = new SerializableDictionary<string,DateTime>();
		PlayerData.SportsStatistics.BoostersGained = new SerializableDictionary<string,int>();
		PlayerData.ActiveBoosters = new SerializableDictionary<string,int>();

		PlayerData.LastChanceUsed = 0;

		PlayerData.sessionNumber = 0;
		PlayerData.CompletedTutorials = new SerializableSet<string>();
		
		
		//save the flags, string and ints dictionaries to playerdata so they can
		//be persisted between sessions
		PlayerData.FlagVariables = new SerializableDictionary<string, bool>();
		PlayerData.StringVariables = new SerializableDictionary<string, string>();
		PlayerData.IntVariables = new SerializableDictionary<string, int>();
		
		
		// save since we made a new player data object
		SaveGame();
		
	}

    /// <summary>
    /// Each block runs when the saved version is below its threshold, in ascending order, so an old
    /// save passes through every later block too. A block that stamps saveVersion itself does not
    /// stop the following ones, because the stamped value is still below their thresholds. Once all
    /// blocks have run, the current version is stamped and a save is flagged.
    /// </summary>
    void ApplySaveDataVersionFixes()
    {
        Debug.Log("Found save file: " + PlayerData.saveVersion);

		// Adds a zero entry for every car with no upgrade-point entry yet, so later code can index
		// characterUpgradePoints by car index without a missing key.
		for(int i = 0; i < StaticDataObjects.Cars.Length; i++)
		{
			if(!PlayerData.characterUpgradePoints.ContainsKey(i))
			{
				PlayerData.characterUpgradePoints[i] = 0;
			}
		}


		if (PlayerData.statistics.footballGamesStarted <= 0) {
			PlayerData.statistics.footballGamesStarted = 0; // initialize and test for invalid counter value
		}

		if (SaveFileVersionIsOlderThan("1.1.1"))
        {
            Debug.Log("Found save file older than: 1.1.1");
			// Random.Range with ints excludes the maximum, so test is 1 to 99: 96 to 99 (four
			// values) give 2, 91 to 95 (five values) give 3, and the other 90 values give 1.
			var test = UnityEngine.Random.Range (1,100);
				if (test > 95){
					SingletonBase<GameManager>.Instance.PlayerData.adNetworkId = 2;
				} else if (test > 90){
					SingletonBase<GameManager>.Instance.PlayerData.adNetworkId = 3;
				} else {
					SingletonBase<GameManager>.Instance.PlayerData.adNetworkId = 1;
				}
			PlayerData.saveVersion = "1.1.1";
        }

        if (SaveFileVersionIsOlderThan("1.3.0"))
        {
            Debug.Log("Found save file older than: 1.3.0");
            PlayerData.skipWithAd = 3;
            PlayerData.previousDailyChallengesWithId = new List<int>();

			PlayerData.saveVersion = "1.3.0";
        }


        if (SaveFileVersionIsOlderThan("1.4.0"))
        {
            Debug.Log("Found save file older than: 1.4.0");
			PlayerData.gamePhase = 3;

        }

        if (SaveFileVersionIsOlderThan("1.5.0"))
        {
            Debug.Log("Found save file older than: 1.5.0");

            PlayerData.currentLeagueStars = 0;

			PlayerData.seasonStartDate = DateTime.MinValue;
			PlayerData.finishedSeasonStars = new SerializableDictionary<int, int>();
			PlayerData.lastSeenStars = 0;
			PlayerData.showLeagueOnBoarding = true;

			PlayerData.unclaimedReward = -1;

			PlayerData.shownYoutubeVideos = new List<string>();

			PlayerData.tickets = 0;

            PlayerData.waitingForNewLevel = true;
            PlayerData.AIDifficultyChallenges = 0;

            PlayerData.firstTimeHockey = true;
            PlayerData.openLevelIds.UnionWith(new[] { 113 });

        }


        if (SaveFileVersionIsOlderThan("1.6.0"))
        {
            Debug.Log("Found save file older than: 1.6.0");
            PlayerData.showStarOnboarding = false;
		    PlayerData.showSuperstarOnboarding = false;

            PlayerData.openLevelIds.UnionWith(new[] { 116 });

            PlayerData.challengesPlayedThisSeason = 0;
            PlayerData.challengesWonThisSeason = 0;

            GiveNewSportMission = true;

            PlayerData.shownPopupMessages = new List<string>();

        }

        if (SaveFileVersionIsOlderThan("1.6.3"))
        {
            Debug.Log("Found save file older than: 1.6.3");

            PlayerData.shownPopupMessages = new List<string>();

        }

		if (SaveFileVersionIsOlderThan("1.7.0"))
		{
			Debug.Log("Found save file older than: 1.7.0");
			
			PlayerData.LadderOnboardingShown = false;

			// Takes the largest value among finished seasons, for example seasons with 12, 30 and
			// 7 stars give 30; with none recorded it stays 0.
			int highestStarAmount = 0;
			
			if (PlayerData.finishedSeasonStars != null && PlayerData.finishedSeasonStars.Count > 0)
			{
				
				foreach( int starAmount in PlayerData.finishedSeasonStars.Values)
				{
					if (starAmount > highestStarAmount)
						highestStarAmount = starAmount;
				}
			}
			
			SingletonBase<GameManager>.instance.PlayerData.statistics.highestStarAmount = highestStarAmount;
			
			
		}

		if (SaveFileVersionIsOlderThan("1.8.2"))
		{
			Debug.Log("Found save file older than: 1.8.2");

			PlayerData.shownEveryplayVideos = new List<string>();

			PlayerData.currentLanguage = 4; //Initial Value is English

			PlayerData.starterPackStartDate = new DateTime(2017, 1, 1);
		}

		if ( SaveFileVersionIsOlderThan("1.9.0")){

			Debug.Log("Found save file older than: 1.9.0");

			PlayerData.newTicketsSent = new SerializableDictionary<string,string>();
			PlayerData.giftsGotten = new SerializableDictionary<string,int>();
			PlayerData.newLastTicketGot = new SerializableDictionary<string,string>();

			PlayerData.hasLoggedInToFacebook = false;
			PlayerData.hasLoggedOutOfFacebook = false;

			PlayerData.hasWatchedReplay = false;

			PlayerData.useSmallStarterPack = -1; // Means it has not been decided yet

			PlayerData.starterPackBought = false;

			PlayerData.starterPackStartDate = new DateTime(2017, 1, 1);

			PlayerData.openLevelIds.UnionWith(new[] { 121 });

			PlayerData.currentLanguage = -1;
		}

		if (SaveFileVersionIsOlderThan ("1.10.0")) {
			
			Debug.Log ("Found save file older than: 1.10.0");
			
			PlayerData.ClickedOnUpgradePreview = false;
		}

		if (SaveFileVersionIsOlderThan ("1.11.0")) {
			
			Debug.Log ("Found save file older than: 1.11.0");
			
			PlayerData.showThemeTutorial = true;
			
			PlayerData.useAlternativeControlsFor1P = false;

			PlayerData.openLevelIds.UnionWith(new[] { 128 });
						
		}

		if (SaveFileVersionIsOlderThan ("1.11.1")) {

			Debug.Log ("Found save file older than: 1.11.1");

			PlayerData.purchaseReceipts = new List<string>();

		}

		if (SaveFileVersionIsOlderThan ("1.12.0")) {

			Debug.Log ("Found save file older than: 1.12.0");

			PlayerData.pushNotificationPermissionAsked = false;

			PlayerData.basketballPackBought = false;

			PlayerData.basketballPackStartDate = new DateTime(2017, 1, 1);

			PlayerData.pushNotificationTurnedDown = new DateTime(2017, 1, 1);
		}

		if (SaveFileVersionIsOlderThan ("1.12.1")) {

			Debug.Log ("Found save file older than: 1.12.1");

			PlayerData.TicketsSent = 0;

			PlayerData.openLevelIds.UnionWith(new[] { 129 });

		}

		if (SaveFileVersionIsOlderThan ("1.13.0")) {
			
			Debug.Log ("Found save file older than: 1.13.0");

			PlayerData.currentKothTime = DateTime.MinValue;
			PlayerData.currentKoth = -1;
			PlayerData.currentKothScore = -1;
			PlayerData.kothHighScores = new SerializableDictionary<int, int>();
			PlayerData.kothTickets = false;
			PlayerData.kothCoins = false;
			PlayerData.kothUpgradePoints = false;

			PlayerData.gamePhase = 12;
		}

		if (SaveFileVersionIsOlderThan ("1.14.0")) {
			
			Debug.Log ("Found save file older than: 1.14.0");

			PlayerData.openLevelIds.UnionWith(new[] { 132 });

		}

		if (SaveFileVersionIsOlderThan ("1.15.0")) {
			
			Debug.Log ("Found save file older than: 1.15.0");

			PlayerData.openLevelIds.UnionWith(new[] { 135 });
		
			PlayerData.AIDifficulty = 10;
		}

		if (SaveFileVersionIsOlderThan ("1.16.0")) {
			
			Debug.Log ("Found save file older than: 1.16.0");

			PlayerData.notificationIDs = new SerializableDictionary<string,int>()
			{
				{"Any", 0},
				{"Challenge", 0},
				{"Season", 0},
				{"DailyTrial", 0},
			};
			
			PlayerData.notificationStatus =  new SerializableDictionary<string,int>()
			{{"Any", 0},
				{"Challenge", 0},
				{"Season", 0},
				{"DailyTrial", 0},
			};
		}

		if (SaveFileVersionIsOlderThan ("1.17.0")) {
			
			Debug.Log ("Found save file older than: 1.17.0");
			
			PlayerData.characterPack1Bought = false;

			PlayerData.characterPack1StartDate = new System.DateTime(2017, 1, 1);
		}

		if (SaveFileVersionIsOlderThan("1.18.0")) {

			Debug.Log ("Found save file older than: 1.18.0");

			PlayerData.lastFreePrizeGiven = new System.DateTime(2017, 1, 1);
			PlayerData.firstTimeInStore = true;

		}

		if (SaveFileVersionIsOlderThan("1.19.0")) {

			Debug.Log ("Found save file older than: 1.19.0");

			PlayerData.characterFoxBought = false;

		}
	
        if (SaveFileVersionIsOlderThan("2.0.0"))
        {
            Debug.Log("Found save file older than: 2.0.0");

            PlayerData.LastSelectedNode = new SerializableDictionary<string,int>();
            PlayerData.NodeStates = new SerializableDictionary<int,TreeNodeDataObject>();
            PlayerData.MissionStates = new SerializableDictionary<int,MissionDataObject>();
            PlayerData.RewardStates = new SerializableDictionary<int,RewardDataObject>();

		PlayerData.lastTicketGiven = new System.DateTime(2017, 1, 1);
		PlayerData.UnclaimedTickets = 0;

            PlayerData.CurrentBobbleheadIndex = -1;

            PlayerData.ShownBobbleheadMessages = new SerializableDictionary<int,int>();

            PlayerData.FirstTimeFlowTimes = null;
            PlayerData.FirstTimeFlowStarted = DateTime.MinValue;

            PlayerData.gamePhase = 0;
        }

        if (SaveFileVersionIsOlderThan ("2.0.1")) {

            // Tested before the first-time flow fields are reset, so players already past phase 10
            // keep the flow marked as finished.
            if (PlayerData.gamePhase > 10)
            {
                PlayerData.FirstTimeFlowDone = true;
            }

			Debug.Log ("Found save file older than: 2.0.1");
            
            PlayerData.FirstTimeFlowTimes = null;
            PlayerData.FirstTimeFlowStarted = DateTime.MinValue;
            PlayerData.CarouselTarget = "Football";

            PlayerData.MaxTicketsBought20 = false;

            // Players who had finished the flow are moved to phase 30 with a fixed flow start
            // time; the others start with bobblehead message 1 marked as shown.
            if (PlayerData.FirstTimeFlowDone)
            {
                PlayerData.gamePhase = 30;
                PlayerData.FirstTimeFlowStarted = new DateTime(2017,1,1);
            }
            else
            {
                SingletonBase<GameManager>.instance.PlayerData.ShownBobbleheadMessages = new SerializableDictionary<int,int>();
                SingletonBase<GameManager>.Instance.PlayerData.ShownBobbleheadMessages.Add(1,1);
            }
        }

		if ( SaveFileVersionIsOlderThan ("2.0.3") ){
			if (PlayerData.gamePhase < 30){
				PlayerData.gamePhase = 18;//Phase 18 is first time football result
			}
		}

		if ( SaveFileVersionIsOlderThan ("2.1.0") ) {
			PlayerData.PurchasedProducts = new SKUDataObject[] {};
			PlayerData.MaxTickets = 10;
		}

        if (SaveFileVersionIsOlderThan("2.2.0"))
        {
            PlayerData.notificationIDs = new SerializableDictionary<string, int>()
            {
                {"Any", 0},
                {"Challenge", 0},
                {"Season", 0},
                {"DailyTrial", 0},
            };

            PlayerData.notificationStatus = new SerializableDictionary<string, int>()
            {{"Any", 0},
                {"Challenge", 0},
                {"Season", 0},
                {"DailyTrial", 0},
            };
        }

        if (SaveFileVersionIsOlderThan("2.3.0"))
        {
            PlayerData.seenCars = new List<int>() { 5 };
        }

        if (SaveFileVersionIsOlderThan("2.3.0"))
        {
            PlayerData.TimedBundleSeen = new SerializableDictionary<string, System.DateTime>();
        }

        // Unlike fresh creation, this keeps existing collections and overwrites any existing P1
        // and P2 outfit with the default or upgraded one built from the player's current stat
        // levels.
        if (SaveFileVersionIsOlderThan("2.4.0"))
        {
            if (PlayerData.CustomOutfits == null)
            {
                PlayerData.CustomOutfits = new SerializableDictionary<string, SportsCustomOutfit>();
            }
            if (PlayerData.UnlockedParts == null)
            {
                PlayerData.UnlockedParts = new SerializableSet<string>();
            }
            foreach (CarID id in System.Enum.GetValues(typeof(CarID)))
            {
                foreach (SkinGroups group in System.Enum.GetValues(typeof(SkinGroups)))
                {

                    PlayerData.UnlockedParts.Add("Default" + id.ToString() + "Skin" + group.ToString());
                    PlayerData.UnlockedParts.Add("Red" + id.ToString() + "Skin" + group.ToString());
                }
            }

            for (int i = 0; i < StaticDataObjects.Cars.Length; i++)
            {

                string key = (CarID)(i + 1) + "P1";
                string key2 = (CarID)(i + 1) + "P2";
                SportsCustomOutfit value = new SportsCustomOutfit();
                SportsCustomOutfit value2 = new SportsCustomOutfit();
                value.character = (CarID)(i + 1);
                value2.character = (CarID)(i + 1);
                value.SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>();
                value2.SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>();

                foreach (SkinGroups group in System.Enum.GetValues(typeof(SkinGroups)))
                {
                    value.SkinsetGroupToSkinsetID.Add(group, "Default" + (CarID)(i + 1) + "Skin");
                    value2.SkinsetGroupToSkinsetID.Add(group, "Red" + (CarID)(i + 1) + "Skin");
                }


                if (PlayerData.handlingLevels != null && PlayerData.handlingLevels.ContainsKey(i) &&
                    PlayerData.handlingLevels[i] >= StaticDataObjects.Cars[i].maxHandlingLevel * 0.5f)
                {
                    PlayerData.UnlockedParts.Add("Upgraded" + (CarID)(i + 1) + "Skin" + SkinGroups.Effects.ToString());
                    PlayerData.UnlockedParts.Add("UpgradedRed" + (CarID)(i + 1) + "Skin" + SkinGroups.Effects.ToString());
                    value.SkinsetGroupToSkinsetID[SkinGroups.Effects] = "Upgraded" + (CarID)(i + 1) + "Skin";
                    value2.SkinsetGroupToSkinsetID[SkinGroups.Effects] = "UpgradedRed" + (CarID)(i + 1) + "Skin";
                }
                if (PlayerData.massLevels != null && PlayerData.massLevels.ContainsKey(i) &&
                    PlayerData.massLevels[i] >= StaticDataObjects.Cars[i].maxDensityLevel * 0.5f)
                {
                    PlayerData.UnlockedParts.Add("Upgraded" + (CarID)(i + 1) + "Skin" + SkinGroups.Car.ToString());
                    PlayerData.UnlockedParts.Add("UpgradedRed" + (CarID)(i + 1) + "Skin" + SkinGroups.Car.ToString());
                    value.SkinsetGroupToSkinsetID[SkinGroups.Car] = "Upgraded" + (CarID)(i + 1) + "Skin";
                    value2.SkinsetGroupToSkinsetID[SkinGroups.Car] = "UpgradedRed" + (CarID)(i + 1) + "Skin";
                }
                if (PlayerData.accelerationLevels != null && PlayerData.accelerationLevels.ContainsKey(i) &&
                    PlayerData.accelerationLevels[i] >= StaticDataObjects.Cars[i].maxVelocityLevel * 0.5f)
                {
                    PlayerData.UnlockedParts.Add("Upgraded" + (CarID)(i + 1) + "Skin" + SkinGroups.Helmet.ToString());
                    PlayerData.UnlockedParts.Add("UpgradedRed" + (CarID)(i + 1) + "Skin" + SkinGroups.Helmet.ToString());
                    value.SkinsetGroupToSkinsetID[SkinGroups.Helmet] = "Upgraded" + (CarID)(i + 1) + "Skin";
                    value2.SkinsetGroupToSkinsetID[SkinGroups.Helmet] = "UpgradedRed" + (CarID)(i + 1) + "Skin";
                }

                // The key check lets this replace an outfit saved earlier instead of throwing as
                // Add would.
                if (!SingletonBase<GameManager>.instance.PlayerData.CustomOutfits.ContainsKey(key))
                {
                    
                    SingletonBase<GameManager>.instance.PlayerData.CustomOutfits.Add(key, value);
                }
                else
                {
                    
                    SingletonBase<GameManager>.instance.PlayerData.CustomOutfits[key] = value;
                }
                if (!SingletonBase<GameManager>.instance.PlayerData.CustomOutfits.ContainsKey(key2))
                {

                    SingletonBase<GameManager>.instance.PlayerData.CustomOutfits.Add(key2, value2);
                }
                else
                {

                    SingletonBase<GameManager>.instance.PlayerData.CustomOutfits[key2] = value2;
                }
            }
        }

        if (SaveFileVersionIsOlderThan("2.5.0"))
        {
            PlayerData.pendingCoins = 0;
            PlayerData.superSoccerStreak = 0;
        }
        
        if ( SaveFileVersionIsOlderThan ("2.9.0") ){
            PlayerData.starterPackSpecialOfferShown = false;
            PlayerData.firstWinOfTheDayClaimed = DateTime.MinValue;
        }
        
        if ( SaveFileVersionIsOlderThan ("2.11.0") ){
            PlayerData.pendingNotices = new List<string>();
        }

        if (SaveFileVersionIsOlderThan("2.12.0"))
        {
            PlayerData.tournamentMatchData = new TournamentMatchData[] {};
            PlayerData.tournamentPlayerData = new TournamentPlayerData[] {};
			PlayerData.tournamentRound = 1;
			PlayerData.pendingTournamentMatchResult = 0;
			
            PlayerData.seasonPrizePoints = new SerializableDictionary<string,int>();
            PlayerData.prizesGiven = new SerializableDictionary<string,string>();
            PlayerData.tiersOpened = new SerializableDictionary<int,string>();

            PlayerData.freeSpins = 0;

            PlayerData.energy = 0;
            PlayerData.maxEnergy = 100;
            
            PlayerData.lastEnergyGiven = DateTime.MinValue;

			PlayerData.SportsStatistics = new SportsStatistics();

			PlayerData.SportsStatistics.seasonRank = new SerializableDictionary<string,int>();
			PlayerData.SportsStatistics.seasonWins = new SerializableDictionary<string,int>();
			PlayerData.SportsStatistics.seasonTrophies = new SerializableDictionary<string,int>();
			PlayerData.SportsStatistics.CurrentTournamentRoundsWon = new SerializableDictionary<int,int>();
			PlayerData.SportsStatistics.CurrentTournamentRoundsLost = new SerializableDictionary<int,int>();
			PlayerData.SportsStatistics.CurrentTournamentRoundsStarted = new SerializableDictionary<int,int>();
			PlayerData.SportsStatistics.CurrentTournamentsWon = 0;
			
			PlayerData.SportsStatistics.TotalTournamentRoundsWon = new SerializableDictionary<int,int>();
			PlayerData.SportsStatistics.TotalTournamentRoundsLost = new SerializableDictionary<int,int>();
			PlayerData.SportsStatistics.TotalTournamentRoundsStarted = new SerializableDictionary<int,int>();
			PlayerData.SportsStatistics.TotalTournamentsWon = 0;
			
			PlayerData.AIDifficultyTournament = 2000;
        }

		if (SaveFileVersionIsOlderThan ("2.13.0")) {

			PlayerData.BoosterTimes = new SerializableDictionary<string,DateTime>();
			// SportsStatistics must already exist here; it comes from the save file or from the
			// 2.12.0 block above.
			PlayerData.SportsStatistics.BoostersGained = new SerializableDictionary<string,int>();
			PlayerData.ActiveBoosters = new SerializableDictionary<string,int>();

			PlayerData.LastChanceUsed = 0;
		}

		if ( SaveFileVersionIsOlderThan("2.16.0") ){
			PlayerData.sessionNumber = 0;
		}

		if (SaveFileVersionIsOlderThan ("2.17.0")) {

			PlayerData.CompletedTutorials = new SerializableSet<string>();

			PlayerData.FlagVariables = new SerializableDictionary<string, bool>();
			PlayerData.StringVariables = new SerializableDictionary<string, string>();
		}


		// Any version difference adds the notice, including a save written by a newer build than
		// the current one.
		if ( PlayerData.saveVersion != CurrentBundleVersion.version ){

			SingletonBase<GameManager>.Instance.PlayerData.pendingNotices.Add ("new_season_started");

		}

		// Ensures the four collections read by GetFlag, GetString, GetInt and their setters exist,
		// including IntVariables, which no migration block creates.
		CheckNulls();

        // Save game data
        PlayerData.saveVersion = CurrentBundleVersion.version;
        SingletonBase<GameManager>.Instance.SaveGame();

        Debug.Log("Saving player version: " + PlayerData.saveVersion);
    }

	/// <summary>
	/// A key that was never set reads as false, the same as one stored as false.
	/// </summary>
	public bool GetFlag( string key ){
	
		if ( PlayerData.FlagVariables.ContainsKey( key ) ){
			return PlayerData.FlagVariables [key];
		}
		

		
		return false;
	}

	/// <summary>
	/// Uses the enum member's name as the key, so the enum and string overloads share one storage
	/// slot.
	/// </summary>
	public bool GetFlag( DatabaseVariables.VariableFlag key ){
		return GetFlag( key.ToString() );
	}
	
	/// <summary>
	/// Adds or replaces the value, then flags a save; many calls in a row still lead to a single
	/// write by the save loop.
	/// </summary>
	public void SetFlag( string key, bool value ){
	
		if ( PlayerData.FlagVariables.ContainsKey( key ) == false ){
			PlayerData.FlagVariables.Add (key, value);
		} else {
			PlayerData.FlagVariables[key] = value;
		}
		
		SaveGame();

	}

	public void SetFlag( DatabaseVariables.VariableFlag key, bool value ){
		SetFlag(key.ToString(), value);
	}

	public void SetString( string key, string value ){
		if ( PlayerData.StringVariables.ContainsKey( key ) == false ){
			PlayerData.StringVariables.Add (key, value);
		} else {
			PlayerData.StringVariables[key] = value;
		}
        
		SaveGame();
	}

	public void SetString( DatabaseVariables.VariableString key, string value ){
		SetString( key.ToString(), value );
	}

	/// <summary>
	/// Returns null for a key that was never set.
	/// </summary>
	public string GetString( string key ){

		if ( PlayerData.StringVariables.ContainsKey( key ) ){
			return PlayerData.StringVariables[key];
		}

		return null;
	}
	
	public string GetString( DatabaseVariables.VariableString key ){
		return GetString( key.ToString() );
	}
	/// <summary>
	/// Returns 0 for a key that was never set, so a missing key cannot be told apart from a stored
	/// 0.
	/// </summary>
	public int GetInt( string key ){
		
		if ( PlayerData.IntVariables.ContainsKey( key ) ){
			return PlayerData.IntVariables[key];
		}
		
		return 0; // hey, at least it's not null
	}
	
	public int GetInt( DatabaseVariables.VariableInt key ){
		return GetInt( key.ToString() );
	}
	
	public void SetInt( string key, int value ){
		if ( PlayerData.IntVariables.ContainsKey( key ) == false ){
			PlayerData.IntVariables.Add (key, value);
		} else {
			PlayerData.IntVariables[key] = value;
		}
		
		SaveGame();
	}
	
	public void SetInt( DatabaseVariables.VariableInt key, int value ){
		SetInt( key.ToString(), value );
	}

	/// <summary>
	/// Creates any of the four variable collections that are still null after loading or migration.
	/// </summary>
	void CheckNulls(){
		if ( PlayerData.CompletedTutorials == null ){
			PlayerData.CompletedTutorials = new SerializableSet<string> ();
		}
		if ( PlayerData.FlagVariables == null ){
			PlayerData.FlagVariables = new SerializableDictionary<string, bool>();
		}
		if ( PlayerData.StringVariables == null ){
			PlayerData.StringVariables = new SerializableDictionary<string, string>();
		}
		if ( PlayerData.IntVariables == null ){
			PlayerData.IntVariables = new SerializableDictionary<string, int>();
		}
	}

    /// <summary>
    /// Compares up to three numeric segments in order; missing segments count as 0 and extra ones
    /// are ignored. Segments are compared as numbers, so "1.9.0" is older than "1.10.0", and "2" is
    /// older than "2.0.1" because it reads as 2.0.0. A non-numeric segment makes int.Parse throw
    /// FormatException.
    /// </summary>
    public static bool VersionIsOlderThan(string testVersion, string olderThanVersion)
    {
        if (testVersion == null) return true; // the save file version is too old to have the version variable
        if (olderThanVersion == null) return false;

        string[] testVersionSegments = testVersion.Split('.');
        int test0 = testVersionSegments.Length > 0 ? int.Parse(testVersionSegments[0]) : 0;
        int test1 = testVersionSegments.Length > 1 ? int.Parse(testVersionSegments[1]) : 0;
        int test2 = testVersionSegments.Length > 2 ? int.Parse(testVersionSegments[2]) : 0;

        string[] olderSegments = olderThanVersion.Split('.');
        int older0 = olderSegments.Length > 0 ? int.Parse(olderSegments[0]) : 0;
        int older1 = olderSegments.Length > 1 ? int.Parse(olderSegments[1]) : 0;
        int older2 = olderSegments.Length > 2 ? int.Parse(olderSegments[2]) : 0;

        // Major revision change
        if (test0 < older0)
            return true;

        // Minor revision change
        if (test0 == older0 && test1 < older1)
            return true;

        // Revision patch change
        if (test0 == older0 && test1 == older1 && test2 < older2)
            return true;

        return false;
    }

    /// <summary>
    /// A save with no version string counts as older than every threshold, so it runs every
    /// migration block.
    /// </summary>
    bool SaveFileVersionIsOlderThan(string testVersion)
    {
        if (PlayerData.saveVersion == null) return true; // the save file version is too old to have the version variable
        var compare = CompareVersion(PlayerData.saveVersion, testVersion);
        return compare < 0;
    }

    /// <summary>
    /// Returns -1, 0 or 1 like a comparer. "1.2.3" against "1.2.4" gives -1, "2.0" against "2.0.0"
    /// gives 0 because the missing patch counts as 0, and "1.10.0" against "1.9.5" gives 1. A null
    /// first argument throws, which SaveFileVersionIsOlderThan prevents.
    /// </summary>
    public int CompareVersion(string myVersion, string versionToCompare)
    {
        // PlayerData.saveVersion = 1.2.3
        // testVersion            = 1.2.4
        // result =               -1

        // Break save file version apart into its three sections
        string[] saveFileVersionSegments = myVersion.Split('.');
        int saveMajor = saveFileVersionSegments.Length > 0 ? int.Parse(saveFileVersionSegments[0]) : 0;
        int saveMinor = saveFileVersionSegments.Length > 1 ? int.Parse(saveFileVersionSegments[1]) : 0;
        int savePatch = saveFileVersionSegments.Length > 2 ? int.Parse(saveFileVersionSegments[2]) : 0;

        // Break testVersion version apart into its three sections
        string[] testVersionSegments = versionToCompare.Split('.');
        int testMajor = testVersionSegments.Length > 0 ? int.Parse(testVersionSegments[0]) : 0;
        int testMinor = testVersionSegments.Length > 1 ? int.Parse(testVersionSegments[1]) : 0;
        int testPatch = testVersionSegments.Length > 2 ? int.Parse(testVersionSegments[2]) : 0;

        // Major revision change
        if (saveMajor < testMajor)
            return -1;

        // Minor revision change
        if (saveMajor == testMajor && saveMinor < testMinor)
            return -1;

        //Revision patch change
        if (saveMajor == testMajor && saveMinor == testMinor && savePatch < testPatch)
            return -1;

        if (saveMajor == testMajor && saveMinor == testMinor && savePatch == testPatch)
            return 0;

        return 1; // My version is greater
    }

    private static bool IsVersionStringValid(string version)
    {
        string[] segs = version.Split('.');
        if ( segs.Length < 1 || segs.Length > 3)
        {
            return false;
        }

        for (int i = 0; i < segs.Length; i++)
        {
            try
            {
                int.Parse(segs[i]);
            }
            catch (System.Exception)
            {
                Debug.LogError("Invalid version string");
                return false;
            }
        }
        return true;
    }

    public int[] HashSetToIntArray(HashSet<int> hashSet)
    {
        // The array follows the set's enumeration order; it is not sorted.
        int[] arrayToSave = new int[hashSet.Count];
        hashSet.CopyTo(arrayToSave);
        return arrayToSave;
    }

    public void SaveGame()
	{
		// Calls made between two ticks of SaveGameCoroutine collapse into one file write.
		saveGameCalled = true;
    }

    /// <summary>
    /// First adds the play time since the last save in hours, for example 900 seconds adds 0.25,
    /// and moves the mark forward so the same time is never counted twice. FileMode.Create
    /// truncates the old file before writing. Only access and I/O errors are caught, and the dirty
    /// flag is cleared afterwards either way, so a caught failure is not retried until SaveGame is
    /// called again.
    /// </summary>
    public void SaveGameNow()
	{
		// save play time so far
		var playTimeSinceLastSave = Time.time - lastPlaySessionTimeUpdate;
		PlayerData.statistics.TotalPlayTimeHours += (playTimeSinceLastSave / 3600.0f);
		lastPlaySessionTimeUpdate = Time.time;

		try
		{
			// save game
			var bf = new BinaryFormatter();

			FileStream fs = new FileStream(Application.persistentDataPath + "/" + saveFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, true); // async write
			bf.Serialize(fs, PlayerData);
			fs.Close();
			// Log the path of the save file save data location
			if (Debug.isDebugBuild)
			{
				Debug.Log("Data saved at: " + Application.persistentDataPath + "/" + saveFileName);
			}
		}
		catch (UnauthorizedAccessException e)
		{
			Debug.LogError("Save error: " + e.Message);
		}
		catch (IOException e)
		{
			Debug.LogError("Save I/O error: " + e.Message);
		}

		saveGameCalled = false;
	}

    /// <summary>
    /// A backup named backup1 is made only when none exists, so it keeps the first save file seen
    /// rather than the latest. If deserialization throws, the error is logged and PlayerData stays
    /// null, which makes Init build fresh data that later overwrites the save file; the backup copy
    /// remains.
    /// </summary>
    protected void LoadGame()
	{


		// check if file exists
		if(File.Exists(Application.persistentDataPath + "/" + saveFileName))
		{
			newSaveFileAvailable = true;
			//Saving a backup of the save data.
			if ( File.Exists(Application.persistentDataPath + "/" + "backup1") == false ){
				try{
					File.Copy( (Application.persistentDataPath + "/" + saveFileName),(Application.persistentDataPath + "/" + "backup1"));
				}catch (System.Exception){
					Debug.LogError("Save file backup failed");
				}
			} 

			// load save data file
			var bf = new Utils.Binary.AheadBinaryFormatter ();
			var fs = File.Open(Application.persistentDataPath + "/" + saveFileName, FileMode.Open);

			try
			{
				PlayerData = (PlayerDataObject)bf.Deserialize(fs);
			}
			catch (System.Exception e)
			{
				Debug.LogError("Save file load failed: " + e.Message);
			}
			finally
			{
				fs.Close();
			}
		}

		if(!newSaveFileAvailable)
		{
			Debug.Log("No save file found at: " + Application.persistentDataPath + "/");
		}
	}

	/// <summary>
	/// Replaces the whole player data object with defaults and flags a save; FirstRun and
	/// firstTimeInMainMenu are left as they are.
	/// </summary>
	public void ClearPlayerData()
	{
		Debug.Log("Clearing Player Data");
		// Re-create a new PlayerData object
		CreateEmptyPlayerData();

	}

	/// <summary>
	/// Needs the two lookup dictionaries to exist, which Init ensures; duplicate ids in the static
	/// data make Dictionary.Add throw ArgumentException.
	/// </summary>
	public void LoadData()
	{
		// car data
		StaticDataObjects.LoadCarData();
		StaticDataObjects.LoadLevelData();

		foreach (CarBehavior car in StaticDataObjects.Cars)
		{
			_carDictionary.Add(car.id, car);
		}

		foreach (var level in StaticDataObjects.Levels)
		{
			_levelDictionary.Add(level.id, level);
		}

		// purge unused assets
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Collects depth first: the components on tr itself, then each child's whole subtree in child
	/// order.
	/// </summary>
	public static List<T> GetAllComponentRecursively<T>(Transform tr)
	{
		List<T> res = new List<T>();

		var componentsInTr = tr.GetComponents<T>();
		if (componentsInTr != null)
			res.AddRange(componentsInTr);
		
		foreach (var c in tr)
		{
			res.AddRange(GetAllComponentRecursively<T>((Transform)c));
		}
		
		
		return res;
	}
	
	/// <summary>
	/// Find only looks at direct children, and the recursion reaches deeper levels. Object.Destroy
	/// is deferred to the end of the frame, so the destroyed child is still visited by the loop
	/// below.
	/// </summary>
	public static void RemoveAllDefaultRenderers(Transform tr)
	{
		var defaultRenderer = tr.Find("DefaultRenderer");
		if (defaultRenderer != null)
		{
			UnityEngine.Object.Destroy(defaultRenderer.gameObject);
		}
		
		foreach (Transform c in tr)
		{
			RemoveAllDefaultRenderers(c);
		}
	}

	/// <summary>
	/// Instantiates the thumbnail prefab from Resources, for example id 5 loads
	/// "CarThumbnailsGenerated/Car5". Red thumbnails are mirrored, then the skin is chosen in
	/// priority order: a given outfit, or one looked up from skinID, then a given upgrade list,
	/// then the player's saved outfit. Finally every sprite renderer gets the requested layer,
	/// sorting and mask settings.
	/// </summary>
	public GameObject GetThumbnail(int id, bool blue, int ai = -1, List<SkinGroups> giveTheseUpgrades = null, bool darken = false, 
		SportsCustomOutfit outfitToLoad = null, string skinID = "", bool visibleInsideMask = true, string sortingLayerName = "UI",int sortingOrder = 0){
		GameObject thumbnail = null;
		
		thumbnail = GameObject.Instantiate (Resources.Load ("CarThumbnailsGenerated/Car"+id), Vector3.zero, Quaternion.identity) as GameObject;
			
		if ( blue == false ){
			// Mirrors each top-level child about the vertical axis: children tagged DontFlip are
			// left alone, non-Prop children get a negated x scale and negated y and z rotation
			// components, and every remaining child gets a negated x position.
			foreach (Transform car in thumbnail.transform ){
				if ( car.CompareTag("DontFlip") ){
						continue; // don't waste time unless we have to
					}
				
				if ( car.CompareTag("Prop") == false ){
					car.transform.localScale = new Vector3 (-car.transform.localScale.x, car.transform.localScale.y,1);
					car.transform.localRotation = new Quaternion ( car.transform.localRotation.x, -car.transform.localRotation.y,
						-car.transform.localRotation.z, car.transform.localRotation.w);
				}
				
				var tempPos = car.transform.localPosition;
				
				car.transform.localPosition = new Vector3 ( -tempPos.x, tempPos.y, tempPos.z);
					
				// GetComponentsInChildren includes the transform it is called on, so each
				// grandchild and all its descendants are flipped too; Turret-tagged ones keep
				// their x position. The z scale is forced to 1 throughout.
				foreach (Transform subTransform in car ){
					var trs = subTransform.GetComponentsInChildren< Transform > ();
					for ( int i = 0; i < trs.Length ; ++i ) {
						trs [i].localScale = new Vector3 ( -trs[i].localScale.x, trs[i].localScale.y, 1 );
						trs [i].localRotation = new Quaternion ( trs[i].localRotation.x,  -trs[i].localRotation.y, -trs[i].localRotation.z, trs[i].localRotation.w );
						if ( trs [i].CompareTag("Turret") == false ){ // hack to fix turret rotation flips visually
							trs [i].localPosition = new Vector3 (-trs[i].localPosition.x, trs[i].localPosition.y, trs[i].localPosition.z ); // mirror position
						}
					}
				}
			}
		}

		// A skin id is only resolved into an outfit when the caller did not pass one.
		if ( skinID != string.Empty && outfitToLoad == null ){
			outfitToLoad = SingletonBase<SkinManager>.Instance.GetOutfitBySkinID(skinID, (CarID)id, blue);
		}

		//If we Supply an outfit, we use that instead of the upgrade values in playerdata
		if ( outfitToLoad != null) {
			SingletonBase<SkinManager>.Instance.LoadOutfit(outfitToLoad, thumbnail.GetComponent<CarSkinAnchors>());

			// With an explicit outfit, darkening applies only to the groups named in
			// giveTheseUpgrades; multiplying by 0.25 grey dims those sprites to a quarter of their
			// brightness.
			if (giveTheseUpgrades != null && darken )
			{
				foreach (SkinGroups skinGroup in giveTheseUpgrades)
				{
					if (giveTheseUpgrades.Contains(skinGroup))
					{
						var rendercollections = SingletonBase<SkinManager>.Instance.GetRenderersForGroup(thumbnail.GetComponent<CarSkinAnchors>(), skinGroup, (CarID)id);
						foreach (var colletion in rendercollections)
						{
							colletion.color = new Color(0.25f, 0.25f, 0.25f);
						}
					}
				}
			}
			
		} else if ( giveTheseUpgrades != null) { // We manually suppply none to all upgrade levels, loading the curreny outfit with all of the non-upgraded parts
			// Starts with the three upgradable groups, Car, Effects and Helmet; each group named
			// in giveTheseUpgrades is moved to the upgraded skinset and removed from this list, so
			// what remains are the groups still lacking an upgrade.
			var allUpgrades = new List<SkinGroups>(); // A list of all skin grops that can be upgraded in this way
			allUpgrades.Add(SkinGroups.Car);
			allUpgrades.Add( SkinGroups.Effects);
			allUpgrades.Add( SkinGroups.Helmet);
			
			SportsCustomOutfit outfit = SingletonBase<SkinManager>.instance.GetCustomOufit((CarID) id, blue );
			
			// Blue gives "Upgraded" plus the character name plus "Skin"; red inserts "Red" after
			// "Upgraded", matching the part names unlocked in CreateEmptyPlayerData.
			string skinsetID = "Upgraded"+(blue?string.Empty:"Red")+outfit.character.ToString()+"Skin";
			
			foreach (SkinGroups skinGroup in giveTheseUpgrades){
				outfit.SkinsetGroupToSkinsetID[skinGroup] = skinsetID;
				allUpgrades.Remove(skinGroup); // All upgrades save thus left behind have no upgrade, and will we darkened if that is necessary
			}

			SingletonBase<SkinManager>.instance.LoadOutfit(outfit, thumbnail.GetComponent<CarSkinAnchors>() ); // Loads al upgraded parts, as we turned the giveTheseUpgrades list into the outfit's section
			
			if (darken)
			{
				foreach (SkinGroups skinGroup in allUpgrades) 
				{
					var rendercollections = SingletonBase<SkinManager>.Instance.GetRenderersForGroup(thumbnail.GetComponent<CarSkinAnchors>(), skinGroup, (CarID) id ); 
					foreach (var colletion in rendercollections )
					{
						colletion.color = new Color(0.25f, 0.25f, 0.25f);
					}
				}
			}
		} else { // Load Default Outfit
			
			SingletonBase<SkinManager>.Instance.LoadCustomOutfit( thumbnail.GetComponent<CarSkinAnchors>(), id, blue);
			
		}

		// sortingOrder is added to each renderer's own order, so the parts keep their stacking:
		// parts at 0, 1 and 2 with an offset of 10 end up at 10, 11 and 12. The layer name is also
		// used as the GameObject layer.
		var spriteRenderers = GetAllComponentRecursively<SpriteRenderer>(thumbnail.transform );
			
		foreach (var spriteRenderer in spriteRenderers )
		{
			spriteRenderer.gameObject.layer = LayerMask.NameToLayer(sortingLayerName);
			spriteRenderer.sortingLayerName = sortingLayerName;
			spriteRenderer.sortingOrder += sortingOrder;
			if ( visibleInsideMask ){
				spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
			} else {
				spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
			}
			
			// With no upgrade list, darken dims the whole thumbnail; with a list, only the chosen
			// groups were dimmed above.
			if ( darken && giveTheseUpgrades == null ){
				spriteRenderer.color = new Color(0.25f,0.25f,0.25f);
			}

		}
		
		return thumbnail;
	}

	// time
	public DateTime GetServerTime()
    {
        // Delegates to TimeManager.instance, so it throws NullReferenceException when no
        // TimeManager exists; TimeManagerAvailable tests for that.
        return TimeManager.instance.GetServerTime();
    }

    public bool TimeManagerAvailable()
    {
        return TimeManager.instance != null;
    }
			

	/// <summary>
	/// In debug builds a hand-set currentTime is returned when its day, month and year all differ
	/// from the checked values; every other case uses TimeManager's server-or-device time.
	/// </summary>
	public System.DateTime GetServerOrDeviceTime()
	{
        if (Debug.isDebugBuild && 
			SingletonBase<GameManager>.instance.currentTime.Day != 1 && 
			SingletonBase<GameManager>.instance.currentTime.Month != 1 &&
			SingletonBase<GameManager>.instance.currentTime.Year != 2017 )
        {
            return SingletonBase<GameManager>.instance.currentTime;
        }
        return TimeManager.Instance.GetServerOrDeviceTime();
	}


	// Koth Highscores
	public int GetKothHighScoreForLevel( int levelID ) 
	{
		return 0;
	}

	public void SetKothHighScoreForLevel( int levelID, int newHighScore )
	{
	}
	
	// Player Data/Shared Purchase Info

	public void AddItemToPlayersCollection(ItemType itemType, int itemID, bool syncToPlayfab = false)
	{
		// Only cars and levels are stored; any other item type returns without flagging a save.
		// Adding an id already owned leaves the set unchanged.
		switch (itemType)
		{
			case ItemType.Car:
                PlayerData.openCarIds.Add(itemID);
				break;
			case ItemType.Level:
				PlayerData.openLevelIds.Add(itemID);
				break;
			default:
				return;
		}
		SaveGame();
	}


	public SaleIAP GetSaleIapObject()
	{
		return null;
	}

	public DailyReward GetDailyRewardObject()
	{
		return null;
	}

	public int GetRewardMultiplier()
	{
		int mult = 1;
		return mult;
	}

	public RoundSettings GetCurrentRoundSettings()
	{
		return new RoundSettings ();
	}
	
	private void SetMatchSettings()
	{
	}
	
	public HashSet<int> GetAllUnlockableItems(ItemType itemType, UnlockedBy unlockedBy)
	{
		// Returns the ids of static cars or levels unlocked by the given method; any other item
		// type gives an empty set.
		var items = new HashSet<int>();
		int count;
		switch (itemType)
		{
			case ItemType.Car:
				count = StaticDataObjects.Cars.Length;
				for (int i = 0; i < count; i++)
				{
					if (StaticDataObjects.Cars[i].unlockedBy == unlockedBy)
					{
						items.Add(StaticDataObjects.Cars[i].id);
					}
				}
				break;
			case ItemType.Level:
				count = StaticDataObjects.Levels.Length;
				for (int i = 0; i < count; i++)
				{
					if (StaticDataObjects.Levels[i].unlockedBy == unlockedBy)
					{
						items.Add(StaticDataObjects.Levels[i].id);
					}
				}
				break;
		}
		return items;
	}
	
	public HashSet<int> GetUnlockedItems(ItemType itemType, UnlockedBy unlockedBy)
	{
		// Keeps only the ids the player owns: unlockable ids 3, 4 and 7 with owned ids 1, 3 and 7
		// give 3 and 7.
		var allUnlockableItems = GetAllUnlockableItems(itemType, unlockedBy);
		switch (itemType)
		{
			case ItemType.Car:
				allUnlockableItems.IntersectWith(PlayerData.openCarIds);
				break;
			case ItemType.Level:
				allUnlockableItems.IntersectWith(PlayerData.openLevelIds);
				break;
		}
		return allUnlockableItems;
	}
	
	public HashSet<int> GetLockedItems(ItemType itemType, UnlockedBy unlockedBy)
	{
		// The complement of GetUnlockedItems for the same inputs: in the example there, only 4 is
		// left.
		var lockedItems = new HashSet<int>();
		int count;
		switch (itemType)
		{
			case ItemType.Car:
				count = StaticDataObjects.Cars.Length;
				for (int i = 0; i < count; i++)
				{
					if (StaticDataObjects.Cars[i].unlockedBy == unlockedBy)
					{
						lockedItems.Add(StaticDataObjects.Cars[i].id);
					}
				}
				lockedItems.ExceptWith(PlayerData.openCarIds);
				return lockedItems;
			case ItemType.Level:
				count = StaticDataObjects.Levels.Length;
				for (int i = 0; i < count; i++)
				{
					if (StaticDataObjects.Levels[i].unlockedBy == unlockedBy)
					{
						lockedItems.Add(StaticDataObjects.Levels[i].id);
					}
				}
				lockedItems.ExceptWith(PlayerData.openLevelIds);
				return lockedItems;
		}
		return lockedItems;
		
	}


	public CarBehavior GetCar(int carId)
	{
		return _carDictionary[carId];
	}

	public Arena GetLevel(int levelId)
	{
		return _levelDictionary[levelId];
	}

	public bool CheckAchievementCondition(AchievementConditionType achievementConditionType, int itemToTestAgainst, int valueToAchieve)
	{
		// Each condition is met once the statistic reaches the target value; unlisted condition
		// types always return false.
		switch (achievementConditionType)
		{
			case AchievementConditionType.FlawlessVictories:
				return PlayerData.statistics.FlawlessVictories >= valueToAchieve;
			case AchievementConditionType.GamesPlayed1PScore:
				return PlayerData.statistics.GamesPlayed1PScore >= valueToAchieve;
			case AchievementConditionType.GamesPlayed2PScore:
				return PlayerData.statistics.GamesPlayed2PScore >= valueToAchieve;
			case AchievementConditionType.MissionsCompleted:
				return PlayerData.statistics.MissionCompleted >= valueToAchieve;
		}
		return false;
	}
	
	public int MissingUpgradePointsForCar(int id)
	{
		// id is one-based and index id - 1 is used below. Missing stat levels count as 0 through
		// TryGetValue. Maximums of 5, 5 and 5 make 15; with 2 unspent points and levels 3, 4 and 1
		// the total is 10, so 5 points are missing.
		if ( StaticDataObjects.Cars.Length >= id )
		{
			int maxdenscar=StaticDataObjects.Cars[id-1].maxDensityLevel + StaticDataObjects.Cars[id-1].maxHandlingLevel + StaticDataObjects.Cars[id-1].maxVelocityLevel;
			int acc=0;
			SingletonBase<GameManager>.Instance.PlayerData.accelerationLevels.TryGetValue(id-1,out acc);
			int mass=0;
			SingletonBase<GameManager>.Instance.PlayerData.massLevels.TryGetValue(id-1,out mass);
			int hand=0;
			SingletonBase<GameManager>.Instance.PlayerData.handlingLevels.TryGetValue(id-1,out hand);
			int pointscar= SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints[id-1] + acc + mass + hand;
			
			return maxdenscar-pointscar;
		}
		return 0;
	}

    /// <summary>
    /// Collects the owned cars that are not fully upgraded and picks one of them at random.
    /// </summary>
    /// <returns>returns a car that is owned and not fully upgraded</returns>
    public int GetCharIdForUpgrades( int upgradesToGive, out int upgradesCanGive){
        
		// Considers only owned cars, car id i + 1 in openCarIds, whose unspent points plus stat
		// levels are below the summed maximums, and picks one at random. The offer is capped at
		// what that car still needs: asking for 10 when it needs 4 sets upgradesCanGive to 4. No
		// eligible car, or a request of 0, leaves upgradesCanGive at 0 and returns -1.
		int forgettingUpgrades = upgradesToGive;
		upgradesCanGive = upgradesToGive;
        List<int> idOfIncompleteCharacters = new List<int>();
        List<int> upgradesNeeded = new List<int>();

        for(int i = 0; i < StaticDataObjects.Cars.Length; i++)
        {
			
			int maxdenscar=StaticDataObjects.Cars[i].maxDensityLevel + StaticDataObjects.Cars[i].maxHandlingLevel + StaticDataObjects.Cars[i].maxVelocityLevel;
			int acc=0;
			SingletonBase<GameManager>.Instance.PlayerData.accelerationLevels.TryGetValue(i,out acc);
			int mass=0;
			SingletonBase<GameManager>.Instance.PlayerData.massLevels.TryGetValue(i,out mass);
			int hand=0;
			SingletonBase<GameManager>.Instance.PlayerData.handlingLevels.TryGetValue(i,out hand);
			int pointscar= SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints[i] + acc + mass + hand;
			
            if(pointscar < maxdenscar && SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(i+1)){
                idOfIncompleteCharacters.Add(i+1);
                upgradesNeeded.Add(maxdenscar - pointscar);
            }

        }

        int charId = -1;

        if(idOfIncompleteCharacters.Count > 0){
            int index = UnityEngine.Random.Range(0, idOfIncompleteCharacters.Count);
            charId = idOfIncompleteCharacters[index];

            // for future sanity
            if(forgettingUpgrades > upgradesNeeded[index])
            {
                
				upgradesCanGive = upgradesNeeded[index];
                        
            }

        }else{
            
			upgradesCanGive= 0;
        }

		if(upgradesCanGive == 0)
            return -1;

        return charId;


    }

	public void GotIncomeFromSource(int income, string source)
	{
		// The source is appended to the event name, so each income source becomes its own
		// analytics event.
		AnalyticsController.Event("Income from " + source, new string[]{"Income"}, new Dictionary<string, string>{{"value",""+income}});
	}

	public bool DeviceCanHandleFullScreenBlur()
	{
		return false;
	}

	public bool DeviceCanHandleNormalMaps()
	{
		return false;
	}

	public void StopEveryplayRecordingAfterDelay(float delay)
	{
		// Invoke finds the method by its name string, so renaming StopEveryplayRecording would
		// silently stop this call from reaching it.
		Invoke("StopEveryplayRecording", delay);
	}

	private void StopEveryplayRecording()
	{
	}


    /// <summary>
    /// A value type stored in the daStoreInfo field; other code sets its members through
    /// Instance.daStoreInfo directly, which works only because it is a field and not a property.
    /// </summary>
    public struct DAStoreInfo{
        public string currentStoreVersion;
        public bool updateAvailable;
    }

    /// <summary>
    /// OptionalField lets BinaryFormatter read older serialized data that lacks the three AI skin
    /// fields, leaving them at their defaults.
    /// </summary>
    [System.Serializable]
    public class MatchSettings
    {
        public GameMode gameMode;
        public bool demoMode;
        public int p1Car, p2Car;
        public int p1Helmet, p2Helmet;
        public bool p1AIOn, p2AIOn;
        public int level;

        public float ballScale;
        public float p1Scale;
        public float p2Scale;

        public float timer;
        public int aiDiff;
        public float suddenDeathTime;

        public bool scoreIsCollectable;

        public SpecialRules rules;

        [OptionalField]
        public string aiSkinHelmet = null;
        [OptionalField]
        public string aiSkinBody = null;
        [OptionalField]
        public string aiSkinTyre = null;
    }

    /// <summary>
    /// Replaced with a new instance on every Init.
    /// </summary>
    public class MultiplayerSettings
    {
        public Multiplayer player;
        public bool isHost;
        public int hostID;
        public MultiplayerMode multiplayerMode;
    }

	public enum GameType
	{
		OneVSOne,
		TwoVSTwo,
		Mission
	}

	public enum MultiplayerMode
	{
		Normal,
		Football
	}
    
/// <summary>
/// Scrapes the store listing for its published version: ThreadFunction downloads the page and
/// extracts the version, and OnFinished copies the result into GameManager.daStoreInfo.
/// </summary>
public class GetStoreVersion : ThreadedJob
{
    /// <summary>
    /// Starts at the current build's version, so a page without a version match never reports an
    /// update.
    /// </summary>
    string _storeVersion = CurrentBundleVersion.version;
    string _error = string.Empty;

    protected override void ThreadFunction()
    {
        System.Net.WebClient client = new System.Net.WebClient();
        string uri = "https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports&hl=en";
		
        string result;
        try
        {
            result = client.DownloadString(uri);
        }
        catch (System.Net.WebException)
        {
            _error = "Error downloading the resource: " + uri;
            return;
        }
        catch (System.NotSupportedException)
        {
            _error = "WebClient.DownloadString doesn't support calling simultaneously from multiple threads";
            return;
        }

        // Lazily captures the text after the softwareVersion marker up to the next '<'; Trim below
        // removes the spaces around it.
        System.Text.RegularExpressions.Regex myRegex = new System.Text.RegularExpressions.Regex("\"softwareVersion\">(.*?)<");
        System.Text.RegularExpressions.Match myMatch = myRegex.Match(result);

        if (myMatch.Success)
        {
            _storeVersion = myMatch.Groups[1].ToString();
            _storeVersion = _storeVersion.Trim();
        }
    }

    /// <summary>
    /// A download error is logged and nothing is stored. Otherwise the store version is recorded,
    /// and updateAvailable is only raised when that string is a valid version and the current build
    /// is older; Update then shows the dialog once and clears the flag.
    /// </summary>
    protected override void OnFinished()
    {
        if ( !_error.Equals(string.Empty) )
        {
            Debug.LogError (_error);
            return;
        }

        SingletonBase<GameManager>.Instance.daStoreInfo.currentStoreVersion = _storeVersion;

        if (IsVersionStringValid(_storeVersion) && VersionIsOlderThan (CurrentBundleVersion.version, _storeVersion)) {
            SingletonBase<GameManager>.Instance.daStoreInfo.updateAvailable = true;
        }
    }
    
}

	public int finishedNode = -1;

	public List<int> unlockableNodes = new List<int>();
    /// <summary>
    /// Country code from PlayerPrefs or the geolocation job; empty while unknown.
    /// </summary>
    string _countryCode = string.Empty;


    private IEnumerator CheckStoreForUpdates()
    {
        // Waits on the job through its WaitFor coroutine, so OnFinished runs before this coroutine
        // ends.
        GetStoreVersion getStoreVersionJob = new GetStoreVersion();
        getStoreVersionJob.Start();

		yield return StartCoroutine(getStoreVersionJob.WaitFor());
    }

    void OnDestroy()
    {
        Debug.LogWarning("Game manager is destroyed!");
    }
    
	

	public bool BuyCharacter(int id){
		
		
		// CHARACTERPRIZES is indexed by car id. With 500 coins and a price of 300 the purchase
		// succeeds and leaves 200; with too few coins it returns false and nothing changes.
		if ( PlayerData.coins >= DriveAheadStoreAssets.CHARACTERPRIZES[id]){
			PlayerData.coins -= DriveAheadStoreAssets.CHARACTERPRIZES[id];
			SingletonBase<GameManager>.Instance.PlayerData.openCarIds.UnionWith(new int[]{id});
			PlayerData.statistics.charactersUnlocked += 1;
			SAM.SetAchievementValue (SportsAchievementManager.AchievementType.UnlockCharacters, SingletonBase<GameManager>.Instance.PlayerData.statistics.charactersUnlocked);
			SaveGame ();
			SingletonBase<AnalyticsManager>.Instance.LogEventCoinsSpent("BoughtCharacter", GetCar(id).localizationKey, DriveAheadStoreAssets.CHARACTERPRIZES[id] );
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Unlocked_Directly);
			return true;
		} else
			return false;
	}

	public bool BuyLevel(int id){

        // Same flow as BuyCharacter, priced from LEVELPRICES indexed by level id, with no
        // statistic or achievement update.
        if (PlayerData.coins >= DriveAheadStoreAssets.LEVELPRICES[id])
		{
			PlayerData.coins -= DriveAheadStoreAssets.LEVELPRICES[id];
            SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.UnionWith(new int[] { id });
            SaveGame();
			SingletonBase<AnalyticsManager>.Instance.LogEventCoinsSpent("BoughtLevel", GetLevel(id).nameKey, DriveAheadStoreAssets.LEVELPRICES[id]);
		   DDSportsEventManager.AddSportsEvent(DDSportsEvents.Level_Unlocked_Directly);
			return true;
		}else
			return false;	
	}

    public GameObject BobbleHeadPrefab;
    public GameObject CreateBobbleHead(){
        // Instantiates the prefab with its own stored position and rotation and no parent.
        return GameObject.Instantiate(BobbleHeadPrefab);
    }

    private IEnumerator SaveGameCoroutine()
    {
        // Uses real time, so saving continues during slow motion or while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(2);

        while (true)
        {
			// Writes at most once per half second, however many SaveGame calls arrived since the
			// previous tick. Like any coroutine it stops if this GameObject is disabled or
			// destroyed.
			if (saveGameCalled)
			{
				SaveGameNow();
			}
			yield return new WaitForSecondsRealtime(0.5f);
        }
    }

    public void CheckReceipts()
    {
        // Delays the manual receipt check by one second; Invoke uses the method name, so it must
        // match CheckReceiptsNow.
        Invoke("CheckReceiptsNow", 1f);
    }

    private void CheckReceiptsNow()
    {
        SingletonBase<IAPManager>.Instance.ManualCheck();
    }

    public void SetDefaultFTFCardOrder()
    {

		// Default per-sport offsets are only stored when the player has none saved. The same
		// dictionary object is placed in both FirstTimeFlowTimesFromPlayfab and PlayerData, so
		// changing one changes the other. The carousel target is reset on every call.
		if (SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowTimes == null)
		{
			FirstTimeFlowTimesFromPlayfab = new SerializableDictionary<string,int>();

			FirstTimeFlowTimesFromPlayfab.Add("Football", 0);
			FirstTimeFlowTimesFromPlayfab.Add("AmericanFootball", 24);
			FirstTimeFlowTimesFromPlayfab.Add("Icehockey", 48);
			FirstTimeFlowTimesFromPlayfab.Add("Volleyball", 72);
			FirstTimeFlowTimesFromPlayfab.Add("MotorSports", 92);
			FirstTimeFlowTimesFromPlayfab.Add("Golf", 120);
			FirstTimeFlowTimesFromPlayfab.Add("Basketball", 144);

			if (SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowTimes == null){
				SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowTimes = FirstTimeFlowTimesFromPlayfab;
			}

		}
		
		SingletonBase<GameManager>.Instance.PlayerData.CarouselTarget = "Football";

    }
    

    void Update()
    {
		if ( hasBeenInit == false )
			return;

		// The flag is cleared before the dialog opens, so each detected update shows the dialog
		// only once per launch.
		if ( daStoreInfo.updateAvailable ){

			daStoreInfo.updateAvailable = false;

			UpdateAvailableDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<UpdateAvailableDialog>();
			dialog.Show ( CurrentBundleVersion.version + " → " + daStoreInfo.currentStoreVersion );

		}

		// prevent error spew as this loop watches externally managed variables
		if (PlayerData.askLogin != Social.localUser.authenticated && !loadingSocial) {
			// Copies the authentication state into askLogin and flags a save only when they differ
			// and no social login is in progress, so nothing is saved on ordinary frames.
			PlayerData.askLogin = Social.localUser.authenticated;
			SaveGame ();
		}

		// Mirrors TimeManager's online state every frame for other code to read.
		isOnline = TimeManager.Instance.IsOnline;
    }

    private IEnumerator CheckGeoLocation( float timeout )
    {
		// A code stored in PlayerPrefs by an earlier launch is reused without any network request.
		string countryCode = PlayerPrefs.GetString("countryCode");

        //If country code is already stored, we don't run geoIP again (countries don't change every launch)
		if (countryCode != null && countryCode.Equals(string.Empty) == false )
		{
			Debug.Log("Geolocation already exists, not checking again");
			_countryCode = countryCode;
			PlayerData.countryCode = _countryCode;
			yield break;
		}
		
		_countryCode = string.Empty;


		int rnd = UnityEngine.Random.Range(0,2); // Randomize between 2 sites to distribute load
		GetGeoLocation getLocationJob;

		// Randomly starts with one of two geolocation jobs. Each job is polled every frame for up
		// to timeout unscaled seconds; a success stores the code in PlayerPrefs and PlayerData and
		// ends the coroutine, while a failure or timeout moves on to the other job with a fresh
		// timeout.
		if (rnd == 0)
		{
			getLocationJob = new GetGeoLocationNekudo();
		}
		else
		{
			getLocationJob = new GetGeoLocationPetabyet();
		}

        getLocationJob.Start();         

		float timer = timeout;
        while ( timer > 0 )
        {
            if ( getLocationJob.JobDone )
            {

                if ( getLocationJob.Successful )
                {
                    _countryCode = getLocationJob.GetResult();
					
					PlayerPrefs.SetString( "countryCode", _countryCode );
					PlayerData.countryCode = _countryCode;

					Debug.Log("Geolocation job done, result: " + _countryCode);
					yield break;
                }
				
               
				Debug.Log("Geolocation job failed, error: " + getLocationJob.GetError());

                break;
            }
            timer -= Time.unscaledDeltaTime;
            yield return null;
        }


        // Second attempt with the job not tried first. If it also fails or times out, _countryCode
        // stays empty and PlayerData.countryCode is left as it was.
        if (rnd == 0)
        {
            getLocationJob = new GetGeoLocationPetabyet();
        }
        else
        {
            getLocationJob = new GetGeoLocationNekudo();
        }

        getLocationJob.Start();
	
		timer = timeout;

        while (timer > 0)
        {
            if (getLocationJob.JobDone)
            {
                if (getLocationJob.Successful)
                {
                    _countryCode = getLocationJob.GetResult();
					
					PlayerPrefs.SetString( "countryCode", _countryCode );
					PlayerData.countryCode = _countryCode;

					Debug.Log("Geolocation job done, result: " + _countryCode);
                    yield break;
                }

				Debug.Log("Geolocation job failed, error: " + getLocationJob.GetError());

                break;
            }
            timer -= Time.unscaledDeltaTime;
            yield return null;
        }
    }
	
	
	public static bool IsUserEUCitizen()
	{
		var EUCountryCodes = new List<string>{"BE", // Belgium
				"BG", // Bulgaria
				"CZ", // Czech Republic
				"DK", // Denmark
				"DE", // Germany
				"EE", // Estonia
				"IE", // Ireland
				"EL", // Greece
				"ES", // Spain
				"FR", // France
				"HR", // Croatia
				"IT", // Italy
				"CY", // Cyprus
				"LV", // Latvia
				"LT", // Lithuania
				"LU", // Luxembourg
				"HU", // Hungary
				"MT", // Malta
				"NL", // Netherlands 
				"AT", // Austria
				"PL", // Poland
				"PT", // Portugal
				"RO", // Romania
				"SI", // Slovenia
				"SK", // Slovakia
				"FI", // Finland
				"SE", // Sweden 
				"UK", // United Kingdom
				"IS", // Iceland
				"LI", // Liechtenstein
				"NO", // Norway
				"CH", // Switzerland
				"GB", // United Kingdom
				"IM", // Isle of Man
				"GR", // Greece
				"AD", // Andorra
				"ME", // Montenegro
				"BA", // Bosnia and Herzegovina
				"AL", // Albania
				"MC", // Monaco
				"JE", // Jersey
				"MK", // Macedonia
				"MD", // Moldova
				"RS", // Serbia
				"AX", // Aland Islands
				"FO", // Faroe Islands
				"GL", // Greenland
				"GG", // Guernsey
				"XK"  // Kosovo
		};
		
		// Reads PlayerPrefs rather than PlayerData, so it works before Init and uses whatever
		// CheckGeoLocation last stored.
		var userCountryCode = PlayerPrefs.GetString("countryCode");
		
		//If we don't have a valid country code, we make defensive assumptions
		if (userCountryCode == null || userCountryCode.Equals(string.Empty) )
		{
			return true; // If we don't know where he's from, we assume he's EU, that's the side it's better to err on
		}
		
		// Membership is an exact, case-sensitive match against the list, so a lower-case code such
		// as "de" returns false.
		var isEU = false;
		
		for (int i = 0; i < EUCountryCodes.Count; i++)
		{
			if (userCountryCode.Equals(EUCountryCodes[i]))
				isEU = true;
		}
		
		return isEU;
		
	}

    public void StartSloMo(float newSloMoTime = -1f)
    {
        // A request is ignored while slow motion is running or within the cooldown after the last
        // start; zero or a negative length selects the 0.3-second default inside SloMoRoutine.
        var proceed = (Time.time - _lastSloMo) > _sloMoCooldown;

        if (!_isSloMoing && proceed)
        {
            _lastSloMo = Time.time;
            StartCoroutine(SloMoRoutine(newSloMoTime));		
        }
    }

    IEnumerator SloMoRoutine(float newSlowMoTime = -1f)
    {
        // Eases timeScale from 0.1 back toward 1 along SlowmoEasing1 over the given unscaled
        // length. fixedDeltaTime is scaled by the same factor so physics keeps the same number of
        // steps per scaled second. At progress 1 the original timeScale and fixed step are
        // restored.
        _isSloMoing = true;
        var origTimeScale = Time.timeScale;
        var origFixedTime = Time.fixedDeltaTime;
        float timescaleSlowest = .1f;
        float timescaleNormal = 1.0f;
        float deltaTimeScale = timescaleNormal - timescaleSlowest;
        float time = 0;
        float maxTime = 1f;
        bool run = true;
        
        if (newSlowMoTime <= 0)
        {
            newSlowMoTime = _sloMoTime;
        }

        while (run)
        {
            // A timeScale of 0, for example from a pause, ends the run at once; the fixed step is
            // restored but timeScale is left at 0.
            if (Time.timeScale == 0)
            {
                Time.fixedDeltaTime = origFixedTime;
                _isSloMoing = false;
                yield break;
            }
            time += Time.unscaledDeltaTime;
            float progress = time / newSlowMoTime;
            // With a 0.3-second run, after 0.15 seconds progress is 0.5; if the curve gives 0.5
            // there, timeScale is 0.1 + 0.9 × 0.5 = 0.55.
            Time.timeScale = timescaleSlowest + deltaTimeScale * SlowmoEasing1.Evaluate(progress);
            Time.fixedDeltaTime = origFixedTime * Time.timeScale;

            if (progress >= maxTime)
            {
                run = false;
            }
            else
            {
                yield return null;
            }
            
        }
        
        Time.timeScale = origTimeScale;
        Time.fixedDeltaTime = origFixedTime;

        _isSloMoing = false;
    }
}
