using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections;

public class MainMenu : MenuScreenBase 
{
	public void CreateBobbleHead()
	{
		BH = GameManager.Instance.CreateBobbleHead();
		if ( BH.GetComponent<SportsBobbleHeadManager>().Setup() ) 
		{
			BH.SetActive(true);

			BH.transform.parent = transform; 
			BH.transform.SetSiblingIndex(0);
			BH.GetComponent<SportsBobbleHeadManager>().ShowBubble(0);
			BH.transform.localPosition = Vector3.zero;
			BH.GetComponent<Animator>().SetInteger("State",1);
			BH.transform.localScale = Vector3.one;
			logo.SetActive(false);
			BH.GetComponent<SportsBobbleHeadManager>().SetupLayout();
		}
		else 
		{ 
			BH.SetActive(false);
			logo.SetActive(true);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (delayedEvent > 0f)
		{
			delayedEvent -= Time.deltaTime;
			if (delayedEvent <= 0f)
			{
				delayedEvent = 0f;
				if (delayedPop)
				{
					delayedPop = false;
				}
			}
		}
	}

	public override void WillExitMenu ()
	{
		if ( BH != null ) {

			BH.GetComponent<SportsBobbleHeadManager>().ShowBubble(0);

			Transform t = null;
			t = transform.Find("AnimatedFromRight");
			BH.transform.parent = t;
		}
		
		base.WillExitMenu ();
	}

	public override void WillEnterMenu()
	{
		base.WillEnterMenu ();
		if (Debug.isDebugBuild) 
		{
			testingMenu.SetActive (true);
		} else {
			testingMenu.SetActive (false);
		}

		if (GameManager.Instance.PlayerData.gamePhase == 0 ) 
		{
			missionsButton.transform.localPosition = new Vector3(0,missionsButton.transform.localPosition.y,0);
			coinButton.SetActive (false);
			logo.SetActive (true);
			singlePlayerButton.SetActive (false);
			kothButton.SetActive(false);
			missionsButton.GetComponent<PulseButton> ().Pulse ();
			transform.parent.localPosition = new Vector3 (0, 0, 0);
		} 
		else if (GameManager.Instance.PlayerData.gamePhase == 3 ) 
		{
			missionsButton.transform.localPosition = new Vector3(0,missionsButton.transform.localPosition.y,0);
			coinButton.SetActive (false);
			logo.SetActive (true);
			singlePlayerButton.SetActive (false);
			missionsButton.GetComponent<PulseButton> ().Pulse ();
			kothButton.SetActive(false);
		} 
		else if (GameManager.Instance.PlayerData.gamePhase <= 5 ) 
		{
			missionsButton.transform.localPosition = new Vector3(0,missionsButton.transform.localPosition.y,0);
			coinButton.SetActive (false);
			logo.SetActive (true);
			singlePlayerButton.SetActive (false);
			kothButton.SetActive(false);
			missionsButton.GetComponent<PulseButton> ().Pulse ();
		}
		else
		{
			singlePlayerButton.SetActive (true);
			missionsButton.SetActive (true);
			kothButton.SetActive(true);
			coinButton.SetActive (true);
			logo.SetActive (false);
		}
		if ( GameManager.Instance.PlayerData.gamePhase == 3 ) 
		{
			GameManager.Instance.PlayerData.gamePhase = 4;
		}

		if ( GameManager.Instance.PlayerData.gamePhase == 1 && GameManager.Instance.PlayerData.LadderOnboardingShown == true ) 
		{
			GameManager.Instance.PlayerData.gamePhase = 2;
		}
		
		if (GameManager.Instance.IsTabletResolution()) 
		{
			singlePlayerButton.transform.localPosition = new Vector3(singlePlayerButton.transform.localPosition.x, -90, 0);
			missionsButton.transform.localPosition = new Vector3(missionsButton.transform.localPosition.x, -90, 0);
			kothButton.transform.localPosition = new Vector3(kothButton.transform.localPosition.x, singlePlayerButton.transform.localPosition.y + 3.4f, 0);
			themedContent.transform.localPosition = new Vector3(themedContent.transform.localPosition.x,
			   singlePlayerButton.transform.localPosition.y + 3.4f, 0); 
		}

		bool found = false;
		for (int i = 0; i < GameManager.Instance.PlayerData.redRivals.Length; i++)
		{
			if (GameManager.Instance.PlayerData.currentLeagueStars == GameManager.Instance.PlayerData.redRivals[i].starAmount)
			{
				found = true;
				break;
			}
		}

		GameManager.Instance.kothChallengeManager.UpdateDaily(false);
	}

	public override void Hide ()
	{
		base.Hide();
	}

	public override void DidExitMenu ()
	{
		base.DidExitMenu ();
		Destroy(BH);
	}

	protected override void Awake() 
	{
		base.Awake();
	}

	protected override void Start ()
	{
		base.Start ();
		_lman = LocalizationManager.Instance;
		if (Debug.isDebugBuild) 
		{
			testingMenu = Instantiate (testingMenu);
			testingMenu.transform.parent = transform.parent;
			testingMenu.SetActive (true);
		}
		kothButton.GetComponent<ThemedButton>().ThemeDateDelegates(() => EventDates.HalloweenStartsOn(),() =>  EventDates.HalloweenEndsOn());
	   kothButton.GetComponent<ThemedButton>().Init();
	}

    [DllImport("__Internal")]

    public static extern bool CanOpenFbURL();

    void DetermineDevicePower()
    {
        QualitySettingsManager.Instance.DetermineDevicePower();
    }

    public override void DidEnterMenu()
    {

        base.DidEnterMenu();

        if(GameManager.Instance.firstTimeInMainMenu)
        {
            GameManager.Instance.firstTimeInMainMenu = false;
            AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.FirstTimeFlow, new Dictionary<string, string>() { { "Part", "Part 0b - Entered Main Menu" } });
        }

		Invoke("DetermineDevicePower", 2f);

        if ( _gman.daStoreInfo.updateAvailable ) 
        {
            Popup popup = MenuHandlerScript.GetPopup(Popups.UpdateAvailable);

            Popup.BtnDelegate close = () => 
            {
                popup.Hide ();
            };

            Popup.BtnDelegate update = () => 
            {
#if !UNITY_IOS
                Application.OpenURL ("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
#else
                Application.OpenURL("https://apps.apple.com/us/app/sports-racing-drive-ahead/id1463092569?ls=1");
#endif
            };

            string versionString = CurrentBundleVersion.version + " → " + _gman.daStoreInfo.currentStoreVersion;

            popup.Init
            (
                SingletonBase<LocalizationManager>.Instance.GetString("a_new_version_is_available_for_download"),
                versionString,
                string.Empty,
                string.Empty,
                string.Empty,
                null, default(Vector2), close, update
            );

            MenuHandlerScript.ShowPopup(popup, false);

            _gman.daStoreInfo.updateAvailable = false;
        }

        AnalyticsController.Event("Enter Main Menu", new string[] { "Menu" });

        delayedEvent = 0.5f;

		if (GameManager.Instance.firstTimeInMainMenuThisLaunch == true) {
			GameManager.Instance.firstTimeInMainMenuThisLaunch = false;
		}
		if( GameManager.Instance.PlayerData.gamePhase > 9 && GameManager.Instance.isOnline){
				if ((GameManager.Instance.GetServerTime () - GameManager.Instance.PlayerData.lastFreePrizeGiven).TotalDays > 1) {
					MenuHandler localMenuHandler = FindObjectOfType<MenuHandler>();
					Popup p = localMenuHandler.GetPopup(Popups.DailySpin);

					p.Init
					(
						string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2),
						() => 
						{
							p.Hide();
						}
					);

					localMenuHandler.ShowPopup (p, false);
				}
		}
	}

