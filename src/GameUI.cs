/*
 * Drives the in-match screen: on-screen button presses become four virtual input axes, and Update
 * waits until the scene's map exists, runs a one-time setup for the game mode, then handles pause
 * and jump buttons each frame. Pause, retry, back and end-of-match actions are passed to the scene
 * script in _sceneScript. Before a match it shows the help splash or, once
 * GameManager.normalMatchCounter reaches 2 and a rewarded ad is ready, offers a random
 * special-rules match whose setup runs only from the ad callback. Tapping the splash calls
 * OnTutorialButtonClick, which starts the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class GameUI : MonoBehaviour, IDDEventObserver
{
	/// <summary>
	/// Axis names are assigned in Awake, which runs before OnEnable creates and registers the axes
	/// under these names.
	/// </summary>
	public static string P1HorizontalVirtualAxisName;
	public static string P2HorizontalVirtualAxisName;
	public static string P1VerticalVirtualAxisName;
	public static string P2VerticalVirtualAxisName;
	public delegate void SpecialMatchSetupDelegate();

	public GameObject panel1PControls;
	public GameObject panel2PControls;
	public GameObject panelTvOS;
	public GameObject panelMissionModeUI;
	public GameObject panelFootballModeUI;
	public GameObject panelDailyChallengeUI;
	public GameObject panelPauseMenu;
	public GameObject panelGameOverMenu;
	public GameObject panelSliders;
	public GameObject tutorialSplash;
	public GameObject specialOfferSplash;
	public GameObject resumeButton;
	public GameObject dailySportsChallengePopUp;
	public GameObject retryButton;
	public GameObject backButton;
	public GameObject backButtonMissionComplete;
	public GameObject watchReplyButton;
	public GameObject coinTarget;
	public GameObject CoinCounter;
	public GameObject[] onBoardingTutorialObjects;
	public GameObject P1SingleJump;
	public GameObject P1Jump;
	public GameObject P2Jump;
	public GameObject GoalMenu;
	public GameObject skipMissionButton;
	public GameObject MissionPopUp;
	public GameObject FPSCounter;
	public bool blockBackButton;
	public SportsHudScript _hudUiScript;

	public GameObject AlternativeP1Left, AlternativeP1Right, AlternativeP1Jump, KothStars, PressToContinue;

	/// <summary>
	/// Stays null until OnTutorialButtonClick first collects the tagged bars; until then
	/// EventHappened does not bind spawned cars to bars.
	/// </summary>
	List<SecretSoccerBar> SuperSoccerBars;

	BaseScene _sceneScript;
	/// <summary>
	/// Control panel chosen in Start: the one-player panel when player 2 is AI, the two-player
	/// panel otherwise.
	/// </summary>
	GameObject _activeControlPanel;
	/// <summary>
	/// Panel that GameStateChangedFootball shows when a round starts and hides when a round or game
	/// ends.
	/// </summary>
	GameObject _currentPanel;
	CrossPlatformInputManager.VirtualAxis _p1HorizontalVirtualAxis;
	CrossPlatformInputManager.VirtualAxis _p2HorizontalVirtualAxis;
	CrossPlatformInputManager.VirtualAxis _p1VerticalVirtualAxis;
	CrossPlatformInputManager.VirtualAxis _p2VerticalVirtualAxis;
	/// <summary>
	/// Held state of each arrow button, so releasing one direction can fall back to the other one
	/// still held.
	/// </summary>
	bool _btnP1LeftDown;
	bool _btnP1RightDown;
	bool _btnP2LeftDown;
	bool _btnP2RightDown;
	/// <summary>
	/// Read by OnAndroidBackButtonClick to choose between pausing and unpausing.
	/// </summary>
	bool _pauseMenuVisible;

	private DroneCowBall droneScript;
	private DroneSpecialOffer specialDroneScript;
	/// <summary>
	/// Set on the first Update after the map is ready, so the per-mode late initialisation runs
	/// once and the splash tap is ignored before it.
	/// </summary>
	private bool init = false;
	private bool started = false;
	private bool tutorialShown = false;
	/// <summary>
	/// Last jump state copied from GameManager, so the jump buttons are changed only when that
	/// state flips.
	/// </summary>
	private bool _Player1Jumped = false;
	private bool _Player2Jumped = false;
	/// <summary>
	/// Start value of the goal countdown; Update counts it down at 1.8 per second and resets it
	/// whenever GoalMenu is hidden.
	/// </summary>
	private float counterValue = 4.15f;
	private CasinoMenu cm;
	private GameManager _gman;
	private bool tutorialClickEnabled;
	/// <summary>
	/// Set when a special rule is accepted and run from the rewarded-ad callback in StartAd.
	/// </summary>
	private SpecialMatchSetupDelegate specialMatchSetupDel;

	public BaseScene SceneScript
    {
		get { return _sceneScript; }
    }

    /// <summary>
    /// Handles car-spawn events, adjusting the new car for the active rules, and pause events,
    /// which go through the same path as the back key.
    /// </summary>
    public void EventHappened(DDEvent se)
    {
		if (se.EventName == DDSportsEvents.Car_Spawned.ToString())
		{
			if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer || SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
			{
				// Only bars already collected by OnTutorialButtonClick can be bound here, each to
				// the car whose player matches the bar's player.
				if (SuperSoccerBars != null)
				{
					SecretSoccerCarBehaviour car = se.EventObject as SecretSoccerCarBehaviour;

					foreach (SecretSoccerBar _bar in SuperSoccerBars)
					{
						if (car.GetPlayer() == _bar.Player)
						{
							_bar.Init(car);
						}
					}

					// Hyper mode gives every spawned car the same fixed jump-charge and shot-power
					// bonuses used in the hyper setup delegate.
					if (SingletonBase<GameManager>.Instance.matchSettings.rules == Utils.SpecialRules.HyperMode)
					{
						car._jumpChargeBonus = 50f;
						car._shootPowerBonus = 1f;
					}
				}
			}

			if (SingletonBase<GameManager>.Instance.matchSettings.rules == Utils.SpecialRules.CrazyMode)
			{
				if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer || SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
				{
					SecretSoccerCarBehaviour car = se.EventObject as SecretSoccerCarBehaviour;

					// Each bonus is granted on an independent coin flip: jump charge gains 0 to
					// 49, since the integer Range excludes 50, and shot power is set to a value
					// from 0 to 1.
					if (UnityEngine.Random.Range(0, 2) == 1)
						car._jumpChargeBonus += UnityEngine.Random.Range(0, 50);

					if (UnityEngine.Random.Range(0, 2) == 1)
						car._shootPowerBonus = (UnityEngine.Random.Range(0.0f, 1.0f));
				}

				// Scale rolls run in order, so the second can replace the first: 1/3 of cars end
				// at 0.8, 1/2 × 2/3 = 1/3 at 1.2, and 1/3 keep their scale. The z scale is always
				// 1.
				CarBehavior car2 = se.EventObject as CarBehavior;

				if (UnityEngine.Random.Range(0, 2) == 1)
					car2.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
				if (UnityEngine.Random.Range(0, 3) == 1)
					car2.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
			}
		}
		else if(se.EventName == DDGameEvents.PauseGame.ToString())
        {
			OnAndroidBackButtonClick();
        }
	}

	public string ObserverId()
    {
		return "GameUI";
    }


	#region Unity API

	/// <summary>
	/// The replay button starts hidden; the end-of-match menus show it only when recording is
	/// supported.
	/// </summary>
	void OnEnable()
	{
		watchReplyButton.SetActive(false);
		DDSportsEventManager.AddObserver(this, DDSportsEvents.Car_Spawned);//listen to a car spawned event
		DDEventManager<DDSportsEventManager>.AddObserver(this, DDGameEvents.PauseGame);

		// Each axis is registered with the cross-platform input manager so that player scripts
		// read the button presses as ordinary axis values.
		_p1HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P1HorizontalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p1HorizontalVirtualAxis);
		_p2HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P2HorizontalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p2HorizontalVirtualAxis);
		_p1VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P1VerticalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p1VerticalVirtualAxis);
		_p2VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P2VerticalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p2VerticalVirtualAxis);
		
		BaseScene.GameStateChanged += GameStateChanged;
		InputManager.KeyDown += OnKeyDown;

		// The frame counter appears only in debug builds with GameManager.FPSCounterOn set.
		if (Debug.isDebugBuild && SingletonBase<GameManager>.Instance.FPSCounterOn)
		{
			FPSCounter.SetActive(true);
		} 
		else
		{
			FPSCounter.SetActive(false);
		}
	}

	void OnDisable()
	{
		// GameManager may already be gone when this object is disabled, so the coin meter link is
		// cleared only while it exists.
		if (SingletonBase<GameManager>.Instance != null)
		{
			SingletonBase<GameManager>.Instance.activeCoinMeter = null;
		}
		BaseScene.GameStateChanged -= GameStateChanged;
		InputManager.KeyDown -= OnKeyDown;
		// Removing the axes frees their names, so the next OnEnable can register them again.
		_p1HorizontalVirtualAxis.Remove();
		_p2HorizontalVirtualAxis.Remove();
		_p1VerticalVirtualAxis.Remove();
		_p2VerticalVirtualAxis.Remove();
		DDSportsEventManager.RemoveObserver(this, DDSportsEvents.Car_Spawned);
		DDEventManager<DDSportsEventManager>.RemoveObserver(this, DDGameEvents.PauseGame);
	}

	/// <summary>
	/// Hides every panel before any setup, so only panels chosen by Start and the late
	/// initialisation become visible.
	/// </summary>
	void Awake()
	{
		HideAllPanels();
		P1HorizontalVirtualAxisName = "HorizontalP1";
		P2HorizontalVirtualAxisName = "HorizontalP2";
		P1VerticalVirtualAxisName = "VerticalP1";
		P2VerticalVirtualAxisName = "VerticalP2";
	}

	void StartFootball() {
		panelFootballModeUI.SetActive(true);
	}

	void StartFootballMission() {
		panelFootballModeUI.SetActive(true);
	}

	void StartFootballKoth() {
		panelFootballModeUI.SetActive(true);
	}

	/// <summary>
	/// Picks the control layout and panels for the current mode. The splash and game start are left
	/// to Update, which waits for the map.
	/// </summary>
	void Start()
	{
		if (_gman == null) {
			_gman = SingletonBase<GameManager>.Instance;
		}

		bool useAlternativeControlsForSinglePlayer = _gman.PlayerData.useAlternativeControlsFor1P;

		// Moves the one-player Left, P1Jump and Right buttons, found by child name, onto the
		// alternative layout's marker objects.
		if (useAlternativeControlsForSinglePlayer) {
			panel1PControls.transform.Find("Left").position = AlternativeP1Left.transform.position;

			panel1PControls.transform.Find("P1Jump").position = AlternativeP1Jump.transform.position;

			panel1PControls.transform.Find("Right").position = AlternativeP1Right.transform.position;
		}

		_gman.SetCorrectCanvasSize(this.GetComponent<CanvasScaler>());

		// The scene manager object is found by name; every pause, retry and back action later goes
		// through this script.
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
		SingletonBase<GameManager>.Instance.activeCoinMeter = this.CoinCounter;

		skipMissionButton.SetActive(false);

		switch (_gman.matchSettings.gameMode)
		{
			case Utils.GameMode.Classic:
				break;

			case Utils.GameMode.Football:
				StartFootball();
				break;

			case Utils.GameMode.FootballMission:
				StartFootballMission();
				break;

			case Utils.GameMode.FootballKoth:
				StartFootballKoth();
				break;

			case Utils.GameMode.SecretSoccer:
			case Utils.GameMode.Tournament:
				StartFootball();
				break;
		}

		// An AI second player means one human, so the one-player panel is used; otherwise both
		// players share the two-player panel.
		if (_gman.matchSettings.p2AIOn)
		{
			_activeControlPanel = panel1PControls;
			_currentPanel = panel1PControls;
		}
		else
		{
			_activeControlPanel = panel2PControls;
			_currentPanel = panel2PControls;
		}

		Resources.UnloadUnusedAssets();
	}

	void StartSpecialRound()
	{
		(_sceneScript as FootballScene).CreateCarDoubles();
	}

	void LateInitializeClassic() {}

	/// <summary>
	/// Runs once for Football, Classic, SecretSoccer and Tournament. It shows the controls and
	/// onboarding objects (one-player only), then picks the help splash or the special-rules offer.
	/// </summary>
	void LateInitializeFootball()
	{
		_activeControlPanel.SetActive(true);
		_currentPanel = _activeControlPanel;
		if (_gman.matchSettings.p2AIOn) {
			for (int i = 0; i < onBoardingTutorialObjects.Length; i++)
			{
				onBoardingTutorialObjects[i].SetActive(true);
			}
		} else {
			for (int i = 0; i < onBoardingTutorialObjects.Length; i++)
			{
				onBoardingTutorialObjects[i].SetActive(false);
			}
		}

		// The help splash is shown on the first match, when no ad is ready, while the counter is
		// under 2, or in Tournament. If nothing else changes it, the counter goes -3 then +1 = -2
		// on the first match, and -1, 0, 1, 2 over four more, so the sixth match gets the offer.
		if (SingletonBase<GameManager>.Instance.PlayerData.FirstMatch || !SingletonBase<AdsHelper>.Instance.IsAdReady() || SingletonBase<GameManager>.Instance.normalMatchCounter < 2 || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			if (SingletonBase<GameManager>.Instance.PlayerData.FirstMatch)
			{
				SingletonBase<GameManager>.Instance.normalMatchCounter = -3;
			}
			SingletonBase<GameManager>.Instance.PlayerData.FirstMatch = false;
			SingletonBase<GameManager>.Instance.PlayerData.twovstwocounter = 0;

			tutorialShown = true;
			ShowTutorialSplash();
			SingletonBase<GameManager>.Instance.normalMatchCounter++;
		}
		else if(SingletonBase<GameManager>.Instance.normalMatchCounter >= 2)
		{
			tutorialShown = true;
			ShowSpecialOfferSplash();
			for (int i = 0; i < onBoardingTutorialObjects.Length; i++)
			{
				onBoardingTutorialObjects[i].SetActive(false);
			}
		}
		else
		{
			OnClickPause();
			for (int i = 0; i < onBoardingTutorialObjects.Length; i++)
			{
				onBoardingTutorialObjects[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Missions and king-of-the-hill share this setup: onboarding objects are always shown and the
	/// help splash is always used, never a special offer.
	/// </summary>
	void LateInitializeFootballMission()
	{
		_activeControlPanel.SetActive(true);
		_currentPanel = _activeControlPanel;
		for (int i = 0; i < onBoardingTutorialObjects.Length; i++)
		{
			onBoardingTutorialObjects[i].SetActive(true);
		}
        tutorialShown = true;
		ShowTutorialSplash();
	}

	void ClassicUpdate() {}

	/// <summary>
	/// Handles the pause key, which is ignored while the game-over menu or the help splash is
	/// showing, and mirrors GameManager's jump state onto the jump buttons.
	/// </summary>
	void FootballUpdate()
	{
		if (Input.GetButtonDown("Pause") && !panelGameOverMenu.activeInHierarchy && !tutorialSplash.activeInHierarchy)
		{
			if (panelPauseMenu.activeInHierarchy)
			{
				OnClickUnpause();
			}
			else
			{
				OnClickPause();
			}
		}

		// Runs only on a change of the jump flag. Player 1's button is P1SingleJump on the
		// one-player panel and P1Jump on the two-player panel, and it is disabled while the jump
		// is in use.
		if (SingletonBase<GameManager>.Instance.Player1Jumped != _Player1Jumped)
		{
			_Player1Jumped = SingletonBase<GameManager>.Instance.Player1Jumped;
			if (SingletonBase<GameManager>.Instance.Player1Jumped)
			{
				if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
				{
					P1SingleJump.GetComponent<Button>().interactable = false;
				} else {
					P1Jump.GetComponent<Button>().interactable = false;

				}
			}
			else
			{
				if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
				{
					P1SingleJump.GetComponent<Button>().interactable = true;

				} else {
					P1Jump.GetComponent<Button>().interactable = true;
				}
			}
		}

		if (SingletonBase<GameManager>.Instance.Player2Jumped != _Player2Jumped)
		{
			_Player2Jumped = SingletonBase<GameManager>.Instance.Player2Jumped;
			if (SingletonBase<GameManager>.Instance.Player2Jumped)
			{
				P2Jump.GetComponent<Button>().interactable = false;
			}
			else
			{
				P2Jump.GetComponent<Button>().interactable = true;
			}
		}
	}

	/// <summary>
	/// Mission counterpart of FootballUpdate, with the same pause and jump-button handling.
	/// </summary>
	void FootballMissionUpdate()
	{
		if (Input.GetButtonDown("Pause") && !panelGameOverMenu.activeInHierarchy && !tutorialSplash.activeInHierarchy)
		{
			if (panelPauseMenu.activeInHierarchy)
			{
				OnClickUnpause();
			}
			else
			{
				OnClickPause();
			}
		}

		if (SingletonBase<GameManager>.Instance.Player1Jumped != _Player1Jumped)
		{
			_Player1Jumped = SingletonBase<GameManager>.Instance.Player1Jumped;
			if (SingletonBase<GameManager>.Instance.Player1Jumped)
			{
				if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
				{
					P1SingleJump.GetComponent<Button>().interactable = false;
				} else {
					P1Jump.GetComponent<Button>().interactable = false;
				}
			}
			else
			{
                if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
                {
                    P1SingleJump.GetComponent<Button>().interactable = true;
                } else {
					P1Jump.GetComponent<Button>().interactable = true;
				}
			}
		}

		if (SingletonBase<GameManager>.Instance.Player2Jumped != _Player2Jumped)
		{
			_Player2Jumped = SingletonBase<GameManager>.Instance.Player2Jumped;
			if (SingletonBase<GameManager>.Instance.Player2Jumped)
			{
				P2Jump.GetComponent<Button>().interactable = false;
			}
			else
			{
				P2Jump.GetComponent<Button>().interactable = true;
			}
		}
	}

	/// <summary>
	/// Nothing runs until the scene's map script exists. The help text needs the map theme, so it
	/// is set once at that point, before any mode setup.
	/// </summary>
	void Update()
	{
		if (!started)
		{
			if (_sceneScript.mapScript != null)
			{
				started = true;
				SetHelpText();
			}
			else
			{
				return;
			}
		}

		// For each mode, the first ready frame runs the late initialisation and later frames run
		// the per-frame handler. FootballKoth reuses the mission setup with the football per-frame
		// handler.
		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.Classic || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			if (!init)
			{
				init = true;
				LateInitializeFootball();
			}
			else
			{
				FootballUpdate();
			}
		}

		if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
		{
			if (!init)
			{
				init = true;
				LateInitializeFootballMission();
			}
			else
			{
				FootballMissionUpdate();
			}
		}

		if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth)
		{
			if (!init)
			{
				init = true;
				LateInitializeFootballMission();
			}
			else
			{
				FootballUpdate();
			}
		}

		// The goal countdown shows the whole part of counterValue: from 4.15 it shows 4, drops to
		// 3 after about 0.08 s, and reaches 0 after about 2.3 s.
		if (GoalMenu.activeInHierarchy)
		{
			Text digits;
			digits = GoalMenu.transform.Find("Counter").GetComponent<Text>();
			digits.text = "" + Mathf.Floor(counterValue);
			counterValue -= Time.deltaTime * 1.8f;
		}
		else
		{
			counterValue = 4.15f;
		}

	}

	#endregion

	/// <summary>
	/// Swaps the controls for the pause menu. Child 0 of the menu is shown only in Tournament and
	/// SecretSoccer, and the last child and the retry button are hidden in Tournament.
	/// </summary>
	void OnClickPauseFootball()
	{
		_activeControlPanel.SetActive(false);
		panelPauseMenu.SetActive(true);

		if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament || SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer)
		{
			panelPauseMenu.transform.GetChild(0).gameObject.SetActive(true);
		}
		else
		{
			panelPauseMenu.transform.GetChild(0).gameObject.SetActive(false);
		}

		if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			retryButton.SetActive(false);
			panelPauseMenu.transform.GetChild(panelPauseMenu.transform.childCount - 1).gameObject.SetActive(false);
		} else {
			retryButton.SetActive(true);
			panelPauseMenu.transform.GetChild(panelPauseMenu.transform.childCount - 1).gameObject.SetActive(true);
		}

		// _currentPanel now points at the pause menu, so round-state events show or hide it
		// instead of the controls.
		_currentPanel = panelPauseMenu;
		_sceneScript.Pause();
		_pauseMenuVisible = true;
		_hudUiScript.ShowPauseText();
	}

	void OnClickPauseFootballMission()
	{
		_activeControlPanel.SetActive(false);
		panelPauseMenu.SetActive(true);

		if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament || SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer)
		{
			panelPauseMenu.transform.GetChild(0).gameObject.SetActive(true);
		}
		else
		{
			panelPauseMenu.transform.GetChild(0).gameObject.SetActive(false);
		}

		if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			retryButton.SetActive(false);
			panelPauseMenu.transform.GetChild(panelPauseMenu.transform.childCount - 1).gameObject.SetActive(false);
		} else {
			retryButton.SetActive(true);
			panelPauseMenu.transform.GetChild(panelPauseMenu.transform.childCount - 1).gameObject.SetActive(true);
		}


		_currentPanel = panelPauseMenu;
		_sceneScript.Pause();
		_pauseMenuVisible = true;
		_hudUiScript.ShowPauseText();
	}

	/// <summary>
	/// On suspend only the scene is paused. On resume the back-key path runs with appPause set, so
	/// an open dialog is left open and the usual checks decide whether to pause.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if(pause)
        {
			_sceneScript.Pause();
        }
        else
        {
			OnAndroidBackButtonClick(true);
        }
	}

	/// <summary>
	/// Ignored once the round is over. Held buttons are cleared afterwards, because their release
	/// events would be lost while the controls panel is hidden.
	/// </summary>
	public void OnClickPause()
	{
		if (_sceneScript.roundOver)
		{
			return;
		}

		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.Classic || _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			OnClickPauseFootball();
		}
		else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
		{
			OnClickPauseFootballMission();
		}

		ResetControls();
	}

	/// <summary>
	/// In Tournament with the pause menu open, leaving needs confirmation in the forfeit dialog,
	/// and only its first callback calls Back. Every other case returns at once.
	/// </summary>
	public void OnClickBack()
	{
		if (panelPauseMenu.gameObject.activeInHierarchy)
	    {
			if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
		    {
				TournamentForfeitDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<TournamentForfeitDialog>();
				dialog.Show(()=>{
					SingletonBase<DialogManager>.Instance.CloseDialog();
					_sceneScript.Back();
				}, ()=>{
					SingletonBase<DialogManager>.Instance.CloseDialog();
				});
                return;
		  	}
	    }

		// Sound effects are unmuted before leaving when the stored preference is 1.
		if (PlayerPrefs.GetInt("SoundFXEnabled") == 1)
		{
			SingletonBase<AudioManager>.Instance.UnMuteFX();
		}

		_sceneScript.Back();
	}

	void OnClickUnpauseFootball()
	{
		panelPauseMenu.SetActive(false);
		_activeControlPanel.SetActive(true);
		_currentPanel = _activeControlPanel;
		_sceneScript.Unpause();
		_pauseMenuVisible = false;
		_hudUiScript.HidePauseText();
	}

	void OnClickUnpauseFootballMission()
	{
		panelPauseMenu.SetActive(false);
		_activeControlPanel.SetActive(true);
		_currentPanel = _activeControlPanel;
		_sceneScript.Unpause();
		_pauseMenuVisible = false;
		_hudUiScript.HidePauseText();
	}

	public void OnClickUnpause()
	{
		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.Classic || _gman.matchSettings.gameMode == Utils.GameMode.FootballKoth || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			OnClickUnpauseFootball();
		} else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission) {
			OnClickUnpauseFootballMission();
		}
	}

	/// <summary>
	/// Restarts the match, hides the drone menu items and keeps the scene paused until the player
	/// taps the splash. The offer branch resets the counter to 0, while the splash branch adds 1.
	/// </summary>
	void OnClickRetryFootball()
	{
		_activeControlPanel.SetActive(true);
		_sceneScript.Retry();
		DroneMenuHandler menu = FindObjectOfType<DroneMenuHandler>();
        menu.HideAllMenuItems();
		_sceneScript.Pause();

		if (SingletonBase<AdsHelper>.Instance.IsAdReady() && SingletonBase<GameManager>.Instance.normalMatchCounter >= 2 && _gman.matchSettings.gameMode != Utils.GameMode.Tournament)
        {
			_activeControlPanel.SetActive(false);
			panelPauseMenu.SetActive(false);
			ShowSpecialOfferSplash();
			_hudUiScript.HidePauseText();
			SingletonBase<GameManager>.Instance.normalMatchCounter = 0;
        }
        else
        {	
			ShowTutorialSplash();
			SingletonBase<GameManager>.Instance.normalMatchCounter++;
        }

		_pauseMenuVisible = false;
		panelPauseMenu.SetActive(false);
		_hudUiScript.HidePauseText();
	}

	/// <summary>
	/// Mission retry: the game-over menu is hidden and the help splash always follows, with no
	/// special offer.
	/// </summary>
	void OnClickRetryFootballMission()
	{
		panelGameOverMenu.SetActive(false);
		_activeControlPanel.SetActive(true);
		_sceneScript.Retry();
		DroneMenuHandler menu = FindObjectOfType<DroneMenuHandler>();
		menu.HideAllMenuItems();
		_sceneScript.Pause();
		ShowTutorialSplash();

		_pauseMenuVisible = false;
		panelPauseMenu.SetActive(false);
		_hudUiScript.HidePauseText();
	}

	void OnClickRetryFootballKoth()
	{
		panelGameOverMenu.SetActive(false);
		_activeControlPanel.SetActive(true);
		_sceneScript.Retry();
		DroneMenuHandler menu = FindObjectOfType<DroneMenuHandler>();
		menu.HideAllMenuItems();
		_sceneScript.Pause();
		ShowTutorialSplash();

		_pauseMenuVisible = false;
		panelPauseMenu.SetActive(false);
		_hudUiScript.HidePauseText();
	}

	/// <summary>
	/// Only logs analytics for a restart, with a key chosen by mode and by one or two players. The
	/// retry itself happens in OnClickRetry.
	/// </summary>
	public void ClickRetryBeforeEnd()
	{
		// logging retry
		if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission)
		{
			SingletonBase<AnalyticsManager>.Instance.LogMissionEvent(AnalyticsManager.MissionEvent.Restarted,
				SingletonBase<NewSportsMissionManager>.Instance.GetCurrentMission().MissionID);
		}
		else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth)
		{
			SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult, new Dictionary<string, string>() { { "KothRestart", SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().id.ToString() } });
		}
		else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Football && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
		{
			SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string>() { { "GameRestart1P", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
		}
		else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Football && !SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
		{
			SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string>() { { "GameRestart2P", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
		}
		else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
		{
			SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string>() { { "GameRestartSuperSoccer1P", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
		}
		else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer && !SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
		{
			SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, new Dictionary<string, string>() { { "GameRestartSuperSoccer2P", SingletonBase<GameManager>.Instance.matchSettings.level.ToString() } });
		}
	}
	/// <summary>
	/// Classic, Football, SecretSoccer and Tournament share the football retry; missions and
	/// king-of-the-hill each have their own.
	/// </summary>
	public void OnClickRetry()
	{
		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.Classic || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			OnClickRetryFootball();
		}
		else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
		{
			OnClickRetryFootballMission();
		}
		else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth)
		{
			OnClickRetryFootballKoth();
		}
	}

	/// <summary>
	/// The up button sets the vertical axis to 1 on press and back to 0 on release.
	/// </summary>
	public void OnBtnDownP1Up()
	{
		_p1VerticalVirtualAxis.Update(1);
	}

	public void OnBtnDownP2Up()
	{
		_p2VerticalVirtualAxis.Update(1);
	}

	public void OnBtnUpP1Up()
	{
		_p1VerticalVirtualAxis.Update(0);
	}

	public void OnBtnUpP2Up()
	{
		_p2VerticalVirtualAxis.Update(0);
	}

	/// <summary>
	/// Pressing a direction always wins; the held flag is kept so the release handler can restore
	/// the other direction.
	/// </summary>
	public void OnBtnDownP1Left()
	{
		_btnP1LeftDown = true;
		_p1HorizontalVirtualAxis.Update(-1);
	}

	/// <summary>
	/// On release the axis falls back to the opposite direction if that button is still held,
	/// otherwise to 0. For example, hold right (1), press left (-1), release left, and the axis
	/// returns to 1.
	/// </summary>
	public void OnBtnUpP1Left()
	{
		_btnP1LeftDown = false;
		if (_btnP1RightDown)
		{
			_p1HorizontalVirtualAxis.Update(1);
		}
		else
		{
			_p1HorizontalVirtualAxis.Update(0);
		}
	}

	public void OnBtnDownP1Right()
	{
		_btnP1RightDown = true;
		_p1HorizontalVirtualAxis.Update(1);
	}

	public void OnBtnUpP1Right()
	{
		_btnP1RightDown = false;
		if (_btnP1LeftDown)
		{
			_p1HorizontalVirtualAxis.Update(-1);
		}
		else
		{
			_p1HorizontalVirtualAxis.Update(0);
		}
	}

	public void OnBtnDownP2Left()
	{
		_btnP2LeftDown = true;
		_p2HorizontalVirtualAxis.Update(-1);
	}

	public void OnBtnUpP2Left()
	{
		_btnP2LeftDown = false;
		if (_btnP2RightDown)
		{
			_p2HorizontalVirtualAxis.Update(1);
		}
		else
		{
			_p2HorizontalVirtualAxis.Update(0);
		}
	}

	public void OnBtnDownP2Right()
	{
		_btnP2RightDown = true;
		_p2HorizontalVirtualAxis.Update(1);
	}

	public void OnBtnUpP2Right()
	{
		_btnP2RightDown = false;
		if (_btnP2LeftDown)
		{
			_p2HorizontalVirtualAxis.Update(-1);
		}
		else
		{
			_p2HorizontalVirtualAxis.Update(0);
		}
	}

	/// <summary>
	/// Tapping the help splash starts the game. It does nothing before the late initialisation has
	/// run, and it hides both the help and offer splashes.
	/// </summary>
	public void OnTutorialButtonClick()
	{
		if (!init)
			return;

		_activeControlPanel.SetActive(true);
		_currentPanel = _activeControlPanel;
		tutorialSplash.SetActive(false);
		specialOfferSplash.SetActive(false);

		_sceneScript.StartGame();
		if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer || SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			// The tagged bars are collected once per screen; later matches reuse the list.
			if (SuperSoccerBars == null)
			{
				GameObject[] SecretSoccerObjects = GameObject.FindGameObjectsWithTag("SecretSoccerUI");
				
				SuperSoccerBars = new List<SecretSoccerBar>();

				foreach (GameObject SecretSoccerObject in SecretSoccerObjects)
				{
					SuperSoccerBars.Add(SecretSoccerObject.GetComponent<SecretSoccerBar>());
				}
			}

			// Binds each bar to every car in the scene with the same player. Cars spawned later
			// are bound in EventHappened.
			foreach (SecretSoccerBar _bar in SuperSoccerBars)
			{
				foreach (CarBehavior _car in _sceneScript.cars)
				{
					if (_car.GetPlayer() == _bar.Player)
					{
						_bar.Init(_car as SecretSoccerCarBehaviour);
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the help key for the mode. For football modes later keys replace earlier ones: a
	/// Football or Icehockey theme keeps score_x_goals, other themes get score_x_points, and
	/// MotorSports ends with race_to_finish. The current matchLength fills the placeholder, so it
	/// must be set first.
	/// </summary>
	void SetHelpText()
	{
		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			LocalizedLabel _help = tutorialSplash.transform.Find("HelpText").gameObject.GetComponent<LocalizedLabel>();

			string[] replaceStrings = { SingletonBase<GameManager>.Instance.matchLength.ToString() };
			_help.SetKey("score_x_goals", replaceStrings);

			if (_sceneScript.mapScript.theme != Utils.LevelTheme.Football && _sceneScript.mapScript.theme != Utils.LevelTheme.Icehockey)
			{
				_help.SetKey("score_x_points", replaceStrings);
			}

			if(_sceneScript.mapScript.theme == Utils.LevelTheme.MotorSports) {
				_help.SetKey("race_to_finish");
			}
		}
		else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission) {

			LocalizedLabel _help = tutorialSplash.transform.Find("HelpText").gameObject.GetComponent<LocalizedLabel>();

			_help.SetKey(SingletonBase<NewSportsMissionManager>.Instance.GetCurrentMission().OverrideHelpText, SingletonBase<NewSportsMissionManager>.Instance.GetCurrentMission().OverrideHelpTextReplaceKeys);
		}
		else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth)
		{
			LocalizedLabel _help = tutorialSplash.transform.Find("HelpText").gameObject.GetComponent<LocalizedLabel>();

			_help.SetKey(SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().descriptionKey,
				SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge().descriptionReplaceStrings);
		}
	}

	void ShowTutorialSplashFootball()
	{
		tutorialSplash.SetActive(true);

		// A positive override length always wins; otherwise these football modes use 3 goals and
		// Classic keeps its current length.
		if (SingletonBase<GameManager>.Instance.overrideMatchLength > 0)
		{
			SingletonBase<GameManager>.Instance.matchLength = SingletonBase<GameManager>.Instance.overrideMatchLength;
		}
		else if(SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			SingletonBase<GameManager>.Instance.matchLength = 3;
		}

		// The help text is rebuilt after the length changes, so the splash shows the new goal
		// count.
		SetHelpText();
		panelFootballModeUI.GetComponent<FootballModeUI>().SetCorrectStarAmount();
		SingletonBase<GameManager>.Instance.currentGameType = GameManager.GameType.OneVSOne;
	}

	/// <summary>
	/// King-of-the-hill always uses a match length of 1 and counts as a mission game type.
	/// </summary>
	void ShowTutorialSplashFootballKoth()
	{
		tutorialSplash.SetActive(true);
		SingletonBase<GameManager>.Instance.matchLength = 1;
		SetHelpText();
		SingletonBase<GameManager>.Instance.currentGameType = GameManager.GameType.Mission;
	}

	void ShowTutorialSplashFootballMission()
	{
		tutorialSplash.SetActive(true);
		SetHelpText();
		panelFootballModeUI.GetComponent<FootballModeUI>().SetCorrectStarAmount();
		SingletonBase<GameManager>.Instance.currentGameType = GameManager.GameType.Mission;
	}

	void ShowTutorialSplash()
	{
		if (_gman.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.Classic || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			ShowTutorialSplashFootball();
		}
		else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
		{
			ShowTutorialSplashFootballMission();
		}
		else if (_gman.matchSettings.gameMode == Utils.GameMode.FootballKoth)
		{
			ShowTutorialSplashFootballKoth();
		}
	}

	/// <summary>
	/// Resets the counter before the offer, so a skipped or accepted offer restarts the count
	/// toward the next one.
	/// </summary>
	void ShowSpecialOfferSplash()
	{
		SingletonBase<GameManager>.Instance.normalMatchCounter = 0;

		ShowSpecialRulesPopup();
}

	/// <summary>
	/// Picks a rule uniformly from a weighted list. SecretSoccer gets 3 Hyper, 3 TwoVSTwo and 1
	/// Crazy (3/7, 3/7, 1/7); other modes get 6 TwoVSTwo and 1 Crazy (6/7, 1/7). Hyper is only ever
	/// offered where cars are SecretSoccerCarBehaviour.
	/// </summary>
	void ShowSpecialRulesPopup()
	{
		string gameType = SingletonBase<GameManager>.Instance.matchSettings.gameMode.ToString();
		List<Utils.SpecialRules> rules = new List<Utils.SpecialRules>();

		if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer)
		{
			rules.Add(Utils.SpecialRules.HyperMode);
			rules.Add(Utils.SpecialRules.HyperMode);
			rules.Add(Utils.SpecialRules.HyperMode);
		}
		else
		{
			rules.Add(Utils.SpecialRules.TwoVSTwo);
			rules.Add(Utils.SpecialRules.TwoVSTwo);
			rules.Add(Utils.SpecialRules.TwoVSTwo);
		}
		rules.Add(Utils.SpecialRules.TwoVSTwo);
		rules.Add(Utils.SpecialRules.TwoVSTwo);
		rules.Add(Utils.SpecialRules.TwoVSTwo);
		rules.Add(Utils.SpecialRules.CrazyMode);

		Utils.SpecialRules rule = rules[UnityEngine.Random.Range(0, rules.Count)];

		if (rule == Utils.SpecialRules.CrazyMode)
		{
			SpecialRulesCrazyDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<SpecialRulesCrazyDialog>();
			// Accepting stores the setup delegate and starts the ad; the setup runs only from the
			// ad callback. Skipping logs the choice and starts a normal match.
			dialog.Show("crazy", () => {
				specialMatchSetupDel = ()=>{
					SingletonBase<GameManager>.Instance.matchSettings.rules = Utils.SpecialRules.CrazyMode;

					if (SingletonBase<GameManager>.Instance.overrideMatchLength > 0)
					{
						SingletonBase<GameManager>.Instance.matchLength = SingletonBase<GameManager>.Instance.overrideMatchLength;
					}
					else
					{
						SingletonBase<GameManager>.Instance.matchLength = 5;
					}

					SetHelpText();

					// Time is frozen and the help splash shown, so the match waits for the splash
					// tap as in a normal start.
					Time.timeScale = 0;
					tutorialSplash.SetActive(true);
					_activeControlPanel.SetActive(true);

					// Two independent rolls add car doubles: 1/2 chance for the first and 1/20 for
					// a second.
					if (UnityEngine.Random.Range(0, 2) == 1)
						(this._sceneScript as FootballScene).CreateCarDoubles();
					if (UnityEngine.Random.Range(0, 20) == 1)
						(this._sceneScript as FootballScene).CreateCarDoubles();

					// Rolls the same bonuses and scale changes as EventHappened for cars already
					// in the scene; the bonuses apply only in SecretSoccer.
					foreach (CarBehavior _car in this._sceneScript.cars)
					{
						if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.SecretSoccer) {
							if (UnityEngine.Random.Range(0, 2) == 1)
								(_car as SecretSoccerCarBehaviour)._jumpChargeBonus += UnityEngine.Random.Range(0, 50);
							if (UnityEngine.Random.Range(0, 2) == 1)
								(_car as SecretSoccerCarBehaviour)._shootPowerBonus = (UnityEngine.Random.Range(0.0f, 1.0f));
						}
						if (UnityEngine.Random.Range(0, 2) == 1)
							_car.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
						if (UnityEngine.Random.Range(0, 3) == 1)
							_car.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
					}

					panelFootballModeUI.GetComponent<FootballModeUI>().SetCorrectStarAmount();
					ClosePause();
				};
				StartAd("crazy_mode");

				SingletonBase<AnalyticsManager>.Instance.LogEvent("SpecialRules" + gameType, new Dictionary<string, object>() { { rule.ToString(), "start" } });
				SingletonBase<DialogManager>.Instance.CloseDialog();
			}, () => {//skip
				SingletonBase<AnalyticsManager>.Instance.LogEvent("SpecialRules" + gameType, new Dictionary<string, object>() { { rule.ToString(), "skip" } });
				StartNormalMatch();
			});
		}
		else if (rule == Utils.SpecialRules.HyperMode)
		{
			SpecialRulesHyperDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<SpecialRulesHyperDialog>();
			dialog.Show("hyper", () => {
				specialMatchSetupDel = ()=>{
					SingletonBase<GameManager>.Instance.matchSettings.rules = Utils.SpecialRules.HyperMode;

					if (SingletonBase<GameManager>.Instance.overrideMatchLength > 0)
					{
						SingletonBase<GameManager>.Instance.matchLength = SingletonBase<GameManager>.Instance.overrideMatchLength;
					}
					else
					{
						SingletonBase<GameManager>.Instance.matchLength = 5;
					}

					SetHelpText();

					Time.timeScale = 0;
					tutorialSplash.SetActive(true);
					_activeControlPanel.SetActive(true);

					// Every car gets the fixed hyper bonuses; the cast relies on hyper being
					// offered only in SecretSoccer.
					foreach (CarBehavior _car in this._sceneScript.cars)
					{
						(_car as SecretSoccerCarBehaviour)._jumpChargeBonus = 50f;
						(_car as SecretSoccerCarBehaviour)._shootPowerBonus = 1f;
					}

					panelFootballModeUI.GetComponent<FootballModeUI>().SetCorrectStarAmount();
					ClosePause();
				};
				StartAd("hyper_mode");

				SingletonBase<AnalyticsManager>.Instance.LogEvent("SpecialRules" + gameType, new Dictionary<string, object>() { { rule.ToString(), "start" } });
				SingletonBase<DialogManager>.Instance.CloseDialog();
			}, () => {//skip
				SingletonBase<AnalyticsManager>.Instance.LogEvent("SpecialRules" + gameType, new Dictionary<string, object>() { { rule.ToString(), "skip" } });
				StartNormalMatch();
			});
		}
		else if (rule == Utils.SpecialRules.TwoVSTwo)
		{
			SpecialRules2vs2Dialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<SpecialRules2vs2Dialog>();
			dialog.Show("2vs2", () => {
				specialMatchSetupDel = ()=>{
					SingletonBase<GameManager>.Instance.matchSettings.rules = Utils.SpecialRules.TwoVSTwo;

					if (SingletonBase<GameManager>.Instance.overrideMatchLength > 0)
					{
						SingletonBase<GameManager>.Instance.matchLength = SingletonBase<GameManager>.Instance.overrideMatchLength;
					}
					else
					{
						SingletonBase<GameManager>.Instance.matchLength = 5;
					}

					// The car doubles are created before the help text and freeze, so all four
					// cars exist when the player taps to start.
					StartSpecialRound();
					SetHelpText();

					Time.timeScale = 0;
					SingletonBase<GameManager>.Instance.PlayerData.twovstwocounter = 0;
					tutorialSplash.SetActive(true);
					_activeControlPanel.SetActive(true);
					SingletonBase<GameManager>.Instance.normalMatchCounter = 0;
				    panelFootballModeUI.GetComponent<FootballModeUI>().SetCorrectStarAmount();
					ClosePause();
				};
				StartAd("2vs2");

				SingletonBase<AnalyticsManager>.Instance.LogEvent("SpecialRules" + gameType, new Dictionary<string, object>() { { rule.ToString(), "start" } });
				SingletonBase<DialogManager>.Instance.CloseDialog();
			}, () => {//skip
				SingletonBase<AnalyticsManager>.Instance.LogEvent("SpecialRules" + gameType, new Dictionary<string, object>() { { rule.ToString(), "skip" } });
				StartNormalMatch();
			});
		}
	}

	/// <summary>
	/// Shows a rewarded ad tagged with the rule. The first callback runs the stored setup, or a
	/// normal match if none is set; the other two callbacks fall back to a normal match.
	/// </summary>
	void StartAd(string specialRule)
	{
		string gameType = SingletonBase<GameManager>.Instance.matchSettings.gameMode.ToString();
        SingletonBase<AdsHelper>.Instance.ShowRewardedAd(specialRule, Utils.AdRewardType.SpecialRules, gameType, 0, () => {
            if(specialMatchSetupDel != null)
                specialMatchSetupDel();
            else
                StartNormalMatch();
        }, () => {
			StartNormalMatch();
		}, string.Empty, () => {
			StartNormalMatch();
		});
	}

	
	/// <summary>
	/// Hides the pause menu and its text and shows the controls once the special setup is done.
	/// </summary>
	void ClosePause()
	{
		_activeControlPanel.SetActive(true);
		panelPauseMenu.SetActive(false);
		_currentPanel = panelPauseMenu;
		_pauseMenuVisible = false;
		_hudUiScript.HidePauseText();
	}

	/// <summary>
	/// Clears any special rule, sets the default length (the override if positive, else 3 for
	/// football modes), starts the game through the splash handler and resets both offer counters.
	/// </summary>
	public void StartNormalMatch()
	{
		SingletonBase<GameManager>.Instance.matchSettings.rules = Utils.SpecialRules.None;
	

		if (SingletonBase<GameManager>.Instance.overrideMatchLength > 0)
		{
			SingletonBase<GameManager>.Instance.matchLength = SingletonBase<GameManager>.Instance.overrideMatchLength;
		}
		else if(SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Football || _gman.matchSettings.gameMode == Utils.GameMode.SecretSoccer || _gman.matchSettings.gameMode == Utils.GameMode.Tournament)
		{
			SingletonBase<GameManager>.Instance.matchLength = 3;
		}
		OnTutorialButtonClick();
		SingletonBase<GameManager>.Instance.PlayerData.twovstwocounter = 0;
		SingletonBase<GameManager>.Instance.normalMatchCounter = 0;
		panelFootballModeUI.GetComponent<FootballModeUI>().SetCorrectStarAmount();
	}

	/// <summary>
	/// Failure menu uses button layout 2 with retry and back. The replay button is shown only when
	/// recording is supported.
	/// </summary>
	public void ShowMissionFailed()
	{
		watchReplyButton.SetActive(SingletonBase<RecordingManager>.Instance.IsSupported());
		retryButton.SetActive(true);
		backButton.SetActive(true);
		backButtonMissionComplete.SetActive(false);
		panelGameOverMenu.SetActive(true);
		panelGameOverMenu.GetComponent<GameOverPanel>().UseButtonLayout(2);
		panelFootballModeUI.GetComponent<FootballModeUI>().HideStars();
	}

	/// <summary>
	/// King-of-the-hill end screen: the failure-style menu plus the star display for earned and
	/// newly earned stars.
	/// </summary>
	public void ShowKothStars(int stars, int newStars)
	{
		retryButton.SetActive(true);
		backButton.SetActive(true);
		backButtonMissionComplete.SetActive(false);
		watchReplyButton.SetActive(SingletonBase<RecordingManager>.Instance.IsSupported());
		panelGameOverMenu.SetActive(true);
		panelGameOverMenu.GetComponent<GameOverPanel>().UseButtonLayout(2);
		panelFootballModeUI.GetComponent<FootballModeUI>().HideStars();
		KothStars.GetComponent<KothStarsEnding>().ShowStars(stars, newStars);
		KothStars.SetActive(true);
	}

	public void ShowSecretSoccerEndMenu()
	{
		StartCoroutine(DelayedEnding(2));
	}

	/// <summary>
	/// Waits in real time, so a frozen time scale does not delay it. A Tournament player who scored
	/// fewer than matchLength is offered one last chance; the counter is saved before the dialog,
	/// so it is offered once.
	/// </summary>
	IEnumerator DelayedEnding(float t)
	{
		yield return new WaitForSecondsRealtime(t);

		if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Tournament &&
			SingletonBase<GameManager>.Instance.footballScore1 < SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.PlayerData.LastChanceUsed <= 0)
        {
			SingletonBase<GameManager>.Instance.PlayerData.LastChanceUsed++;
			SingletonBase<GameManager>.Instance.SaveGame();

			LastChanceDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<LastChanceDialog>();
			dialog.Show(OnClickLastChance, OnCloseLastChance);
		}
		
		// The end menu is set up even while the last-chance dialog is open, with only the
		// mission-complete back button.
		panelGameOverMenu.SetActive(true);
		panelGameOverMenu.GetComponent<GameOverPanel>().UseButtonLayout(1);
		panelGameOverMenu.GetComponent<GameOverPanel>().buttonPanelObj.SetActive(true);
		watchReplyButton.SetActive(SingletonBase<RecordingManager>.Instance.IsSupported());
		retryButton.SetActive(false);
		backButton.SetActive(false);
		backButtonMissionComplete.SetActive(true);
		skipMissionButton.SetActive(false);


		if (!SingletonBase<GameManager>.Instance.GetFlag(DatabaseVariables.VariableFlag.SuperSoccerOnly)) {
			panelFootballModeUI.GetComponent<FootballModeUI>().hideRewardDronesAndShowEndGameMenu();
		}
	}

	/// <summary>
	/// Watching the rewarded ad retries the match through OnClickRetry.
	/// </summary>
	public void OnClickLastChance()
    {
		SingletonBase<AdsHelper>.Instance.ShowRewardedAd("LastChance", Utils.AdRewardType.LastChance, "LastChance", 0, OnClickRetry, null);
	}

	public void OnCloseLastChance()
    {
		SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdDismissed, "LastChance");
    }

	/// <summary>
	/// End menu after reward drones. With gamePhase above 7 it offers retry and back, except after
	/// a won mission. Earlier phases hide the casino menu and show only a continue prompt.
	/// </summary>
	public void hideRewardDronesAndShowEndGameMenu()
	{
		panelGameOverMenu.SetActive(true);
		panelGameOverMenu.GetComponent<GameOverPanel>().UseButtonLayout(1);
		panelGameOverMenu.GetComponent<GameOverPanel>().buttonPanelObj.SetActive(true);
		watchReplyButton.SetActive(SingletonBase<RecordingManager>.Instance.IsSupported());
		retryButton.SetActive(false);
		backButton.SetActive(false);
		backButtonMissionComplete.SetActive(false);
		skipMissionButton.SetActive(false);
		panelFootballModeUI.GetComponent<FootballModeUI>().hideRewardDronesAndShowEndGameMenu();

		// The casino menu found here is the one CasinoWasPressed later unsubscribes from.
		cm = FindObjectOfType<CasinoMenu>();
		if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase > 7)
		{
			if(SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission && (_sceneScript as FootballScene).player1Won)
            {
				retryButton.SetActive(false);
				backButton.SetActive(false);
				skipMissionButton.SetActive(false);
				backButtonMissionComplete.SetActive(true);
			} else {
				retryButton.SetActive(true);
				backButton.SetActive(true);
				backButtonMissionComplete.SetActive(false);
			}

			FindObjectOfType<ShopMenuHandler>().HideShopAndShowJustPrizeMachine();
			// In one-player matches an event is raised for each AI car, with its id.
			if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
			{
				foreach (CarBehavior _car in _sceneScript.cars)
				{
					if (_car.AIControlled) DDSportsEventManager.AddSportsEvent(DDSportsEvents.Saw_AI_Car, _car.id);
				}
			}
		} 
		else
		{
			cm.gameObject.SetActive(false);
			retryButton.SetActive(false);
			backButton.SetActive(false);
			skipMissionButton.SetActive(false);
			backButtonMissionComplete.SetActive(true);
			watchReplyButton.SetActive(false);
			PressToContinue.SetActive(true);
		}
	}

	void ShowAdSkipPopUp()
	{
	}

	void HidePopUp()
	{
	}

	void SkipWithAd()
	{
	}

	/// <summary>
	/// Brings back the game-over menu with a back button and removes itself from the casino's done
	/// event, so it runs once per subscription.
	/// </summary>
	public void CasinoWasPressed()
	{
		backButton.SetActive(true);
		panelGameOverMenu.SetActive(true);
		cm._done -= CasinoWasPressed;
	}

	/// <summary>
	/// Clears held-button flags and zeros all four axes, so a button held during a pause or round
	/// change does not keep steering.
	/// </summary>
	void ResetControls()
	{
		_btnP1LeftDown = false;
		_btnP1RightDown = false;
		_btnP2LeftDown = false;
		_btnP2RightDown = false;
		_p1HorizontalVirtualAxis.Update(0);
		_p2HorizontalVirtualAxis.Update(0);
		_p1VerticalVirtualAxis.Update(0);
		_p2VerticalVirtualAxis.Update(0);
	}

	/// <summary>
	/// During a round the coin counter is pushed back to z -500, and at game end it returns to z 0
	/// unless the SuperSoccerOnly flag is set. Multi-touch is on only while a game runs, so two
	/// players can press buttons at once.
	/// </summary>
	void GameStateChangedFootball(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
			case GameStateEvent.RoundStarted:
                CoinCounter.transform.localPosition = new Vector3(CoinCounter.transform.localPosition.x, CoinCounter.transform.localPosition.y, -500f);
				ResetControls();
				_currentPanel.SetActive(true);
				break;

			case GameStateEvent.RoundEnded:
				_currentPanel.SetActive(false);
				ResetControls();
				break;

			case GameStateEvent.GameStarted:
				ResetControls();
				panelGameOverMenu.SetActive(false);
				Input.multiTouchEnabled = true;

				SingletonBase<GameManager>.Instance.PlayerData.statistics.footballGamesStarted++;

				break;

			case GameStateEvent.GameEnded:
				_currentPanel.SetActive(false);

				if (!SingletonBase<GameManager>.Instance.GetFlag(DatabaseVariables.VariableFlag.SuperSoccerOnly)) {
					CoinCounter.transform.localPosition = new Vector3(CoinCounter.transform.localPosition.x, CoinCounter.transform.localPosition.y, 0f);
				}

				Input.multiTouchEnabled = false;
				break;
		}
	}

	void GameStateChangedFootballMission(GameStateEvent gameStateEvent)
	{
		GameStateChangedFootball(gameStateEvent);
	}

	void GameStateChanged(GameStateEvent gameStateEvent)
	{
		GameStateChangedFootball(gameStateEvent);
	}

	/// <summary>
	/// Only the Back key is handled, and it uses the same path as the pause event.
	/// </summary>
	void OnKeyDown(InputManager.Keys key)
	{
		switch (key)
		{
			case InputManager.Keys.Back:
				OnAndroidBackButtonClick();
				break;
		}
	}

	void HideAllPanels()
	{
		panel1PControls.SetActive(false);
		panel2PControls.SetActive(false);
		panelPauseMenu.SetActive(false);
		panelGameOverMenu.SetActive(false);
		panelFootballModeUI.SetActive(false);
	}

	void SetupCoins()
	{
	}

	/// <summary>
	/// Returns true only when it paused or left the match. It first closes a dialog or game-over
	/// popup, then does nothing in Multiplayer, while a splash shows, between rounds before the
	/// game-over menu appears, or when blockBackButton is set. Otherwise it leaves after the round,
	/// or toggles the pause menu.
	/// </summary>
	private bool OnAndroidBackButtonClick(bool appPause = false)
	{
		if (!appPause && SingletonBase<DialogManager>.Instance.CloseDialogWithBackButton())
		{
			return false;
		}

		if (panelGameOverMenu.GetComponent<GameOverPanel>().activePopup != null && panelGameOverMenu.GetComponent<GameOverPanel>().activePopup.gameObject.activeSelf)
		{
			panelGameOverMenu.GetComponent<GameOverPanel>().activePopup.Hide();
			return false;
		}

		if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Multiplayer)
		{
			return false;
		}

		if (tutorialSplash.activeInHierarchy)
		{
			return false;
		}

		if (!panelGameOverMenu.activeInHierarchy && _sceneScript.roundOver)
		{
			return false;
		}

		if (specialOfferSplash.activeSelf)
		{
			return false;
		}

		if (blockBackButton)
        {
			return false;
        }

		if (_sceneScript.roundOver)
		{
			OnClickBack();
			return true;
		}
		else
		{
			if (!_pauseMenuVisible)
			{
				OnClickPause();
				return true;
			}
			else
			{
				OnClickUnpause();
				return false;
			}
		}
	}

	void DelayedPause()
	{
		StartCoroutine(TryToPause(5));
	}

	/// <summary>
	/// Retries the back-key path each frame until it pauses or leaves, or until maxTime seconds of
	/// frame time have passed.
	/// </summary>
	IEnumerator TryToPause(float maxTime)
	{
		float t = 0;

		while (t < maxTime)
		{
			t += Time.deltaTime;
			if (OnAndroidBackButtonClick())
			{
				break;
			}
			yield return null;
		}
	}
}
