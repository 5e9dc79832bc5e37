/*
 * Drives every menu screen and popup from one canvas object. Init picks a start screen from a
 * saved order or from the player's game phase, fills the back stack and subscribes to the back
 * key. TransitionToNextScreen and TransitionToPreviousScreen swap screens by showing one screen
 * and hiding the other. Each screen then reports back through ToTransitionFinished and
 * FromTransitionFinished, and no new swap is accepted until both have done so. Popups are either
 * shown at once above the rest, or queued so only the head of the queue is visible; PopupDismissed
 * moves the queue on and destroys the popup. The back key tries, in order, dialogs, the top popup,
 * screen-specific closes and the back stack, and ends in a quit prompt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Utils;
using UnityEngine;
using UnityEngine.UI;

public class MenuHandler : MonoBehaviour {

    //DEBUG RELATED - the top most part so dev doesn't have to scroll
    [Header("Debug")]
    public GameObject testingMenu;

    /// <summary>
    /// Each screen object below is returned by GetMenuScreenByType for one Menus value; this class
    /// only activates and animates them and never creates them.
    /// </summary>
    [Header("Menu Objects")]
    public GameObject mainMenuObj;
    public GameObject modeSelectionMenuObj;
    public GameObject carSelectionMenuObj;
    public GameObject casinoMenuObj;
    public GameObject statisticsMenuObj;
    public GameObject iapShopMenuObj;
    public GameObject missionMenuObj;
    public GameObject missionSelectionMenuObj;
    public GameObject settingsMenuObj;
    public GameObject modeSelection2PMenuObj;
    public GameObject superstarStadiumMenuObj;
    public GameObject voteForNewSport;
    public GameObject characterUpgrades;

    // NEW SLIDE IN MENU
    public GameObject Sidebar;

    public GameObject NewProgressionMenu;
    public GameObject SuperSoccerModeMenu;
    public GameObject gameModesMenu;
    public GameObject superSoccer1PTournamentModeMenu;
    public GameObject NavigationBar;

    //POPUPS
    [Header("Popups")]
    public GameObject saleIapPopupPrefab;
    /// <summary>
    /// These prefabs are cloned fresh on every request by GetPopupByType or the Show...Popup
    /// methods; infoPopupPrefab is also the fallback for popup types with no case.
    /// </summary>
    public GameObject infoPopupPrefab;
    public GameObject freeGiftPopupPrefab;
    public GameObject noCoinsPopUpPrefab;
    public GameObject zeroWinChancePopupPrefab;
    public GameObject winPopUpPrefab;
    public GameObject dailyRewardPopUpPrefab;
    public GameObject notifyPopoupPrefab;
    public GameObject textWithCoinShowerPopuPrefab;
    public GameObject ImageWithDescriptionPopupPrefab;
    public GameObject itemUnlockedPopup;
    public GameObject skipMissionPopup;
    public GameObject iapPopupPrefab;
    public GameObject dailyChallengeRewardPopupPrefab;
    public GameObject giftPopupPrefab;
    public GameObject updateAvailablePrefab;
    public GameObject claimingMissionRewardsPrefab;
    public GameObject seasonEndPrefab;
    public GameObject seasonChestPrefab;
    public GameObject seasonBonusStarsPrefab;
    public GameObject seasonBeganPrefab;
    public GameObject LeagueOnboardingPrefab;
    public GameObject NoTicketsPrefab;
    public GameObject StarLeagueOnboarding;
    public GameObject SuperstarLeagueOnboarding;
    public GameObject BlackLayer;
    public GameObject DirectBuyPopup;
    public GameObject OutOfCoinsPopup;
    public GameObject FacebookGiftPopup;
    public GameObject PushNotificationPopup;
    public GameObject KingOfTheHillPopUp;
    public GameObject CharacterSelectionPopup;
    public GameObject DailySpinPopup;
    public GameObject NotAbleToPurchase;

    [Header("Other")]
    public GameObject coinMeter;

    /// <summary>
    /// Back history: TransitionToNextScreen pushes the screen being left and
    /// TransitionToPreviousScreen pops it, so the top is always where the next back step leads.
    /// </summary>
    private Stack<Utils.Menus> _menuStack;
    private Utils.Menus _currentMenu;
    /// <summary>
    /// Non-Null from the start of a transition until the incoming screen calls
    /// ToTransitionFinished; while either this or _transitioningFrom is set, every new transition
    /// is refused.
    /// </summary>
    private Utils.Menus _transitioningTo;
    /// <summary>
    /// Non-Null from the start of a transition until the outgoing screen calls
    /// FromTransitionFinished.
    /// </summary>
    private Utils.Menus _transitioningFrom;
    /// <summary>
    /// While _playingPopupQueue is true, the head of this queue is the popup on screen; it stays
    /// queued until PopupDismissed removes it.
    /// </summary>
    private Queue<PopupBase> _popupQueue;
    private bool _playingPopupQueue;

    /// <summary>
    /// The popup the back button hides first; set by both show paths and cleared by PopupDismissed.
    /// </summary>
    private PopupBase _topMostPopup;
    /// <summary>
    /// Base value: each popup shown takes the next number up, so newer popups draw above older
    /// ones, and each dismissal steps the value back down by one.
    /// </summary>
    private int _topMostPopupSortingOrder = 1000;

    /// <summary>
    /// animationFinished becomes true only after both the new screen and the old screen have
    /// reported the end of their animation.
    /// </summary>
    private bool animationFinished = true;
    private bool lastScreenAnimFinished = true;
    private bool newScreenAnimFinished = true;

    public IEnumerator Init()
    {

        SingletonBase<LocalizationManager>.Instance.Init();
        SingletonBase<GameManager>.Instance.SetCorrectCanvasSize(GetComponent<CanvasScaler>());
        SingletonBase<TicketManager>.Instance.StartUp();

        // Must run before anything reads _currentMenu, because it sets the start screen and fills
        // the back stack.
        InitMenuStack();

        GameObject initialMenuObj = GetMenuScreenByType(_currentMenu);

        // These screens hide the navigation bar; both transition methods test the same set of
        // screens, so all three checks agree on where the bar appears.
        if(_currentMenu == Menus.CarSelection || _currentMenu == Menus.MissionSelection
            || _currentMenu == Menus.NewProgressionMenu || _currentMenu == Menus.SuperSoccerMenu
            || _currentMenu == Menus.SuperSoccer1PTournament
            || _currentMenu == Menus.Main)
        {
            NavigationBarScript.Hide();
        }
        else
        {
            NavigationBarScript.Show();
            // Tells the bar which screen is active, using the same call the transitions make on
            // later screen changes.
            NavigationBar.GetComponent<NavigationBarScript>().OnClick(_currentMenu, null, false);
        }

        initialMenuObj.SetActive(true);
        // Show activates the screen and fires its Show animator trigger, so WillEnterMenu runs
        // only on a screen that is already active.
        initialMenuObj.GetComponent<IMenuScreen>().Show();
        initialMenuObj.GetComponent<IMenuScreen>().WillEnterMenu();

        if (Debug.isDebugBuild)
        {
          // Replaces the prefab reference with the clone, so the later SetActive in
          // TransitionToNextScreen acts on this instance.
          testingMenu = Instantiate(testingMenu);
          testingMenu.transform.parent = transform;
          testingMenu.SetActive(true);
        }

        // Marks the start screen as still transitioning in, so transitions and back presses are
        // refused until its ToTransitionFinished call sets this back to Null.
        _transitioningTo = _currentMenu;

        SingletonBase<GameManager>.Instance.activeCoinMeter = coinMeter;

        Input.multiTouchEnabled = false;

        Resources.UnloadUnusedAssets();

        // This is the only place the back key is subscribed; OnDisable removes the subscription.
        InputManager.KeyDown += OnKeyDown;

        yield return null;
    }

    private void Awake() {
        // Both collections are created here because Init and ShowPopup rely on them; the capacity
        // of 1 is only a starting size, and the stack grows as needed.
        _menuStack = new Stack<Utils.Menus>(1);
        _popupQueue = new Queue<PopupBase>();
    }

    private void OnDisable() {
        InputManager.KeyDown -= OnKeyDown;
    }

    /// <summary>
    /// Season popups bypass the queue and the sort order: each is cloned, parented to this canvas
    /// and activated at once.
    /// </summary>
    public void ShowSeasonEndPopup() {
        GameObject popup = Instantiate(seasonEndPrefab);
        popup.transform.SetParent(transform);
        popup.SetActive(true);
    }

    public void ShowRewardClaimPopup() {
        GameObject popup = Instantiate(claimingMissionRewardsPrefab);
        popup.transform.SetParent(transform);
        popup.SetActive(true);
    }

    public void ShowSeasonChestPopup() {
        GameObject popup = Instantiate(seasonChestPrefab);
        popup.transform.SetParent(transform);
        popup.SetActive(true);
    }

    public void ShowSeasonBonusStarsPopup() {
        GameObject popup = Instantiate(seasonBonusStarsPrefab);
        popup.transform.SetParent(transform);
        popup.SetActive(true);
    }

    public void ShowSeasonBeganPopup() {
        GameObject popup = Instantiate(seasonBeganPrefab);
        popup.transform.SetParent(transform);
        popup.SetActive(true);
    }

    public GameObject GetMenu(Utils.Menus type)
    {
        return GetMenuScreenByType(type);
    }

    /// <summary>
    /// Returns the settled screen, not a screen that is still transitioning in.
    /// </summary>
    public GameObject GetCurrentMenu()
    {
        var current = GetMenuScreenByType(_currentMenu);
        return current;
    }

    /// <summary>
    /// Each call clones a new inactive popup; the caller sets it up and passes it to ShowPopup, and
    /// PopupDismissed later destroys it.
    /// </summary>
    public Popup GetPopup(Utils.Popups type)
    {
        GameObject popup = GetPopupByType(type);
        return popup.GetComponent<Popup>();
    }

    public DailyRewardPopup GetDailyRewardPopup()
    {
        // Left inactive, like the output of GetPopupByType, for the caller to set up and show.
        GameObject popup = Instantiate(dailyRewardPopUpPrefab);
        popup.transform.SetParent(transform);
        popup.SetActive(false);
        return popup.GetComponent<DailyRewardPopup>();
    }

    /// <summary>
    /// Runs the same checks as TransitionToNextScreen without changing anything, so callers can
    /// test first. For example, during a move from Main to Settings, _transitioningTo is Settings
    /// and every target returns false.
    /// </summary>
    public bool canTransitionToNextScreen(Utils.Menus toMenu)
    {
        if (_transitioningTo != Menus.Null || _transitioningFrom != Menus.Null)
        {
            return false;
        }

        if (toMenu == Menus.Null || toMenu == _transitioningTo || toMenu == _currentMenu)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true only when a transition actually starts; refuses if one is pending, if the
    /// target is Null, or if the target is already current.
    /// </summary>
    public bool TransitionToNextScreen(Utils.Menus toMenu)
    {
        if (_transitioningTo != Menus.Null || _transitioningFrom != Menus.Null)
        {
            return false;
        }

        if (toMenu == Menus.Null || toMenu == _transitioningTo || toMenu == _currentMenu)
        {
            return false;
        }

        // Resets all three flags so that IsAnimationFinished reports false until both screens call
        // back.
        animationFinished = false;
        lastScreenAnimFinished = false;
        newScreenAnimFinished = false;

        _transitioningTo = toMenu;
        _transitioningFrom = _currentMenu;

        IMenuScreen newMenuInterface = GetMenuScreenByType(toMenu).GetComponent<IMenuScreen>();
        // The screen being left goes on the back stack before _currentMenu changes in
        // ToTransitionFinished.
        _menuStack.Push(_currentMenu);

        // The new screen is shown before the old one is hidden, so both animations run together.
        newMenuInterface.Show();
        IMenuScreen currentMenuInterface =
            GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>();

        currentMenuInterface.WillExitMenu();
        currentMenuInterface.Hide();

        newMenuInterface.WillEnterMenu();

        // In debug builds, the testing menu reappears each time the game modes menu is entered.
        if (toMenu == Menus.GameModesMenu)
        {
            if (Debug.isDebugBuild)
            {
                testingMenu.SetActive(true);
            }
        }

        // Analytics names default to the enum names of the two screens.
        string transitionOutName = _currentMenu.ToString();
        string transitionInName = toMenu.ToString();

        // This is a band-aid solution, when we lost a game we need to have
        // a NewProgression menu transition out instead of a SuperSoccer menu
        if (_currentMenu == Menus.NewProgressionMenu || toMenu ==  Menus.NewProgressionMenu)
        {
            // Whichever side is NewProgressionMenu is logged as the last sport (when the last
            // event was Missions) or as the last event, with "Menu" appended.
            string lastActiveSport = string.Empty;
            
            if(GameManager.Instance.lastActiveEvent == SpecialEventType.Missions)
            {
                lastActiveSport = GameManager.Instance.lastActiveSports.ToString() + "Menu";
            }
            else
            {
                lastActiveSport = GameManager.Instance.lastActiveEvent.ToString() + "Menu";
            }


            if (_currentMenu == Menus.NewProgressionMenu)
            {
                transitionOutName = lastActiveSport;
            }
            else
            {
                transitionInName = lastActiveSport;
            }
        }

        // The exit is logged as "from:to" and the entry as "to:from". For example, going from Main
        // to Settings logs exited "Main:Settings" and entered "Settings:Main".
        SingletonBase<AnalyticsManager>.Instance.LogEventMenuExited(transitionOutName + ":" + transitionInName);
        SingletonBase<AnalyticsManager>.Instance.LogEventMenuEntered(transitionInName + ":" + transitionOutName);

        MenuScreenBase currentMenuBase = GetMenu(_currentMenu).GetComponent<MenuScreenBase>();
        MenuScreenBase newMenuBase = GetMenu(toMenu).GetComponent<MenuScreenBase>();

        // Moving into a screen that hides the bar sets ExitDir and EnterDir of the outgoing screen
        // to 2.
        if(toMenu == Menus.CarSelection || toMenu == Menus.MissionSelection
            || toMenu == Menus.NewProgressionMenu || toMenu == Menus.SuperSoccerMenu
            || toMenu == Menus.Main || toMenu == Menus.SuperSoccer1PTournament)
        {
            currentMenuBase.ExitDir = 2;
            currentMenuBase.EnterDir = 2;
            NavigationBarScript.Hide();
        }
        else
        {
            NavigationBarScript.Show();
            NavigationBar.GetComponent<NavigationBarScript>().OnClick(toMenu, null, false);
        }

        return true;
    }

    /// <summary>
    /// Does nothing while a transition is pending or when the back stack is empty.
    /// </summary>
    public void TransitionToPreviousScreen()
    {
        if (_transitioningTo != Menus.Null || _transitioningFrom != Menus.Null)
        {
            return;
        }

        if (_menuStack.Count < 1)
        {
            Debug.Log("Trying to POP from an empty MenuStack!");
            return;
        }

        animationFinished = false;
        lastScreenAnimFinished = false;
        newScreenAnimFinished = false;

        // Unlike the forward path, the old screen is hidden before the target is taken from the
        // stack.
        IMenuScreen currentMenuInterface = GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>();
        currentMenuInterface.WillExitMenu();
        currentMenuInterface.Hide();

        // The popped screen is not pushed again, so repeated back steps walk down the stack until
        // it is empty.
        Utils.Menus newMenu = _menuStack.Pop();
        _transitioningTo = newMenu;
        _transitioningFrom = _currentMenu;

        IMenuScreen newMenuInterface = GetMenuScreenByType(newMenu).GetComponent<IMenuScreen>();
        newMenuInterface.Show();
        newMenuInterface.WillEnterMenu();

        if(_transitioningTo == Menus.CarSelection || _transitioningTo == Menus.MissionSelection
            || _transitioningTo == Menus.NewProgressionMenu || _transitioningTo == Menus.SuperSoccerMenu
            || _transitioningTo == Menus.SuperSoccer1PTournament
            || _transitioningTo == Menus.Main)
        {
            NavigationBarScript.Hide();
        }
        else
        {
            NavigationBarScript.Show();
            NavigationBar.GetComponent<NavigationBarScript>().OnClick(_transitioningTo, null, false);
        }
    }

    /// <summary>
    /// Called by the incoming screen when its animation ends; apart from InitMenuStack, this is the
    /// only place _currentMenu changes.
    /// </summary>
    public void ToTransitionFinished()
    {
        _currentMenu = _transitioningTo;
        _transitioningTo = Menus.Null;
        newScreenAnimFinished = true;

        // Whichever of the two finish callbacks arrives second sets animationFinished.
        if (newScreenAnimFinished && lastScreenAnimFinished) {
            animationFinished = true;
        }
    }

    /// <summary>
    /// Called by the outgoing screen when its animation ends; clearing _transitioningFrom lets the
    /// next transition start.
    /// </summary>
    public void FromTransitionFinished()
    {
        _transitioningFrom = Menus.Null;
        lastScreenAnimFinished = true;

        if (newScreenAnimFinished && lastScreenAnimFinished) {
            animationFinished = true;
        }
    }

    public bool IsAnimationFinished() {
        return animationFinished;
    }

    public void ShowPopup(PopupBase popup, bool bypassQueue = false) {
        if (bypassQueue) {
            // A bypassing popup is never queued. For example, with the base at 1000 and a queued
            // popup at 1001, a bypassing popup gets 1002 and draws above it.
            _topMostPopupSortingOrder++;
            popup.SetSortingOrder(_topMostPopupSortingOrder);
            popup.gameObject.SetActive(true);
            _topMostPopup = popup;

        } else {
            // Only the first popup queued while the queue is idle starts playback; later ones wait
            // until PopupDismissed reaches them.
            _popupQueue.Enqueue(popup);
            if (!_playingPopupQueue) {
                _playingPopupQueue = true;
                ShowNextPopupFromQueue();
            }
        }
    }

    public void ShowNextPopupFromQueue() {
        if (_popupQueue.Count > 0) {
            // Peek rather than Dequeue: the popup stays at the head so PopupDismissed can match
            // it.
            PopupBase nextPop = _popupQueue.Peek();
            _topMostPopupSortingOrder++;
            nextPop.SetSortingOrder(_topMostPopupSortingOrder);
            nextPop.gameObject.SetActive(true);
            _topMostPopup = nextPop;
        }
    }

    public void PopupDismissed(PopupBase popup) {
        // Lowers the sort order by one for every dismissal, queued or bypassing, and clears the
        // back-button target.
        _topMostPopupSortingOrder--;
        _topMostPopup = null;

        // Only the head of a playing queue advances it; a bypassing popup being dismissed leaves
        // the queue untouched.
        if (_playingPopupQueue && _popupQueue.Peek() == popup) {
            _popupQueue.Dequeue();
            if (_popupQueue.Count > 0) {
                ShowNextPopupFromQueue();
            } else {
                _playingPopupQueue = false;
            }
        }

        // Every dismissed popup is destroyed, so popups are never reused.
        Destroy(popup.gameObject);
    }

    private void OnAndroidBackButtonClick() {
        Debug.Log("ANDROID BACK BUTTON");

        // An open dialog takes priority and consumes the press.
        if (SingletonBase<DialogManager>.Instance.CloseDialogWithBackButton())
            return;

        // Only the incoming side is checked here, so a press is ignored until the new screen has
        // finished entering.
        if (_transitioningTo != Menus.Null) {
            Debug.Log("Still transitioning...");
            return;
        }

        // Check if there is something being displayed...
        if (_topMostPopup != null) {
            // Closes the topmost popup instead of navigating.
            _topMostPopup.Hide();
        } else {
            // The calls inside these conditions do the closing themselves; the empty bodies only
            // end the chain when a call returns true. FindObjectOfType searches the loaded scene
            // each time.
            if (_currentMenu == Menus.IAPShop && FindObjectOfType<NewIAPShop>().CloseActiveSlot())
            {

            }
            else if (FindObjectOfType<NewBobbleheadUIScript>().OnAndroidClose())
            {

            }
            else if (_currentMenu == Menus.Main || _currentMenu == Menus.CarSelection || _currentMenu == Menus.SuperSoccerMenu
                      || _currentMenu == Menus.SuperSoccer1PTournament || _currentMenu == Menus.NewProgressionMenu) {
                // Calls the screen's own TransitionToPreviousScreen so a subclass can override it;
                // the base version forwards to this handler.
                GetMenuScreenByType(_currentMenu).GetComponent<IMenuScreen>().TransitionToPreviousScreen();
            } else {
                // Any other screen gets a quit prompt built from the NoCoins popup layout with
                // localized texts.
                Popup popup = GetPopup(Utils.Popups.NoCoins);

                Popup.BtnDelegate close = () => {
                    popup.Hide();
                };

                // The second button quits the application; the first only hides the prompt.
                Popup.BtnDelegate quitApplication = () => {
                    Application.Quit();
                };

                popup.Init(SingletonBase<LocalizationManager>.Instance.GetString("prompt_exit"),
                       SingletonBase<LocalizationManager>.Instance.GetString("exit_description"),
                       string.Empty,
                       string.Empty,
                       string.Empty,
                       null,
                       new Vector2(0, 0),
                       close,
                       quitApplication,
                       -1
                       );

                Sprite sprite1 =
                  SingletonBase<AssetManager>.Instance.GetSprite("button_quit_up", false);
                Sprite sprite2 =
                  SingletonBase<AssetManager>.Instance.GetSprite("button_quit_down", false);

                // Gives the second button the quit art for its normal and pressed states.
                popup.SetButtonImage(popup.button2Obj, sprite1, sprite2);
                // Queued like any popup, so it waits behind popups already in the queue.
                ShowPopup(popup);
            }
        }
    }

    private void InitMenuStack() {
        GameManager global = SingletonBase<GameManager>.Instance;

        // The order is built only when the list is empty; a list filled elsewhere is used as it
        // stands, and its last entry becomes the start screen.
        if (global.initialMenuOrder.Count < 1) {
          global.initialMenuOrder.Add(Menus.GameModesMenu);

          // Phases 1 to 6 add Main and then NewProgressionMenu; the next test matches phase 8
          // only. Phases such as 0, 7 or 9 add nothing, leaving only GameModesMenu.
          if ((SingletonBase<GameManager>.Instance.PlayerData.gamePhase) > 0 &&
              (SingletonBase<GameManager>.Instance.PlayerData.gamePhase) < 7)
          {
            global.initialMenuOrder.Add(Menus.Main);
            global.initialMenuOrder.Add(Menus.NewProgressionMenu);
          }

          if ((SingletonBase<GameManager>.Instance.PlayerData.gamePhase) > 7 &&
              (SingletonBase<GameManager>.Instance.PlayerData.gamePhase) < 9)
          {
            global.initialMenuOrder.Add(Menus.Main);
          }

          if ((SingletonBase<GameManager>.Instance.PlayerData.gamePhase) == 10)
          {
            global.initialMenuOrder.Add(Menus.Casino);
          }

          if ((SingletonBase<GameManager>.Instance.PlayerData.gamePhase) == 14)
          {
            global.initialMenuOrder.Add(Menus.CharacterUpgrade);
          }

          if ((SingletonBase<GameManager>.Instance.PlayerData.gamePhase) == 19)
          {
            global.initialMenuOrder.Add(Menus.CarSelection);
          }

        }

        // For example, phase 3 gives [GameModesMenu, Main, NewProgressionMenu]: NewProgressionMenu
        // becomes current, and the pushes leave Main on top of GameModesMenu.
        _currentMenu = global.initialMenuOrder[global.initialMenuOrder.Count - 1];

        for (int i = 0; i < global.initialMenuOrder.Count - 1; i++) {
            _menuStack.Push(global.initialMenuOrder[i]);
        }

        // Reset so the next Init starts from GameModesMenu with an empty back stack, unless
        // something refills the list first.
        global.initialMenuOrder.Clear();
        //Force gameModesMenu to stay
        global.initialMenuOrder.Add(Menus.GameModesMenu);
    }

    private GameObject GetMenuScreenByType(Utils.Menus screen) {
        switch (screen) {
            case Utils.Menus.Main:
                return mainMenuObj;

            case Utils.Menus.CarSelection:
                return carSelectionMenuObj;

            case Utils.Menus.Casino:
                return casinoMenuObj;

            case Utils.Menus.ModeSelection:
                return modeSelectionMenuObj;

            case Utils.Menus.Statistics:
                return statisticsMenuObj;

            case Utils.Menus.IAPShop:
                return iapShopMenuObj;

            case Utils.Menus.MissionMenu:
                return missionMenuObj;

            case Utils.Menus.MissionSelection:
                return missionSelectionMenuObj;

            case Utils.Menus.Settings:
                return settingsMenuObj;

            case Utils.Menus.ModeSelection2P:
                return modeSelection2PMenuObj;

            case Utils.Menus.SuperstarStadium:
                return superstarStadiumMenuObj;

            case Utils.Menus.VoteForNewSport:
                return voteForNewSport;

            case Utils.Menus.CharacterUpgrade:
                return characterUpgrades;

            case Utils.Menus.NewProgressionMenu:
                return NewProgressionMenu;

            case Utils.Menus.SuperSoccerMenu:
                return SuperSoccerModeMenu;

            case Utils.Menus.GameModesMenu:
                return gameModesMenu;

            case Utils.Menus.SuperSoccer1PTournament:
                return superSoccer1PTournamentModeMenu;

            // Menus values with no case, such as Null, resolve to the main menu object.
            default:
                return mainMenuObj;
        }
    }

    private GameObject GetPopupByType(Utils.Popups popup) {
        GameObject popupObj;

        switch (popup) {
            case Utils.Popups.SaleIap:
                popupObj = Instantiate(saleIapPopupPrefab);
                break;

            case Utils.Popups.Info:
                popupObj = Instantiate(infoPopupPrefab);
                break;

            case Utils.Popups.CoinReward:
                popupObj = Instantiate(freeGiftPopupPrefab);
                break;

            case Utils.Popups.NoCoins:
                popupObj = Instantiate(noCoinsPopUpPrefab);
                break;

            case Utils.Popups.ZeroWinChance:
                popupObj = Instantiate(zeroWinChancePopupPrefab);
                break;

            case Utils.Popups.WinPopup:
                popupObj = Instantiate(winPopUpPrefab);
                break;

            case Utils.Popups.NotifyPopup:
                popupObj = Instantiate(notifyPopoupPrefab);
                break;

            case Utils.Popups.TextWithCoinShowerPopup:
                popupObj = Instantiate(textWithCoinShowerPopuPrefab);
                break;

            case Utils.Popups.ImageWithDescriptionPopup:
                popupObj = Instantiate(ImageWithDescriptionPopupPrefab);
                break;

            case Utils.Popups.ItemUnlockedPopup:
                popupObj = Instantiate(itemUnlockedPopup);
                break;

            case Utils.Popups.Iap:
                popupObj = Instantiate(iapPopupPrefab);
                break;

            case Utils.Popups.SkipMissionPopup:
                popupObj = Instantiate(skipMissionPopup);
                break;

            case Utils.Popups.DailyChallengeReward:
                popupObj = Instantiate(dailyChallengeRewardPopupPrefab);
                break;

            case Utils.Popups.Gift:
                popupObj = Instantiate(giftPopupPrefab);
                break;

            case Utils.Popups.UpdateAvailable:
                popupObj = Instantiate(updateAvailablePrefab);
                break;

            case Utils.Popups.LeagueOnboarding:
                popupObj = Instantiate(LeagueOnboardingPrefab);
                break;

            case Utils.Popups.NoTickets:
                popupObj = Instantiate(NoTicketsPrefab);
                break;

            case Utils.Popups.StarLeagueOnboarding:
                popupObj = Instantiate(StarLeagueOnboarding);
                break;

            case Utils.Popups.SuperstarLeagueOnboarding:
                popupObj = Instantiate(SuperstarLeagueOnboarding);
                break;

            case Utils.Popups.DirectBuy:
                popupObj = Instantiate(DirectBuyPopup);
                break;

            case Utils.Popups.OutOfCoins:
                popupObj = Instantiate(OutOfCoinsPopup);
                break;

            case Utils.Popups.FacebookGift:
                popupObj = Instantiate(FacebookGiftPopup);
                break;

            case Utils.Popups.PushNotification:
                popupObj = Instantiate(PushNotificationPopup);
                break;

            case Utils.Popups.KingOfTheHill:
                popupObj = Instantiate(KingOfTheHillPopUp);
                break;

            case Utils.Popups.CharacterSelect:
                popupObj = Instantiate(CharacterSelectionPopup);
                break;

            case Utils.Popups.DailySpin:
                popupObj = Instantiate(DailySpinPopup);
                break;
            case Utils.Popups.NotAbleToPurchase:
                popupObj = Instantiate(NotAbleToPurchase);
                break;

            default:
                popupObj = Instantiate(infoPopupPrefab);
                break;

        }

        // Every copy is parented to this canvas and left inactive until it is shown.
        popupObj.transform.SetParent(transform);
        popupObj.SetActive(false);
        return popupObj;
    }

    void OnKeyDown(InputManager.Keys key)
    {
        // Only the back key is acted on; all other keys are ignored.
        switch (key)
        {
            case InputManager.Keys.BACK_BUTTON:
                OnAndroidBackButtonClick();
                break;

            default:
                break;
        }
    }
}