	public override void TransitionToPreviousScreen() 
	{
		Popup popup = MenuHandlerScript.GetPopup(Popups.NoCoins);

		Popup.BtnDelegate no = () => 
		{
			popup.Hide ();
		};
		
		Popup.BtnDelegate yes = () => 
		{
			Application.Quit ();
		};

		popup.Init(_lman.GetString("prompt_exit"), _lman.GetString("exit_description"), string.Empty, string.Empty, string.Empty, null, default(Vector2), no, yes);

		Sprite buttonNeg = SingletonBase<AssetManager>.Instance.GetSprite("button_quit_up");
        Sprite buttonPos = SingletonBase<AssetManager>.Instance.GetSprite("button_quit_down");
		popup.SetButtonImage(popup.button2Obj, buttonNeg, buttonPos);


		MenuHandlerScript.ShowPopup (popup, false);
	}

	public void OnClickSuperstarStadium() 
	{
		_gman.matchSettings.p1AIOn = false;
		_gman.matchSettings.p2AIOn = true;

		MenuHandlerScript.TransitionToNextScreen(Menus.SuperstarStadium);

	}

	public void OnClickMultiplayer() 
	{
        _gman.selectedGameMode = GameMode.Multiplayer;
		_gman.matchSettings.p1AIOn = false;
		_gman.matchSettings.p2AIOn = false;

		TransitionToNextScreen(Menus.CarSelection);
	}

