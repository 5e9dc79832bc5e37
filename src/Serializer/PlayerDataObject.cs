/*
 * Holds the player's whole saved state: coin balance, statistics, unlocked cars and levels,
 * per-key upgrade levels, challenge and tutorial records, purchases, season, tournament and energy
 * data, and generic flag, string and int stores. Only fields are saved; the coins property is not,
 * so a load restores _moneyValue without going through the setter's analytics bookkeeping. The
 * constructor creates statistics and settings. Every other reference field is either initialized
 * inline or starts null. Most later fields are OptionalField so that saves lacking them still
 * load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Serializer;
using UnityEngine;
using Utils;

namespace Serializer
{
	[Serializable]
	public class PlayerDataObject
	{
		/// <summary>
		/// Backing store for coins and the value that gets saved; [SerializeField] keeps this
		/// private field in Unity serialization.
		/// </summary>
		[SerializeField] private int _moneyValue;

		public int coins
		{
			get
			{
				return _moneyValue;
			}
			// Every assignment books the change to GameManager.Instance, which must therefore
			// exist. A drop adds the difference to analyticsSpending; anything else adds it to
			// analyticsIncome. Example: 100 to 70 adds 30 to spending, 70 to 120 adds 50 to
			// income, and assigning the same value adds 0 to income.
			set
			{
				GameManager gameManager = GameManager.Instance;
				if (value < _moneyValue)
				{
					gameManager.analyticsSpending += _moneyValue - value;
				}
				else
				{
					gameManager.analyticsIncome += value - _moneyValue;
				}
				_moneyValue = value;
			}
		}

		public Statistics statistics;
		/// <summary>
		/// These collections start empty on a newly constructed object, so fresh data needs no null
		/// checks here.
		/// </summary>
		public SerializableSet<int> openCarIds = new SerializableSet<int>();
		public SerializableSet<int> openLevelIds = new SerializableSet<int>();
		public SerializableDictionary<int, int> massLevels        = new SerializableDictionary<int, int>();
		public SerializableDictionary<int, int> accelerationLevels = new SerializableDictionary<int, int>();
		public SerializableDictionary<int, int> handlingLevels     = new SerializableDictionary<int, int>();
		public SerializableDictionary<int, int> characterUpgradePoints = new SerializableDictionary<int, int>();

		public List<string> previousDailyChallenges = new List<string>();
		[OptionalField] public List<int> previousDailyChallengesWithId = new List<int>();
		public List<string> completedDailyChallenges = new List<string>();
		public SerializableSet<string> seenGuideItems = new SerializableSet<string>();
		public SerializableSet<int> completedDailyMissions = new SerializableSet<int>();

		public SerializableDictionary<int, PromotionSeenData> seenPromotionItems = new SerializableDictionary<int, PromotionSeenData>();

		/// <summary>
		/// Initializers on OptionalField members run only for new objects. When BinaryFormatter
		/// loads a save that lacks the field, no initializer runs and the list or dictionary is
		/// null, so it needs a null check.
		/// </summary>
		[OptionalField]
		public List<string> shownYoutubeVideos = new List<string>();
		[OptionalField]
		public SerializableDictionary<int, int> finishedSeasonStars = new SerializableDictionary<int, int>();
		[OptionalField]
		public List<string> shownEveryplayVideos = new List<string>();

		/// <summary>
		/// Only statistics and settings are created here. playerProfile, dailyChallenge,
		/// dailySportsChallenge and OptionalField references without initializers stay null on a
		/// new object.
		/// </summary>
		public PlayerDataObject()
		{
			statistics = new Statistics();
			settings = new Settings();
		}
		
		
		public bool fbLikeRewardReclaimed;

		public string playerIdString;

		/// <summary>
		/// DateTime fields that were never set, or are missing from a loaded save, hold
		/// DateTime.MinValue.
		/// </summary>
		public DateTime lastVungleShowDate;
		public DateTime networkDateTimeReference;
		public long processorTimeReference;
		
		public int gameDifficulty;
		
		public PlayerProfile playerProfile;
		public Settings settings;
		
		public int gamePhase;
		public string saveVersion;
		
		public bool askLogin;
		
		public DailyChallenge dailyChallenge;
		public DailySportsChallenge dailySportsChallenge;

		public DateTime newSportsChallengeTime;

		public bool waitingForNewLevel;
		
		public int twovstwocounter;

		public bool shownNewMissionAnimation;
		
		public bool firstUpgradePointWon = false;
		public bool firstCarWon = false;
		[OptionalField] public bool firstLevelWon = false;

		public int seenPromotionItemsCount = 0;

		public string countryCode;

		public string playfabID;
	
		[OptionalField] public int skipWithAd;

		[OptionalField] public DateTime resetAdSkip;

		public bool FirstMatch;

		[OptionalField] public int adNetworkId;

		[OptionalField] public int AIDifficulty;

		[OptionalField] public bool firstTimeHockey;

		[OptionalField] public int currentLeagueStars;

		[OptionalField] public DateTime seasonStartDate;

		[OptionalField] public int lastSeenStars;
		
		[OptionalField] public bool showLeagueOnBoarding = false;

		[OptionalField] public int unclaimedReward = 0;

		[OptionalField] public int tickets;

		[OptionalField] public int AIDifficultyChallenges;

		[OptionalField] public bool showStarOnboarding = false;

		[OptionalField] public bool showSuperstarOnboarding = false;

		[OptionalField] public int challengesPlayedThisSeason = 0;

		[OptionalField] public int challengesWonThisSeason = 0;

		/// <summary>
		/// Unlike the lists above, this one has no initializer and is null on a new object.
		/// </summary>
		[OptionalField] public List<string> shownPopupMessages;

		[OptionalField] public RedRival[] redRivals = new RedRival[0];

		[OptionalField] public bool LadderOnboardingShown;

		[OptionalField] public int currentLanguage = 0;

		[OptionalField] public DateTime starterPackStartDate;

		[OptionalField] public SerializableDictionary<string, string> newTicketsSent;

		[OptionalField] public SerializableDictionary<string, int> giftsGotten;

		[OptionalField] public SerializableDictionary<string, string> newLastTicketGot;

		[OptionalField] public bool hasLoggedInToFacebook;
		
		[OptionalField] public bool hasLoggedOutOfFacebook;

		[OptionalField] public bool hasWatchedReplay;

		[OptionalField] public int useSmallStarterPack = 0;

		[OptionalField] public bool starterPackBought = false;

		[OptionalField] public bool ClickedOnUpgradePreview = false;

		[OptionalField] public bool showThemeTutorial = false;

		[OptionalField] public bool useAlternativeControlsFor1P = false;

		[OptionalField] public List<string> purchaseReceipts;

		[OptionalField] public bool pushNotificationPermissionAsked;

		[OptionalField] public bool basketballPackBought;

		[OptionalField] public DateTime basketballPackStartDate;

		[OptionalField] public DateTime pushNotificationTurnedDown;

		[OptionalField] public int TicketsSent;

		[OptionalField] public int currentKoth;

		[OptionalField] public int currentKothScore;

		[OptionalField] public SerializableDictionary<int, int> kothHighScores;

		[OptionalField] public DateTime currentKothTime;

		[OptionalField] public bool kothTickets;

		[OptionalField] public bool kothCoins;

		[OptionalField] public bool kothUpgradePoints;

		/// <summary>
		/// This dictionary and notificationStatus start null, so each must be created before
		/// entries are added.
		/// </summary>
		[OptionalField] public SerializableDictionary<string, int> notificationIDs = null;

		public SerializableDictionary<string, int> notificationStatus = null;

		[OptionalField] public bool characterPack1Bought = false;

		[OptionalField] public DateTime characterPack1StartDate;

		[OptionalField] public DateTime lastFreePrizeGiven;

		[OptionalField] public bool firstTimeInStore = false;

		[OptionalField] public bool characterFoxBought;

		[OptionalField] public SerializableDictionary<string, int> LastSelectedNode;

		[OptionalField] public SerializableDictionary<int, TreeNodeDataObject> NodeStates;

		[OptionalField] public SerializableDictionary<int, MissionDataObject> MissionStates;

		[OptionalField] public SerializableDictionary<int, RewardDataObject> RewardStates;
		
		[OptionalField] public DateTime lastTicketGiven;

		/// <summary>
		/// Initial values of 0 or false only restate the defaults, so new and loaded objects agree
		/// on them.
		/// </summary>
		[OptionalField] public int UnclaimedTickets = 0;

		[OptionalField] public int CurrentBobbleheadIndex;

		[OptionalField] public SerializableDictionary<int, int> ShownBobbleheadMessages;

		[OptionalField] public DateTime FirstTimeFlowStarted;
		
		[OptionalField] public SerializableDictionary<string, int> FirstTimeFlowTimes;

		[OptionalField] public bool FirstTimeFlowDone = false;

		[OptionalField] public string CarouselTarget = null;

		[OptionalField] public bool MaxTicketsBought20 = false;

		[OptionalField] public SKUDataObject[] PurchasedProducts;

		[OptionalField] public int MaxTickets;

		[OptionalField] public List<int> seenCars;

		[OptionalField] public SerializableDictionary<string, DateTime> TimedBundleSeen;

		[OptionalField] public SerializableDictionary<string, SportsCustomOutfit> CustomOutfits;

		[OptionalField] public SerializableSet<string> UnlockedParts;

		[OptionalField] public int pendingCoins;

		[OptionalField] public int superSoccerStreak;

		[OptionalField] public bool starterPackSpecialOfferShown;

		[OptionalField] public DateTime firstWinOfTheDayClaimed;

		[OptionalField] public List<string> pendingNotices = null;

		[OptionalField] public SerializableDictionary<string, int> seasonPrizePoints = null;

		[OptionalField] public SerializableDictionary<int, string> tiersOpened = null;
		[OptionalField] public SerializableDictionary<string, string> prizesGiven = null;

		[OptionalField] public int freeSpins;

		[OptionalField] public TournamentMatchData[] tournamentMatchData;
		[OptionalField] public TournamentPlayerData[] tournamentPlayerData;

		[OptionalField] public int tournamentRound = 0;

		[OptionalField] public int pendingTournamentMatchResult;

		[OptionalField] public int energy;

		[OptionalField] public int maxEnergy;

		[OptionalField] public DateTime lastEnergyGiven;

		[OptionalField] public int AIDifficultyTournament;

		[OptionalField] public SportsStatistics SportsStatistics;

		[OptionalField] public SerializableDictionary<string, DateTime> BoosterTimes;

		[OptionalField] public SerializableDictionary<string, int> ActiveBoosters;

		[OptionalField] public int LastChanceUsed;

		[OptionalField] public SerializableSet<string> CompletedTutorials;

		[OptionalField] public int sessionNumber;

		/// <summary>
		/// Generic keyed stores for bool, string and int values. None is created here, so all three
		/// are null until assigned.
		/// </summary>
		[OptionalField] public SerializableDictionary<string, bool> FlagVariables;
		[OptionalField] public SerializableDictionary<string, string> StringVariables;
		[OptionalField] public SerializableDictionary<string, int> IntVariables;
	}
}
