/*
 * Runs the car and arena selection screen. Each frame the start button is enabled only when the
 * arena list and both car lists sit on unlocked items and the first-time-flow phase allows it. On
 * entry the match settings are reset and the red side is set up for either the CPU or a second
 * player. The join and CPU buttons switch player 2 between human and computer by flipping
 * matchSettings.p2AIOn and showing or hiding the red list. Opening the skin dialog disables touch
 * on every scroll list, and the dialog's close callback turns them back on through
 * RefreshScrollLists. Play sets up football mode, loads the Game scene and, unless a test level is
 * in use, logs menu and selection analytics.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Reads and writes GameManager's matchSettings, which OnClickPlay uses when it starts the match.
/// </summary>
public class CarSelectionMenu : MenuScreenBase {

    public GameObject SportsTypePopUp;
    public GameObject chooseHelmetButton;
    public Sprite helmetUpImage;
    public Sprite helmetDownImage;
    public Sprite carUpImage;
    public Sprite carDownImage;
    public Button LeftArrowForLevels;
    public Button RightArrowForLevels;
    public GameObject P2CarName;
    public GameObject scrollViewRedArrowsContainer;
    public GameObject scrollViewCarsBlue;
    public GameObject scrollViewCarsRed;
    public GameObject ThemeButtonTutorial;
    public GameObject scrollViewArenas;
    public GameObject tapToJoinButton;
    public Image scrollViewBgRed;
    public Sprite bgGray;
    public Sprite bgRed;
    public GameObject useCPUButton;
    public Text cpuOrP2Text;
    public GameObject caption;
    public GameObject coinMeter;
    public GameObject startGameButton;
    private LocalizationManager lman;
    private bool _resourcesLoaded = false;

    private int _activeBlueCarID = 0;
    private int _activeRedCarID = 0;
    private int _activeBlueHelmetID = 0;
    private int _activeRedHelmetID = 0;
    private int _activeArena = 0;
    private bool _scrollListButtonSelected = false;
    private bool _submitButtonDown = false;
    private bool _scrollListActive = false;
    public GameObject carSelectionScrollViewItemPrefab;
    private bool showCars = true;
    public List<Image> listOfInstantiatedCarThumbnails = new List<Image>();
    private bool setNativesToThumbnails = true;
    private int selectedItem = 0;
    public GameObject BackButton;

    /// <summary>
    /// Holds the phase seen on the previous frame. It starts at -1, so a phase that is already 20
    /// on the first Update still triggers the back-button highlight once.
    /// </summary>
    private int currentGamePhase = -1;

    protected override void Update() {

        base.Update();

        // The check runs every frame, so the start button follows scrolling with no callbacks. It
        // stays off unless all three lists are on unlocked items.
        if (scrollViewArenas.GetComponent<ArenaScrollView>().UnlockedItemSelected
            && scrollViewCarsBlue.GetComponent<CarScrollView>().UnlockedItemSelected
            && scrollViewCarsRed.GetComponent<CarScrollView>().UnlockedItemSelected) {
            startGameButton.GetComponent<SoundButton>().interactable = true;
        }
        else {
            startGameButton.GetComponent<SoundButton>().interactable = false;
        }

        // Comparing with last frame's phase makes the highlight fire only on the frame the phase
        // becomes 20, not on every frame after it.
        if (GameManager.Instance.PlayerData.gamePhase == 20 && currentGamePhase != 20) {
            FirstTimeFlowHighlighter.Instance.ResetHighlight();
            FirstTimeFlowHighlighter.Instance.Highlight(BackButton);
        }

        currentGamePhase = GameManager.Instance.PlayerData.gamePhase;
        
        // This also turns off the Button component, so whatever the check above set, Start cannot
        // be pressed while the phase is below 30.
        if (GameManager.Instance.PlayerData.gamePhase < 30) {
            startGameButton.GetComponent<Button>().interactable = false;
        }
    }

    public override void Show() {

        base.Show();

        scrollViewArenas.GetComponent<ArenaScrollView>().Refresh();
        scrollViewCarsBlue.GetComponent<CarScrollView>().Refresh();
        scrollViewCarsRed.GetComponent<CarScrollView>().Refresh();
    }


    public override void WillExitMenu() {

        base.WillExitMenu();

        // Both pop-ups are closed on the way out. WillEnterMenu reopens the theme tutorial only
        // while the player's flag is still set.
        if (SportsTypePopUp.activeSelf) {
            SportsTypePopUp.SetActive(false);
        }

        if (ThemeButtonTutorial.activeSelf) {
            ThemeButtonTutorial.SetActive(false);
        }
    }


    public override void WillEnterMenu() {

        base.WillEnterMenu();

        SportsTypePopUp.SetActive(false);

        if (GameManager.Instance.PlayerData.showThemeTutorial) {
            ThemeButtonTutorial.SetActive(true);
        }

        // Phase 18 becomes 19 only here, and only once, because later entries see 19. The new
        // phase is logged and saved right away.
        if (GameManager.Instance.PlayerData.gamePhase == 18) {
            GameManager.Instance.PlayerData.gamePhase++;
            AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
            GameManager.Instance.SaveGame();
        }
    }

    public override void DidEnterMenu() {
        base.DidEnterMenu();
    }


    protected override void OnEnable() {

        base.OnEnable();

        lman = LocalizationManager.Instance;
        GameManager gman = GameManager.Instance;

        // Each time the screen is enabled, the chosen game mode is copied in and the ball scale,
        // timer and player scales go back to their defaults, before the CPU or two-player layout
        // is picked.
        gman.matchSettings.gameMode = gman.selectedGameMode;
        _gman.matchSettings.ballScale = 1.0f;
        _gman.matchSettings.timer = 0;
        _gman.matchSettings.p1Scale = 1.0f;
        _gman.matchSettings.p2Scale = 1.0f;

        // Single player: the red side is handed to the CPU, which hides its list, and player 2's
        // car and helmet are reset to 0. When p1AIOn is set, neither branch runs and the car lists
        // keep their previous active state.
        if (!gman.matchSettings.p1AIOn && gman.matchSettings.p2AIOn) {
            scrollViewCarsBlue.SetActive(true);
            scrollViewCarsRed.SetActive(false);

            OnClickUseCPU();

            showCars = true;
            _gman.matchSettings.p2Car = 0;
            _gman.matchSettings.p2Helmet = 0;

            positionEnableScrolllistButtons();
        }
        else if (!gman.matchSettings.p1AIOn && !gman.matchSettings.p2AIOn) {
            scrollViewCarsBlue.SetActive(true);
            scrollViewCarsRed.SetActive(true);
            showCars = true;

            positionEnableScrolllistButtons();
        }
        
    }
    /// <summary>
    /// With a scroll list active, back returns focus to the first button and disables the lists.
    /// Only when no list is active does back leave the screen.
    /// </summary>
    protected override void OnAppleTVBackButtonClick() {
        if (_scrollListActive) {
            EventSystem.current.SetSelectedGameObject(firstSelectedButton);
            disableAllScrollLists();
        }
        else {
            TransitionToPreviousScreen();
        }
    }

    /// <summary>
    /// Forces football mode and zeroes both scores. It is called from OnClickPlay just before the
    /// scene loads.
    /// </summary>
    void SetupFootballMode() {
        _gman.selectedGameMode = Utils.GameMode.Football;
        _gman.footballScore1 = 0;
        _gman.footballScore2 = 0;

        //reset car helmets in football, so that NPOT cars will appear in the FB team car skin instead of globe.
        _gman.matchSettings.p1Helmet = -1;
        _gman.matchSettings.p2Helmet = -1;
    }

    public void setArenaScrollActive() {
    }

    public void setBlueCarsScrollActive() {
    }

    public void setBlueHelmetsScrollActive() {
    }

    public void setRedCarsScrollActive() {
    }

    public void setRedHelmetsScrollActive() {
    }

    public void positionEnableScrolllistButtons() {

        GameManager gman = GameManager.Instance;
        Vector2 pos;
    }

    /// <summary>
    /// Turns off touch and input on all three lists and cancels touches in progress, so nothing
    /// scrolls behind a dialog. EnableAllScrollLists reverses each of these flags.
    /// </summary>
    public void disableAllScrollLists() {
        ScrollViewBehavior scrollItemsBlue = scrollViewCarsBlue.GetComponent<ScrollViewBehavior>();
        scrollItemsBlue.touchEnabled = false;
        scrollItemsBlue.inputControlEnabled = false;
        scrollItemsBlue.allowTouchFromAnywhere = true;
        scrollItemsBlue.CancelAllTouches();

        ScrollViewBehavior scrollItemsRed = scrollViewCarsRed.GetComponent<ScrollViewBehavior>();
        scrollItemsRed.touchEnabled = false;
        scrollItemsRed.inputControlEnabled = false;
        scrollItemsRed.allowTouchFromAnywhere = true;
        scrollItemsRed.CancelAllTouches();

        ScrollViewBehavior scrollItemsArenas = scrollViewArenas.GetComponent<ScrollViewBehavior>();
        scrollItemsArenas.touchEnabled = false;
        scrollItemsArenas.inputControlEnabled = false;
        scrollItemsArenas.allowTouchFromAnywhere = true;
        scrollItemsArenas.CancelAllTouches();
    }

    /// <summary>
    /// Runs when the skin dialog closes. It re-enables all lists, then rebuilds only the affected
    /// player's car list and selects carID again, so the same car stays selected after the rebuild.
    /// </summary>
    public void RefreshScrollLists(bool player1, int carID) {
        EnableAllScrollLists();
        if (player1) {
            scrollViewCarsBlue.GetComponent<CarScrollView>().Refresh();
            scrollViewCarsBlue.GetComponent<CarScrollView>().SelectItem(carID);
        }
        else {
            scrollViewCarsRed.GetComponent<CarScrollView>().Refresh();
            scrollViewCarsRed.GetComponent<CarScrollView>().SelectItem(carID);
        }
    }

    public void EnableAllScrollLists() {
        ScrollViewBehavior scrollItemsBlue = scrollViewCarsBlue.GetComponent<ScrollViewBehavior>();
        scrollItemsBlue.touchEnabled = true;
        scrollItemsBlue.inputControlEnabled = true;
        scrollItemsBlue.allowTouchFromAnywhere = false;
        scrollItemsBlue.CancelAllTouches();

        ScrollViewBehavior scrollItemsRed = scrollViewCarsRed.GetComponent<ScrollViewBehavior>();
        scrollItemsRed.touchEnabled = true;
        scrollItemsRed.inputControlEnabled = true;
        scrollItemsRed.allowTouchFromAnywhere = false;
        scrollItemsRed.CancelAllTouches();

        ScrollViewBehavior scrollItemsArenas = scrollViewArenas.GetComponent<ScrollViewBehavior>();
        scrollItemsArenas.touchEnabled = true;
        scrollItemsArenas.inputControlEnabled = true;
        scrollItemsArenas.allowTouchFromAnywhere = false;
        scrollItemsArenas.CancelAllTouches();
    }


    #region BUTTON_CALLBACKS

    /// <summary>
    /// Makes player 2 a human. It clears p2AIOn, shows the red list, arrows and name, swaps the
    /// background to red and offers the CPU button to undo this.
    /// </summary>
    public void OnClickTapToJoin() {
        tapToJoinButton.SetActive(false);
        _gman.matchSettings.p2AIOn = false;
        scrollViewCarsRed.SetActive(true);
        scrollViewRedArrowsContainer.SetActive(true);
        P2CarName.SetActive(true);
        useCPUButton.SetActive(true);
        scrollViewBgRed.sprite = bgRed;
        cpuOrP2Text.text = "P2";
    }

    /// <summary>
    /// The reverse of OnClickTapToJoin: it hands player 2 to the computer, hides the red list and
    /// name, and resets its current item to 0. OnEnable also calls it in single-player mode.
    /// </summary>
    public void OnClickUseCPU() {
        P2CarName.transform.GetChild(0).GetComponent<EmergeButtonScript>().Hide();
        P2CarName.transform.GetChild(0).gameObject.SetActive(false);
        tapToJoinButton.SetActive(true);
        _gman.matchSettings.p2AIOn = true;
        scrollViewCarsRed.SetActive(false);
        P2CarName.SetActive(false);
        useCPUButton.SetActive(false);
        scrollViewRedArrowsContainer.SetActive(false);
        scrollViewBgRed.sprite = bgGray;
        cpuOrP2Text.text = "CPU";
        scrollViewCarsRed.GetComponent<CarScrollView>().CurrentItem = 0;
}

    public void OnClickPlay() {
        // With a test level, the level is forced to 142 and the method returns right after the
        // scene load, so no analytics are logged.
        if (SingletonBase<GameManager>.Instance.useTestLevel) {
            _gman.matchSettings.level = 142;
        }

        SetupFootballMode();
        _gman.matchSettings.gameMode = Utils.GameMode.Football;
        SceneController.Instance.LoadScene("Game");
        SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;

        if (SingletonBase<GameManager>.Instance.useTestLevel) {
            return;
        }

        AnalyticsManager.Instance.LogEventMenuExited(Utils.Menus.CarSelection + ":" + "Game");
        AnalyticsManager.Instance.LogEventMenuEntered("Game" + ":" + Utils.Menus.CarSelection);


        // A car ID of 0 and a level of 0 or below are logged as "random"; anything else is logged
        // by its nameKey. For example, p1Car 0 and level -1 both give "random".
        string car1Name = (_gman.matchSettings.p1Car == 0? "random" : _gman.GetCar(_gman.matchSettings.p1Car).nameKey);
        string car2Name = (_gman.matchSettings.p2Car == 0? "random" : _gman.GetCar(_gman.matchSettings.p2Car).nameKey);
        string levelName = _gman.matchSettings.level <= 0? "random" : _gman.GetLevel(_gman.matchSettings.level).nameKey;
        
        AnalyticsController.Event("Car Selection P1", new string[] { "Game", "Start" }, new Dictionary<string, string>() { { "Car", car1Name } });
        AnalyticsController.Event("Level Selection", new string[] { "Game", "Start" }, new Dictionary<string, string>() { { "Level", levelName } });


        // The P2 car event is logged only when a human plays player 2. The custom event records
        // 1-player or 2-player together with the level number.
        if (!_gman.matchSettings.p2AIOn) {
            AnalyticsController.Event("Car Selection P2", new string[] { "Game", "Start" }, new Dictionary<string, string>() { { "Car", car2Name } });


            AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartNormalMatch2P, new Dictionary<string, string> { { "level", _gman.matchSettings.level.ToString() } });
            Debug.Log("Log car p1 " + car1Name + " car p2 " + car2Name + " level " + levelName);
        }
        else {
            AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartNormalMatchAI, new Dictionary<string, string> { { "level", _gman.matchSettings.level.ToString() } });
            Debug.Log("Log car p1 " + car1Name + " level " + levelName);
        }
    }

    /// <summary>
    /// A player value below 1 means player 1; any other value means player 2. A car of 0 opens no
    /// dialog. The close callback refreshes only that player's list.
    /// </summary>
    public void ShowCustomSkinPopup(int player) {
        disableAllScrollLists();
        if (player < 1) {
            if (_gman.matchSettings.p1Car != 0) {
                CustomizeSkinDialog csd = DialogManager.Instance.GetDialog<CustomizeSkinDialog>();
                csd.Show((CarID)_gman.matchSettings.p1Car, true, () => {
                    RefreshScrollLists(true, _gman.matchSettings.p1Car);
                });
            }
        }
        else {
            if (_gman.matchSettings.p2Car != 0) {
                CustomizeSkinDialog csd = DialogManager.Instance.GetDialog<CustomizeSkinDialog>();
                csd.Show((CarID)_gman.matchSettings.p2Car, false, () => {
                    RefreshScrollLists(false, _gman.matchSettings.p2Car);
                });
            }
        }
    }
    
    /// <summary>
    /// Each call toggles showCars. In car mode the button shows helmet sprites and the blue list is
    /// visible, with the red one unless the CPU plays player 2. In the other mode it shows car
    /// sprites and hides both car lists.
    /// </summary>
    public void SwapCarsToHelmets() {

        showCars = !showCars;

        if (showCars) {
            SpriteState mySpriteState = chooseHelmetButton.GetComponent<SoundButton>().spriteState;
            mySpriteState.pressedSprite = helmetDownImage;
            chooseHelmetButton.GetComponent<SoundButton>().spriteState = mySpriteState;
            chooseHelmetButton.GetComponent<Image>().sprite = helmetUpImage;
            scrollViewCarsBlue.SetActive(true);
            scrollViewCarsRed.SetActive(!_gman.matchSettings.p2AIOn);

        }
        else {
            SpriteState mySpriteState = chooseHelmetButton.GetComponent<SoundButton>().spriteState;
            mySpriteState.pressedSprite = carDownImage;
            chooseHelmetButton.GetComponent<SoundButton>().spriteState = mySpriteState;
            chooseHelmetButton.GetComponent<Image>().sprite = carUpImage;
            scrollViewCarsBlue.SetActive(false);
            scrollViewCarsRed.SetActive(false);
        }
    }

    public void OnClickBack() {
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.GameModesMenu);
    }
    
    #endregion BUTTON_CALLBACKS

    /// <summary>
    /// Clears the flag and saves, so WillEnterMenu stops showing the theme tutorial on later
    /// visits.
    /// </summary>
    public void DisableThemeTutorial(){
        GameManager.Instance.PlayerData.showThemeTutorial = false;
        ThemeButtonTutorial.SetActive(false);
        GameManager.Instance.SaveGame();
    }

}