	public void OnClickMissions()
	{
		TransitionToNextScreen(Menus.MissionSelection);
	}


	public void OnClickKingOfTheHill()
	{
		DailyKothChallenge koth = GameManager.Instance.kothChallengeManager.GetKothChallenge();
		Popup popup = MenuHandlerScript.GetPopup(Popups.KingOfTheHill);

		Popup.BtnDelegate close = () =>
		{
			popup.Hide();
		};
		
		Popup.BtnDelegate play = () =>
		{
			if (GameManager.Instance.PlayerData.openCarIds.Count > 1)
			{
				Popup p = MenuHandlerScript.GetPopup(Popups.CharacterSelect);
			
				Popup.BtnDelegate backD = () =>
				{
					p.Hide();
					OnClickKingOfTheHill();
				};
				Popup.BtnDelegate okD = () =>
				{
					if (GameManager.Instance.PlayerData.openCarIds.Contains(_gman.matchSettings.p1Car) || _gman.matchSettings.p1Car == 0)
					{
						EnterDir = 2;
						ExitDir = 2;
						
						_gman.matchSettings.p1AIOn = false;
						_gman.matchSettings.p2AIOn = true;
						
						_gman.selectedGameMode = GameMode.FootballKoth;
						_gman.footballScore1 = 0;
						_gman.footballScore2 = 0;
						_gman.matchSettings.p1Helmet = -1;
						_gman.matchSettings.p2Helmet = -1;
						_gman.matchSettings.timer = 30f;
						_gman.matchSettings.gameMode = GameMode.FootballKoth;
						_gman.matchLength = 1;

                        AnalyticsManager.Instance.LogEventMenuExited(Menus.Main + ":Game");
                        AnalyticsManager.Instance.LogEventMenuEntered("Game:" + Menus.Main);
                        AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartKoth, new Dictionary<string, string> { { "kothID", _gman.kothChallengeManager.GetKothChallenge().id.ToString() } });


                        SceneController.Instance.LoadScene("Game");
                        GameManager.Instance.activeScene = Scenes.Main;
						
						_gman.matchSettings.p2Car = 0;
						_gman.matchSettings.p2Helmet = 5;
						_gman.matchSettings.p1Helmet = 5;

						if (EventDates.IsHalloween())
						{
							if (koth.level[0] == 301)
							{
								koth.level[0] = 323;
							}

							if (koth.level[0] == 307)
							{
								koth.level[0] = 322;
							}

							if (koth.level[0] == 313)
							{
								koth.level[0] = 324;
							}
						}
						
						int[] levels = koth.level;
						_gman.matchSettings.level = levels[UnityEngine.Random.Range(0, levels.Length)];
						
						_gman.matchSettings.ballScale = 1f;
						_gman.matchSettings.p1Scale = 1f;
						_gman.matchSettings.p2Scale = 1f;
						
						_gman.kothChallengeManager.SetupKothParameters();
					}

					return;
				};

				p.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), backD, okD);
				
