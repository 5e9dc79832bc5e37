/*
 * A hidden debug panel that, once started, stretches itself over its parent and wires every button
 * to a handler that edits GameManager.Instance.PlayerData, GameManager flags or other singletons
 * directly. Handlers that change progression usually call SaveGame and then reload the "Menu"
 * scene, so the menus rebuild from the saved state. Some handlers only change memory, and those
 * values persist only when something else saves. Update rewrites the button labels every frame, so
 * each label shows the live value its button changes. Several handlers do nothing unless
 * Debug.isDebugBuild is true.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Debug Button-Helper 
/// </summary>
public class TestingMenuButtons : MonoBehaviour
{
	public Text currentMissionName;
	/// <summary>
	/// Shows GameManager.Instance.CrosspromoTitle, refreshed every frame in Update.
	/// </summary>
	public Text everyplayFailSafeState;
	public Button OpenAll;
	public Button OpenBasic;
	public Button AddCoins;
	public Button DecreaseCoins;
	public Button HideDebug;
	public Button ChangeLanguage;
	public Button NextMission;
	public Button IncreaseOnBoarding;
	public Button ResetOnBoarding;
	public Button ReloadScene;
	public Button IncreaseOverride;
	public Button ResetOverride;
	public Button RemoveUpgradePoints;
	public Button CreateBobbleHead;
	public Button IncreaseAI;
	public Button ResetAI;
	public Button GetNextMission;
	public Button ResetMissions;
	public Button ResetAdSkip;
	public Button MaxUpgradeToAllCharacters;
	public Button AddTickets;
	public Button ResetTickets;
	public Button InGameFPSCounter;
	public Button AdNetwork;
	public Button FacebookInit;
	public Button FacebookLogin;
	public Button Language;
	public Button ToggleDebugMenu;
	public Button AddUpgradePoints;


	public Button ResetAllUpgradesToMin;
	public Button AddTenUpgradePointsToAll;
	public Button DecreaseTenUpgradePointsToAll;
	public Button TestLevel;
	public Button TestNinjaSkinChange;
	public Button CommercialBreak;
	public Button DeletePlayerPrefs;

	/// <summary>
	/// Parent of the panel's contents; toggleDebugMenu shows or hides it while this component stays
	/// active.
	/// </summary>
	public GameObject AllContainer;

	public Button ResetEveryplayFailSafeState;
	/// <summary>
	/// Typed id for GetNextMission; the text "-1" selects the overload without an id.
	/// </summary>
	public InputField ChallengeID;

	private int currentMissionId;
	public Button AlternativeControls;
	public Button StartTestLevel;

	/// <summary>
	/// Receives the purchase receipt list in Update; it may stay unassigned, and Update checks for
	/// null.
	/// </summary>
	public Text IAPErrorReceipts;

	public Button SkipOnboarding;

	public Button MoreEnergy;

	public Button ZeroEnergy;

	public Button DeletePlayerDataButton;

	public Button IncreaseTournamentButton;

	public Button WinTournamentMatchButton;

	public Button LoseTournamentMatchButton;

	public Button GainStarPoints;

	/// <summary>
	/// Resizes the panel first, then adds listeners once. Handlers written inline below edit state
	/// directly, while named ones are methods of this class.
	/// </summary>
	public void Start()
	{
		ResizeTestingMenu();
		OpenAll.onClick.AddListener(openAllCarsLevelsHelmets);
		OpenBasic.onClick.AddListener(openBasicCarsLevelsHelmets);
		AddCoins.onClick.AddListener(addCoins);
		DecreaseCoins.onClick.AddListener(decreaseCoins);
		HideDebug.onClick.AddListener(hideDebugMenu);
		ChangeLanguage.onClick.AddListener(changeLanguage);
		IncreaseOnBoarding.onClick.AddListener(increaseOnBoarding);
		ResetOnBoarding.onClick.AddListener(resetOnBoarding);
		ReloadScene.onClick.AddListener(reloadScene);
		IncreaseOverride.onClick.AddListener(increaseOverride);
		ResetOverride.onClick.AddListener(resetOverride);
		RemoveUpgradePoints.onClick.AddListener(removeAllNonUsedUpgradePoints);
		IncreaseAI.onClick.AddListener(increaseAI);
		ResetAI.onClick.AddListener(resetAI);
		// Both branches add one to dailySportsChallengesCompleted. Any text other than "-1" goes
		// through int.Parse, which throws a FormatException on empty or non-numeric input before
		// anything changes.
		GetNextMission.onClick.AddListener(delegate () {
			if (ChallengeID.text == "-1")
			{
				getNextMission();
			}
			else
			{
				getNextMission(int.Parse(ChallengeID.text));
			}
		});
		ResetMissions.onClick.AddListener(resetMissions);
		ResetAdSkip.onClick.AddListener(resetAdSkip);
		MaxUpgradeToAllCharacters.onClick.AddListener(upgradeAllCharactersToMax);
		AddTickets.onClick.AddListener(OnClickAddTickets);
		ResetTickets.onClick.AddListener(OnClickResetTickets);
		AddUpgradePoints.onClick.AddListener(addMaxUpgradePoints);
		AddTenUpgradePointsToAll.onClick.AddListener(addTenUpgradePointsToAll);
		DecreaseTenUpgradePointsToAll.onClick.AddListener(decreaseTenUpgradePointsToAll);
		ResetAllUpgradesToMin.onClick.AddListener(resetAllCharactersToMin);
		ToggleDebugMenu.onClick.AddListener(toggleDebugMenu);
		ResetEveryplayFailSafeState.onClick.AddListener(delegate {
		});
		InGameFPSCounter.onClick.AddListener(delegate {
			GameManager.Instance.FPSCounterOn = !GameManager.Instance.FPSCounterOn;
		});

		// Cycles adNetworkId through 1 to 4: a value of 4 becomes 5, which wraps to 1. AdsHelper
		// then reorders its networks from the new id.
		AdNetwork.onClick.AddListener(delegate {
			GameManager.Instance.PlayerData.adNetworkId++;

			if (GameManager.Instance.PlayerData.adNetworkId > 4)
			{
				GameManager.Instance.PlayerData.adNetworkId = 1;
			}

			AdsHelper.Instance.UpdateNetworkOrder();
		});

		FacebookInit.onClick.AddListener(delegate {
		});

		FacebookLogin.onClick.AddListener(delegate {
		});

		AlternativeControls.onClick.AddListener(delegate
		{
			GameManager.Instance.PlayerData.useAlternativeControlsFor1P = !GameManager.Instance.PlayerData.useAlternativeControlsFor1P;
		});

		TestLevel.onClick.AddListener(delegate
		{
			GameManager.Instance.useTestLevel = !GameManager.Instance.useTestLevel;
		});

		StartTestLevel.onClick.AddListener(delegate
		{
			GameManager.Instance.kothChallengeManager.UpdateDaily(true);
		});

		// Jumps straight past onboarding without saving or reloading. It writes the same
		// sport-to-index map that openAllCarsLevelsHelmets builds, from Football = 0 to
		// MotorSports = 6, and points the carousel at Football.
		SkipOnboarding.onClick.AddListener(delegate
		{
			GameManager.Instance.PlayerData.gamePhase = 33;
			GameManager.Instance.PlayerData.FirstTimeFlowDone = true;
			GameManager.Instance.PlayerData.FirstTimeFlowStarted = new DateTime(2017, 01, 01);
			Utils.SerializableDictionary<string, int> firstTimeFlowTimes = new Utils.SerializableDictionary<string, int>();
			firstTimeFlowTimes.Add(Utils.SportsType.Football.ToString(), 0);
			firstTimeFlowTimes.Add(Utils.SportsType.AmericanFootball.ToString(), 1);
			firstTimeFlowTimes.Add(Utils.SportsType.Volleyball.ToString(), 2);
			firstTimeFlowTimes.Add(Utils.SportsType.Basketball.ToString(), 3);
			firstTimeFlowTimes.Add(Utils.SportsType.Icehockey.ToString(), 4);
			firstTimeFlowTimes.Add(Utils.SportsType.Golf.ToString(), 5);
			firstTimeFlowTimes.Add(Utils.SportsType.MotorSports.ToString(), 6);
			GameManager.Instance.PlayerData.FirstTimeFlowTimes = firstTimeFlowTimes;
			GameManager.Instance.PlayerData.CarouselTarget = Utils.SportsType.Football.ToString();
		});

		TestNinjaSkinChange.onClick.AddListener(delegate {
			// Applies two fixed custom skins through SkinManager, one to the Car group and one to
			// the Helmet group.
			SkinManager.Instance.ChangeCustomSkinGroup("Upgradedmotocross2Skin", SkinGroups.Car, CarID.motocross2, true, null, true);
			SkinManager.Instance.ChangeCustomSkinGroup("UpgradedsportscarSkin", SkinGroups.Helmet, CarID.sportscar, true, null, true);
		});

		CommercialBreak.onClick.AddListener(() => { CommercialBreakScene(); });
		// PlayerPrefs.DeleteAll removes every stored key for the app, not only keys this panel
		// wrote.
		DeletePlayerPrefs.onClick.AddListener(() => { PlayerPrefs.DeleteAll(); });

		MoreEnergy.onClick.AddListener(() =>
		{
			// Adds 10 energy through ResourceManager, tagged with the source "Debug". ZeroEnergy
			// below writes the field directly.
			ResourceManager.Instance.GiveRawEnergy(10, "Debug");
		});

		ZeroEnergy.onClick.AddListener(() =>
		{
			GameManager.Instance.PlayerData.energy = 0;
		});

		DeletePlayerDataButton.onClick.AddListener(() =>
		{
			DeletePlayerData();
		});

		WinTournamentMatchButton.onClick.AddListener(() =>
		{
			WinTournamentMatch();
		});

		LoseTournamentMatchButton.onClick.AddListener(() =>
		{
			LoseTournamentMatch();
		});

		GainStarPoints.onClick.AddListener(() =>
		{
			// Passes 1000 to TournamentPrizeManager.UpdatePoints on each click.
			TournamentPrizeManager.Instance.UpdatePoints(1000);
		});

	}

	/// <summary>
	/// Scale 1, anchors at (0,0) and (1,1) and zero offsets make the panel fill its parent
	/// RectTransform exactly, whatever size it was authored at.
	/// </summary>
	void ResizeTestingMenu()
	{
		RectTransform rt = GetComponent<RectTransform>();
		rt.localScale = new Vector3(1f, 1f, 1f);
		rt.anchorMax = new Vector2(1, 1);
		rt.anchorMin = new Vector2(0, 0);
		rt.offsetMax = new Vector2(0, 0);
		rt.offsetMin = new Vector2(0, 0);
	}

	public void OnClickAddTickets()
	{
		// Adds to UnclaimedTickets, while the AddTickets label in Update shows tickets, so the
		// label may not change on click.
		GameManager.Instance.PlayerData.UnclaimedTickets++;
	}

	public void OnClickResetTickets ()
	{
		GameManager.Instance.PlayerData.tickets = 0;
	}

	/// <summary>
	/// Runs every frame and calls GetComponentInChildren for each label, so every button needs a
	/// Text child or this throws.
	/// </summary>
	public void Update()
	{
		Language.GetComponentInChildren<Text>().text = "Language: " + LocalizationManager.Instance.GetCurrentLanguage();
		AddTickets.GetComponentInChildren<Text>().text = "Add Ticket : " + GameManager.Instance.PlayerData.tickets;
		InGameFPSCounter.GetComponentInChildren<Text>().text = "InGame FPS Counter: " + GameManager.Instance.FPSCounterOn.ToString();
		// Casts the stored int to AdsHelper.AdNetworkIds, so the label shows the enum name for the
		// current id.
		AdNetwork.GetComponentInChildren<Text>().text = "AdNetwork: " + ((AdsHelper.AdNetworkIds)GameManager.Instance.PlayerData.adNetworkId).ToString();
		FacebookInit.GetComponentInChildren<Text>().text = "DISABLED";
		FacebookLogin.GetComponentInChildren<Text>().text = "DISABLED";
		everyplayFailSafeState.text = GameManager.Instance.CrosspromoTitle;

		AlternativeControls.GetComponentInChildren<Text>().text = "Use Alternative Controls: " + GameManager.Instance.PlayerData.useAlternativeControlsFor1P.ToString();

		var errorReceiptsString = "Error Receipts:\n";
		// The receipt text is rebuilt only when both the receipt list and the Text exist;
		// otherwise the Text keeps its last value.
		if (GameManager.Instance.PlayerData.purchaseReceipts != null && IAPErrorReceipts != null)
		{
			foreach (var receipt in GameManager.Instance.PlayerData.purchaseReceipts)
			{
				errorReceiptsString = errorReceiptsString + receipt + "\n";
			}
			IAPErrorReceipts.text = errorReceiptsString;
		}

		StartTestLevel.GetComponentInChildren<Text>().text = "KotH-ID: " + GameManager.Instance.PlayerData.currentKoth;
		IncreaseOnBoarding.GetComponentInChildren<Text>().text = "Increase Onboarding by 1: " + GameManager.Instance.PlayerData.gamePhase;

		TestLevel.GetComponentInChildren<Text>().text = "Use Test Level: " + GameManager.Instance.useTestLevel;

		IncreaseAI.GetComponentInChildren<Text>().text = "Increase Tournament AI: " + GameManager.Instance.PlayerData.AIDifficultyTournament;

	}

	private void onClickTestButton1()
	{
	}

	private void onClickTestButton2()
	{
	}

	/// <summary>
	/// Clears player data through GameManager, then loads "Menu" so the scene starts from the
	/// cleared state.
	/// </summary>
	void DeletePlayerData()
	{
		GameManager.Instance.ClearPlayerData();
		SceneController.Instance.LoadScene("Menu");
	}

	public void openAllCarsLevelsHelmets()
	{
		// Does nothing outside debug builds; in the Unity Editor isDebugBuild is true.
		if (!Debug.isDebugBuild)
			return;

		foreach (CarBehavior car in StaticDataObjects.Cars) {
			// Cars unlocked by Default are skipped; only the other cars are added to openCarIds.
			// The car check compares against the Arena.UnlockedBy enum, the same one used for
			// arenas.
			if (car.unlockedBy == Utils.UnlockedBy.None)
				continue;

			GameManager.Instance.PlayerData.openCarIds.Add (car.id);

		}

		foreach (Arena arena in StaticDataObjects.Levels) {
			if (arena.unlockedBy == Utils.UnlockedBy.None)
				continue;

			GameManager.Instance.PlayerData.openLevelIds.Add (arena.id);
		}

		// Marks the first-win flags and the first-time flow as done, and sets gamePhase to 30 so
		// onboarding is treated as passed.
		GameManager.Instance.PlayerData.firstUpgradePointWon = true;
		GameManager.Instance.PlayerData.firstCarWon = true;
		GameManager.Instance.PlayerData.firstLevelWon= true;
		GameManager.Instance.PlayerData.FirstTimeFlowDone = true;
		GameManager.Instance.PlayerData.gamePhase = 30;

		Utils.SerializableDictionary<string, int> firstTimeFlowTimes = new Utils.SerializableDictionary<string, int>();
		firstTimeFlowTimes.Add(Utils.SportsType.Football.ToString(), 0);
		firstTimeFlowTimes.Add(Utils.SportsType.AmericanFootball.ToString(), 1);
		firstTimeFlowTimes.Add(Utils.SportsType.Volleyball.ToString(), 2);
		firstTimeFlowTimes.Add(Utils.SportsType.Basketball.ToString(), 3);
		firstTimeFlowTimes.Add(Utils.SportsType.Icehockey.ToString(), 4);
		firstTimeFlowTimes.Add(Utils.SportsType.Golf.ToString(), 5);
		firstTimeFlowTimes.Add(Utils.SportsType.MotorSports.ToString(), 6);
		
		GameManager.Instance.PlayerData.FirstTimeFlowTimes = firstTimeFlowTimes;
		GameManager.Instance.PlayerData.CarouselTarget = Utils.SportsType.Football.ToString();
		
		// Needs a MenuHandler in the loaded scene that can return NewProgressionMenu; it throws if
		// none is found.
		NewProgressionMenu menu = FindObjectOfType<MenuHandler>().GetMenu(Utils.Menus.NewProgressionMenu).GetComponent<NewProgressionMenu>();

		// Mission and node states are replaced with empty dictionaries before the trees are
		// marked, so MarkAllMissionsDone writes into a fresh state.
		GameManager.Instance.PlayerData.MissionStates = new Utils.SerializableDictionary<int, Serializer.MissionDataObject>();
		GameManager.Instance.PlayerData.NodeStates = new Utils.SerializableDictionary<int, Serializer.TreeNodeDataObject>();

		foreach (SportsTree tree in menu.Trees) {
			tree.MarkAllMissionsDone(tree.Root);
		}

		GameManager.Instance.PlayerData.FirstTimeFlowStarted = new DateTime(2017, 01, 01);

		SkinManager.Instance.UnlockAllSkins ();

		// Saves before reloading so the rebuilt menu reads the unlocked state.
		GameManager.Instance.SaveGame();

		reloadScene();
	}

	public void addMaxUpgradePoints()
	{
		// Loops over StaticDataObjects.Cars.Length, so characterUpgradePoints must have at least
		// one entry per car. Each entry is set to 300, not added to.
		for (int i = 0; i < StaticDataObjects.Cars.Length; i++) {
			GameManager.Instance.PlayerData.characterUpgradePoints[i] = 300;
		}

		GameManager.Instance.SaveGame();
	}

	public void openBasicCarsLevelsHelmets()
	{
		if (!Debug.isDebugBuild)
			return;

		// Clears the open sets, then refills them with fixed ids: car 5 and levels 51, 95, 113,
		// 116 and 121.
		GameManager.Instance.PlayerData.openCarIds.Clear();
		GameManager.Instance.PlayerData.openLevelIds.Clear();

		GameManager.Instance.PlayerData.openCarIds.UnionWith(new int[]{
			5,
		});

		GameManager.Instance.PlayerData.openLevelIds.UnionWith(new int[]{
			51,
			95,
			113,
			116,
			121
		});

		for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++) {
			GameManager.Instance.PlayerData.handlingLevels[i] = 0;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++) {
			GameManager.Instance.PlayerData.massLevels[i] = 0;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++) {
			GameManager.Instance.PlayerData.accelerationLevels[i] = 0;
		}

		// Every character goes back to 100 upgrade points, while handling, mass and acceleration
		// levels go to 0.
		for (int i = 0; i < GameManager.Instance.PlayerData.characterUpgradePoints.Count; i++) {
			GameManager.Instance.PlayerData.characterUpgradePoints[i] = 100;
		}

		GameManager.Instance.PlayerData.firstUpgradePointWon = false;
		GameManager.Instance.PlayerData.firstCarWon = false;
		GameManager.Instance.PlayerData.firstLevelWon = false;
		GameManager.Instance.PlayerData.MaxTickets = 10;

		// reset skins
		GameManager.Instance.PlayerData.UnlockedParts.Clear ();

		// Rebuilds the unlocked skin parts from every CarID and SkinGroups pair. For the pair
		// motocross2 and Car this adds "Defaultmotocross2SkinCar" and "Redmotocross2SkinCar".
		foreach (CarID carID in Enum.GetValues(typeof(CarID))) {
			foreach (SkinGroups skingroup in Enum.GetValues(typeof(SkinGroups))) {
				GameManager.Instance.PlayerData.UnlockedParts.Add ("Default" + carID.ToString () + "Skin" + skingroup.ToString ());
				GameManager.Instance.PlayerData.UnlockedParts.Add ("Red" + carID.ToString () + "Skin" + skingroup.ToString ());
			}
		}
		
		// Runs after UnlockedParts is rebuilt, so ContentProvider reloads its locked items from
		// the new list.
		ContentProvider.Instance.ReloadLockedItems ();


		GameManager.Instance.SaveGame();

		reloadScene();
	}

	public void WinTournamentMatch()
	{
		// Leaves a pending win for the tournament flow. The SuperSoccer1PTournament menu is queued
		// in initialMenuOrder so that, after the reload, the "Menu" scene opens on it.
		GameManager.Instance.PlayerData.pendingTournamentMatchResult = 1; // 1 == win, 2 == loss

		GameManager.Instance.initialMenuOrder.Add(Utils.Menus.SuperSoccer1PTournament);
		SceneController.Instance.LoadScene("Menu");
	}

	public void LoseTournamentMatch()
	{
		// Same flow as WinTournamentMatch, with 2 marking a loss.
		GameManager.Instance.PlayerData.pendingTournamentMatchResult = 2; // 1 == win, 2 == loss

		GameManager.Instance.initialMenuOrder.Add(Utils.Menus.SuperSoccer1PTournament);
		SceneController.Instance.LoadScene("Menu");
	}

	void removeAllNonUsedUpgradePoints()
	{
		// Sets every character's unspent upgrade points to 0 and saves; upgrade levels are not
		// touched.
		for (int i = 0; i < GameManager.Instance.PlayerData.characterUpgradePoints.Count; i++) {
			GameManager.Instance.PlayerData.characterUpgradePoints[i] = 0;
		}

		GameManager.Instance.SaveGame();
	}

	void addCoins()
	{
		if (!Debug.isDebugBuild)
			return;
		
		// Adds 1001 coins and saves. The coin animation starts at this button's position, and
		// ContentProvider then recalculates its probabilities with the new balance.
		GameManager.Instance.PlayerData.coins += 1001;
		GameManager.Instance.SaveGame();
		CoinCountUpdater.CoinsAddedFrom(AddCoins.transform.position);

		ContentProvider.Instance.CalculateProbabilities();
	}

	void decreaseCoins()
	{
		if (!Debug.isDebugBuild)
			return;

		GameManager.Instance.PlayerData.coins = 0;
		GameManager.Instance.SaveGame();
	}

	void increaseOnBoarding()
	{

		// Moves one onboarding phase forward and restarts FirstTimeFlowStarted at the current
		// server or device time, then saves without reloading.
		GameManager.Instance.PlayerData.gamePhase += 1;
		GameManager.Instance.PlayerData.FirstTimeFlowStarted = GameManager.Instance.GetServerOrDeviceTime();
		Debug.Log("OnBoardingPhase: " + GameManager.Instance.PlayerData.gamePhase);
		GameManager.Instance.SaveGame();
	}

	void resetOnBoarding()
	{
		GameManager.Instance.PlayerData.gamePhase = 0;
		Debug.Log("OnBoardingPhase: " + GameManager.Instance.PlayerData.gamePhase);

		GameManager.Instance.PlayerData.LadderOnboardingShown = false;
		// Sets FirstTimeFlowTimes to null, where the skip path writes a filled dictionary.
		GameManager.Instance.PlayerData.FirstTimeFlowTimes = null;
		GameManager.Instance.PlayerData.CarouselTarget = Utils.SportsType.Football.ToString();
		
		GameManager.Instance.PlayerData.FirstTimeFlowStarted = GameManager.Instance.GetServerOrDeviceTime();
		GameManager.Instance.PlayerData.FirstTimeFlowDone = false;
		// Clears completed tutorials so they play again; the save and reload then take the player
		// back through the first-time flow.
		GameManager.Instance.PlayerData.CompletedTutorials.Clear();

		GameManager.Instance.SaveGame();
		reloadScene();
	}

	void reloadScene()
	{
		// The log is written after the load request, so it shows the phase as it stands when the
		// reload is asked for.
		SceneController.Instance.LoadScene("Menu");
		Debug.Log("OnBoardingPhase: " + GameManager.Instance.PlayerData.gamePhase);
	}

	void hideDebugMenu()
	{
		if (!Debug.isDebugBuild)
			return;

		// Deactivates this whole panel object, while toggleDebugMenu only hides AllContainer.
		gameObject.SetActive(false);
	}

	void changeLanguage()
	{
		if (!Debug.isDebugBuild)
			return;

		// Loads whichever language LocalizationManager gives as next, then reloads the menu so the
		// texts show in that language.
		LocalizationManager.Instance.LoadLanguage(LocalizationManager.Instance.GetNextLanguage().ToString());

		SceneController.Instance.LoadScene("Menu");
	}

	void increaseOverride()
	{
		// Adds one to GameManager's match length override on each click; resetOverride sets it
		// back to 0. Neither value is saved here.
		GameManager.Instance.overrideMatchLength++;
	}

	void resetOverride()
	{
		GameManager.Instance.overrideMatchLength = 0;
	}

	void increaseAI()
	{
		// Raises tournament AI difficulty in steps of 25 (0, 25, 50, …) with no upper limit in
		// this code; resetAI returns it to 0.
		GameManager.Instance.PlayerData.AIDifficultyTournament += 25;
	}

	void resetAI()
	{
		GameManager.Instance.PlayerData.AIDifficultyTournament = 0;
	}

	void resetMissions()
	{
		// Replaces the last selected node, node, mission and reward states with empty
		// dictionaries, then saves and reloads.
		GameManager.Instance.PlayerData.LastSelectedNode = new Utils.SerializableDictionary<string, int>();
		GameManager.Instance.PlayerData.NodeStates = new Utils.SerializableDictionary<int, Serializer.TreeNodeDataObject>();
		GameManager.Instance.PlayerData.MissionStates = new Utils.SerializableDictionary<int, Serializer.MissionDataObject>();
		GameManager.Instance.PlayerData.RewardStates = new Utils.SerializableDictionary<int, Serializer.RewardDataObject>();
		GameManager.Instance.SaveGame();
		reloadScene();
	}
	void getNextMission()
	{
		GameManager.Instance.PlayerData.statistics.dailySportsChallengesCompleted += 1;
	}

	void getNextMission(int id)
	{
		GameManager.Instance.PlayerData.statistics.dailySportsChallengesCompleted += 1;
	}

	void resetAdSkip()
	{
		// Stores the current server or device time in resetAdSkip and logs it.
		GameManager.Instance.PlayerData.resetAdSkip = GameManager.Instance.GetServerOrDeviceTime();
		UnityEngine.Debug.Log(GameManager.Instance.PlayerData.resetAdSkip);
	}

	void upgradeAllCharactersToMax()
	{
		for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++) {
			// Level i reads StaticDataObjects.Cars[i], so each level list must be no longer than
			// Cars. A car with a max of 10 ends at 30. Nothing is saved here.
			GameManager.Instance.PlayerData.handlingLevels[i] = StaticDataObjects.Cars [i].maxHandlingLevel + 20;
		}
		
		for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++) {
			GameManager.Instance.PlayerData.massLevels[i] = StaticDataObjects.Cars[i].maxDensityLevel + 20;
		}
		
		for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++) {
			GameManager.Instance.PlayerData.accelerationLevels[i] = StaticDataObjects.Cars[i].maxVelocityLevel + 20;
		}
	}

	void addTenUpgradePointsToAll()
	{
		for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++) {

			// Adds 10 to every handling, mass and acceleration level with no cap and no save.
			GameManager.Instance.PlayerData.handlingLevels[i] += 10;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++) {
			
			GameManager.Instance.PlayerData.massLevels[i] += 10;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++) {
			
			GameManager.Instance.PlayerData.accelerationLevels[i] += 10;
		}
	}

	void decreaseTenUpgradePointsToAll()
	{
		for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++) {

			// No lower bound is applied: a level of 5 becomes -5.
			GameManager.Instance.PlayerData.handlingLevels[i] -= 10;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++) {
			
			GameManager.Instance.PlayerData.massLevels[i] -= 10;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++) {
			
			GameManager.Instance.PlayerData.accelerationLevels[i] -= 10;
		}
	}

	void resetAllCharactersToMin()
	{
		// Sets all three upgrade level lists to 0 without saving; unspent upgrade points stay as
		// they are.
		for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++) {

			GameManager.Instance.PlayerData.handlingLevels[i] = 0;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++) {
			
			GameManager.Instance.PlayerData.massLevels[i] = 0;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++) {
			
			GameManager.Instance.PlayerData.accelerationLevels[i] = 0;
		}
	}
	
	public void toggleDebugMenu()
	{
		// Bases the flip on activeInHierarchy, so when an ancestor of AllContainer is inactive, a
		// click always sets it active.
		AllContainer.SetActive(!AllContainer.activeInHierarchy);
	}

	void CommercialBreakScene()
	{
		// Loads the "CommercialBreak" scene through SceneController.
		SceneController.Instance.LoadScene("CommercialBreak");
	}
}