				popup.Hide();
				MenuHandlerScript.ShowPopup(p, false);
			} 
			else 
			{
				EnterDir = 2;
				ExitDir = 2;

				_gman.matchSettings.p1AIOn = false;
				_gman.matchSettings.p2AIOn = true;

				_gman.selectedGameMode = GameMode.FootballKoth;
				_gman.footballScore1 = 0;
				_gman.footballScore2 = 0;
				_gman.matchSettings.p1Helmet = -1;
				_gman.matchSettings.p2Helmet = -1;
				_gman.matchSettings.timer = 30f;
				_gman.matchSettings.gameMode = GameMode.FootballKoth;
				_gman.matchLength = 1;

                AnalyticsManager.Instance.LogEventMenuExited(Menus.Main + ":Game");
                AnalyticsManager.Instance.LogEventMenuEntered("Game:" + Menus.Main);
                AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartKoth, new Dictionary<string, string> { { "kothID", _gman.kothChallengeManager.GetKothChallenge().id.ToString() } });

                SceneController.Instance.LoadScene("Game");
                GameManager.Instance.activeScene = Scenes.Main;

				_gman.matchSettings.p2Car = 0;
				_gman.matchSettings.p2Helmet = 5;
				_gman.matchSettings.p1Car = 5;
				_gman.matchSettings.p1Helmet = 5;

				int[] levels = koth.level;

				if (EventDates.IsHalloween())
				{
					if (koth.level[0] == 301)
					{
						koth.level[0] = 323;
					}

					if (koth.level[0] == 307)
					{
						koth.level[0] = 322;
					}

					if (koth.level[0] == 313)
					{
						koth.level[0] = 324;
					}
				}
				
				_gman.matchSettings.level = levels[UnityEngine.Random.Range(0, levels.Length)];

				_gman.matchSettings.ballScale = 1f;
				_gman.matchSettings.p1Scale = 1f;
				_gman.matchSettings.p2Scale = 1f;

				_gman.kothChallengeManager.SetupKothParameters();
			}
		};

		popup.transform.Find("LeaderboardButton").GetComponent<Button>().onClick.AddListener( delegate
		{
			GameManager.Instance.GetComponent<SportsLeaderboardManager>().ShowLeaderboard();
		});

		int starAward = koth.getStars.Invoke(GameManager.Instance.PlayerData.currentKothScore);
		float requiredScore = -1f;

		if (starAward < 1)
		{
			requiredScore = koth.star1;
		} 
		else if (starAward < 2)
		{
			requiredScore = koth.star2;
		}
		else if (starAward < 3)
		{
			requiredScore = koth.star3;
		}

		float currentScore = GameManager.Instance.PlayerData.currentKothScore;
		string requiredScoreText = requiredScore.ToString();
		float highScore = GameManager.Instance.GetLeaderBoard.GetHighScore();
		string highScoreText = highScore.ToString();

		if (koth.scoreIsLength) // cm to m
		{
			currentScore = currentScore / 100f;

			requiredScore = requiredScore / 100f;
			requiredScoreText = requiredScore.ToString("n2") + " m";

			highScore = highScore / 100f;
			highScoreText = highScore.ToString() + " m";
		}
		else if (koth.scoreIsTime)
		{
			currentScore = currentScore / 100f;

			requiredScore = requiredScore / 100f;
			requiredScoreText = requiredScore.ToString("n2") + " s";

			highScore = highScore / 100f;
			highScoreText = highScore.ToString() + " s";
		}

		popup.Init(string.Empty, 
			SingletonBase<LocalizationManager>.Instance.GetFormattedString(koth.descriptionKey, koth.descriptionReplaceStrings), 
			currentScore >= 0 ? GameManager.Instance.kothChallengeManager.CurrentKothScoreToText() : "-", 
			requiredScore >= 0 ? requiredScoreText : "-", "-",
			null, default(Vector2), close, play);

		popup.extraText3.SetActive(false);
		popup.gameObject.transform.Find("WorldRecord").gameObject.SetActive(false);
		popup.gameObject.transform.Find("LeaderboardButton").gameObject.SetActive(false);
		popup.gameObject.transform.Find("TopScoreBlings").gameObject.SetActive(false);
		MenuHandlerScript.ShowPopup(popup, false);
	}

	IEnumerator TryToGetHighScore(DailyKothChallenge koth, Popup popup, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);

		GameManager.Instance.GetLeaderBoard.LoadScoresFromLeaderboard();

		float highScore = GameManager.Instance.GetLeaderBoard.GetHighScore();
		string highScoreText = highScore.ToString();

		if (koth.scoreIsTime)
		{
			highScore = highScore / 100f;
			highScoreText = highScore.ToString() + " s";
		}
		
		popup.extraText3.GetComponent<Text>().text = GameManager.Instance.GetLeaderBoard.GetHighScore() == -1 ? "-" : highScoreText;

		if (GameManager.Instance.GetLeaderBoard.GetHighScore() == -1)
		{
			StartCoroutine(TryToGetHighScore(koth, popup, 2f));
		}
	}
	
	public void OnClickProgress()
	{
		TransitionToNextScreen(Menus.NewProgressionMenu);
	}
	public void OnClick1P() 
	{
		if (_gman.PlayerData.gamePhase <= 0)
		{
			EnterDir = 2;
			ExitDir = 2;

			_gman.matchSettings.p1AIOn = false;
			_gman.matchSettings.p2AIOn = true;

			_gman.selectedGameMode = GameMode.Football;
			_gman.footballScore1 = 0;
			_gman.footballScore2 = 0;
			_gman.matchSettings.p1Helmet = -1;
			_gman.matchSettings.p2Helmet = -1;
			_gman.matchSettings.timer = 0f;
			_gman.matchSettings.gameMode = GameMode.Football;

			AnalyticsManager.Instance.LogEventMenuExited(Menus.Main + ":Game");
            AnalyticsManager.Instance.LogEventMenuEntered("Game:" + Menus.Main);

			SceneController.Instance.LoadScene("Game");
			GameManager.Instance.activeScene = Scenes.Main;
			
			_gman.matchSettings.p2Car = 5;
			_gman.matchSettings.p2Helmet = 5;
			_gman.matchSettings.p1Car = 5;
			_gman.matchSettings.p1Helmet = 5;
			
			int[] levels = { 51, 116, 121, 128, 129 };
			_gman.matchSettings.level = levels[UnityEngine.Random.Range(0, levels.Length)];
			
			_gman.matchSettings.ballScale = 1f;
			_gman.matchSettings.p1Scale = 1f;
			_gman.matchSettings.p2Scale = 1f;
			
			string carName2 = _gman.matchSettings.p1Car == 0 ? "random" : _gman.GetCar(_gman.matchSettings.p1Car).nameKey;
			string carNameTwo = _gman.matchSettings.p2Car == 0 ? "random" : _gman.GetCar(_gman.matchSettings.p2Car).nameKey;
			string levelName = _gman.matchSettings.level == 0 ? "random" : _gman.GetLevel (_gman.matchSettings.level).nameKey;
			
			AnalyticsController.Event("Car Selection P1", new string[] { "Game", "Start" }, new Dictionary<string, string>{{ "Car", carName2 }});
			AnalyticsController.Event("Level Selection", new string[] { "Game", "Start"}, new Dictionary<string, string>{{ "Level", levelName }});
		} 
		else 
		{
			_gman.matchSettings.p1AIOn = false;
			_gman.matchSettings.p2AIOn = true;

			TransitionToNextScreen(Menus.CarSelection);
		}
	}
	
	public void OnClick2P() 
	{
		_gman.matchSettings.p1AIOn = false;
		_gman.matchSettings.p2AIOn = false;

		MenuHandlerScript.TransitionToNextScreen(Menus.ModeSelection2P);
		GameManager.Instance.PlayerData.seenGuideItems.Add("Wifi2PGuide");
	}

	public void OnClickOnline() {
	}

	public void OnClickEveryplay () 
	{
		Debug.Log ("Everyplay selected");
	}
	
	public void OnClickFacebook () 
	{
		Debug.Log ("Facebook selected");

			if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
			{	
				Application.OpenURL("fb://facewebmodal/f?href=https://www.facebook.com/DriveAheadSports/");
			} 
			else 
			{
				Application.OpenURL("https://www.facebook.com/page/251580915244851/");
			}
	}

	public void FacebookLikeClicked() 
	{
		if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
		{
			Application.OpenURL("fb://facewebmodal/f?href=https://www.facebook.com/DriveAheadSports/");
		}
		else
		{
			Application.OpenURL("https://www.facebook.com/251580915244851/");
		}

		GameManager gman = GameManager.Instance;
		
		if ( gman.PlayerData.fbLikeRewardReclaimed ) { return; }
		
		gman.PlayerData.fbLikeRewardReclaimed = true;
		gman.PlayerData.coins += GlobalConstants.FBLikeRewardAmount;

        GameManager.Instance.GotIncomeFromSource(GlobalConstants.FBLikeRewardAmount, "FB like reward");

        gman.SaveGame();
		GameManager.Instance.AddCoins(GlobalConstants.FBLikeRewardAmount);

		AnalyticsController.Event("Like On Facebook Clicked", new string[]{ "Social" });
		Debug.Log("Facebook like complete.");
	}
	
	public void OnClickMoreGames () 
	{
		if ( Debug.isDebugBuild ) { return; }
		
		Debug.Log ("More Games selected");
		Application.OpenURL("market://search?q=pub:Pribevik+Ltd.");
	}
	
	public void OnClickAchievements() 
	{
		if ( GameManager.Instance.loadingSocial ) { return; }

		if ( !GameManager.Instance.achievementsInit )
		GameManager.Instance.SAM.Initialize();

		if ( Social.localUser.authenticated ) {
			Social.ShowAchievementsUI();
		} else {
			GameManager.Instance.loadingSocial = true;

			Social.localUser.Authenticate( (bool success) => {
				GameManager.Instance.loadingSocial = false;

				if ( success ) {
					GameManager.Instance.PlayerData.askLogin = true;
					GameManager.Instance.SaveGame();
					
					Social.ShowAchievementsUI();
				} else {
					GameManager.Instance.PlayerData.askLogin = false;
					
					Popup popup = MenuHandlerScript.GetPopup(Popups.Info);

					Popup.BtnDelegate ok = () =>  { popup.Hide(); };

					string txt = SingletonBase<LocalizationManager>.Instance.GetString("sorry");
					string msg = SingletonBase<LocalizationManager>.Instance.GetString("cannot_log_in");
					
					popup.Init( txt, msg, string.Empty, string.Empty, string.Empty, null, default(Vector2), ok, null);

					MenuHandlerScript.ShowPopup(popup, false);
				}
			});
		}
	}

    public void AddTenUpgradePointsToAll()
    {
        for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.handlingLevels[i] += 10;
        }

        for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.massLevels[i] += 10;
        }

        for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.accelerationLevels[i] += 10;
        }
    }
    
    public void DecreaseTenUpgradePointsToAll()
    {
        for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.handlingLevels[i] -= 10;
        }

        for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.massLevels[i] -= 10;
        }

        for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.accelerationLevels[i] -= 10;
        }
    }

    public void UpgradeAllCharactersToMax()
    {
        for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.handlingLevels[i] = StaticDataObjects.Cars[i].maxHandlingLevel + 20;
        }

        for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.massLevels[i] = StaticDataObjects.Cars[i].maxDensityLevel + 20;
        }

        for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.accelerationLevels[i] = StaticDataObjects.Cars[i].maxVelocityLevel + 20;
        }

    }

    public void ResetAllCharactersToMin()
    {
        for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.handlingLevels[i] = 0;
        }

        for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.massLevels[i] = 0;
        }

        for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++)
        {
            GameManager.Instance.PlayerData.accelerationLevels[i] = 0;
        }
    }

	#region Testing Menu
	[SerializeField]
	public GameObject missionsButton;

	[SerializeField]
	public GameObject socialMediaDropDownButton;

	[SerializeField]
	public GameObject singlePlayerButton;

	[SerializeField]
	public GameObject kothButton;

	[SerializeField]
	public GameObject coinButton;

	[SerializeField]
    public GameObject buttonOptions;

	[SerializeField]
	public GameObject slidingPanel;
	
	[SerializeField]
	public GameObject logo;
	
	[SerializeField]
	public GameObject testingMenu;

	[SerializeField]
	public GameObject themedContent;

	[SerializeField]
	public RectTransform animatedFromBottom;

	[SerializeField]
	public Button achievementButton;

	[SerializeField]
	public Sprite achievementImageIOS;

	public void IAPOnClick()
    {
    }

	public void OpenAllCarsLevelsHelmets() 
	{
		if (!Debug.isDebugBuild) 
		{
			return;
		}
		
		foreach (CarBehavior car in StaticDataObjects.Cars)
		{
			if (car.unlockedBy == UnlockedBy.None)
			{
				continue;
			}

			GameManager.Instance.PlayerData.openCarIds.Add(car.id);
		}
		
		foreach (Arena l in StaticDataObjects.Levels)
		{
			if (l.unlockedBy == UnlockedBy.None)
			{
				continue;
			}

			GameManager.Instance.PlayerData.openLevelIds.Add(l.id);
		}
		
		GameManager.Instance.PlayerData.firstUpgradePointWon = true;
		GameManager.Instance.PlayerData.firstCarWon = true;
		GameManager.Instance.PlayerData.firstLevelWon = true;

		GameManager.Instance.SaveGame();
	}
	
	public void AddMaxUpgradePoints() 
	{
		for (int i = 0; i < StaticDataObjects.Cars.Length; i++)
		{
			GameManager.Instance.PlayerData.characterUpgradePoints[i] = 300;
		}

		GameManager.Instance.SaveGame();
	}
	
	public void OpenBasicCarsLevelsHelmets() 
	{
		if (!Debug.isDebugBuild) 
		{
			return;
		}

		GameManager.Instance.PlayerData.openCarIds.Clear();
		GameManager.Instance.PlayerData.openLevelIds.Clear();
		
		GameManager.Instance.PlayerData.openCarIds.UnionWith(new int[]{ 5, });
		GameManager.Instance.PlayerData.openLevelIds.UnionWith(new int[]{ 51, 95, 113, 116, 121 });

		for (int i = 0; i < GameManager.Instance.PlayerData.handlingLevels.Count; i++)
		{
			GameManager.Instance.PlayerData.handlingLevels[i] = 0;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.massLevels.Count; i++)
		{
			GameManager.Instance.PlayerData.massLevels[i] = 0;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.accelerationLevels.Count; i++)
		{
			GameManager.Instance.PlayerData.accelerationLevels[i] = 0;
		}

		for (int i = 0; i < GameManager.Instance.PlayerData.characterUpgradePoints.Count; i++)
		{
			GameManager.Instance.PlayerData.characterUpgradePoints[i] = 100;
		}

		GameManager.Instance.PlayerData.firstUpgradePointWon = false;
		GameManager.Instance.PlayerData.firstCarWon = false;
		GameManager.Instance.PlayerData.firstLevelWon = false;
		
		GameManager.Instance.SaveGame();
		ReloadScene();
	}

	public void RemoveAllNonUsedUpgradePoints()
	{
		for (int i = 0; i < GameManager.Instance.PlayerData.characterUpgradePoints.Count; i++)
		{
			GameManager.Instance.PlayerData.characterUpgradePoints[i] = 0;
		}

		GameManager.Instance.SaveGame();
	}
	
	public void AddCoins() {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        GameManager.Instance.PlayerData.coins += 1001;
        GameManager.Instance.SaveGame();
        FindObjectOfType<CoinCounterAnimation>().PlayCoins(1001, true);
    }

	public void DecreaseCoins() 
	{
        if (!Debug.isDebugBuild)
        {
            return;
        }

        GameManager.Instance.PlayerData.coins = 0;
        GameManager.Instance.SaveGame();
    }
	
	public void IncreaseOnBoarding()
	{
		GameManager.Instance.PlayerData.gamePhase++;
		Debug.Log ("OnBoardingPhase: " + GameManager.Instance.PlayerData.gamePhase);
		if (GameManager.Instance.PlayerData.gamePhase == 1) 
		{
			ReloadScene ();
		}
		GameManager.Instance.SaveGame ();
	}

	public void ResetOnBoarding()
	{
		GameManager.Instance.PlayerData.gamePhase = 0;
		Debug.Log ("OnBoardingPhase: " + GameManager.Instance.PlayerData.gamePhase);
		GameManager.Instance.PlayerData.LadderOnboardingShown = false;
		GameManager.Instance.PlayerData.CompletedTutorials = new SerializableSet<string>();
		GameManager.Instance.SaveGame ();
	}

	public void ReloadScene()
	{
		SceneController.Instance.LoadScene ("Menu");
		Debug.Log ("OnBoardingPhase: " + GameManager.Instance.PlayerData.gamePhase);
	}

	public void HideDebugMenu()
	{
		if (!Debug.isDebugBuild) 
		{
			return;
		}

		testingMenu.SetActive(false);
	}

    public void ChangeLanguage()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        LocalizationManager.Instance.LoadLanguage(LocalizationManager.Instance.GetNextLanguage().ToString());
		SceneController.Instance.LoadScene ("Menu");
	}

	public void CreateNextDailyMission()
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}
	}

	public void IncreaseOverride()
	{
		GameManager.Instance.overrideMatchLength++;
	}

	public void ResetOverride()
	{
		GameManager.Instance.overrideMatchLength = 0;
	}

	#endregion Testing Menu
	

	public void OnClickUpgrade()
	{
		
	}

	#region MainMenuCoinButtonsDissapear
	private void SetupCoins()
	{
		Vector3 pos = singlePlayerButton.transform.position;
		pos.x = 0;
		pos.y = 5;

		Transform flyingCoins = coinButton.transform.Find("FlyingCoins");
		
		flyingCoins.position = pos;

		Transform meter = coinButton.transform.Find("CoinMeter");

		flyingCoins.GetComponent<ParticleAttraction>().RestoreDefaultPosition();
		GameManager.Instance.activeCoinMeter = coinButton;
		
		GameManager.Instance.delayCoins = 0f;
	}
	#endregion


	public void IncreaseAI() {
		GameManager.Instance.PlayerData.AIDifficulty++;
	}
	
	public void ResetAI() {
		GameManager.Instance.PlayerData.AIDifficulty = 0;
	}

	public void ResetMissions()
	{
		GameManager.Instance.PlayerData.statistics.dailySportsChallengesCompleted = 0;
		GameManager.Instance.PlayerData.previousDailyChallengesWithId.Clear();
		GameManager.Instance.PlayerData.previousDailyChallenges.Clear();
	}
	
	public void GetNextMission()
	{
		GameManager.Instance.PlayerData.statistics.dailySportsChallengesCompleted++;
	}

	public void GetNextMission(int id)
	{
		GameManager.Instance.PlayerData.statistics.dailySportsChallengesCompleted++;
	}

	public void ResetAdSkip() 
	{
		GameManager.Instance.PlayerData.resetAdSkip = GameManager.Instance.GetServerOrDeviceTime();
		Debug.Log(GameManager.Instance.PlayerData.resetAdSkip);
	}

	public void ToggleDebugMenu()
	{
		testingMenu.GetComponent<TestingMenuButtons>().AllContainer.SetActive(!testingMenu.GetComponent<TestingMenuButtons>().AllContainer.activeInHierarchy);
	}

	private float delayedEvent = 0f;
	private bool delayedPop = true;
	private LocalizationManager _lman = null;


	public void ResetEveryplayFailSafeState()
	{
	}
	private GameObject BH;
}
