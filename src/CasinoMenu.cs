/*
 * Runs the casino slot machine menu. A paid or free spin takes coins, draws a weighted random
 * prize, applies and saves it, animates three reels and then shows a win popup. OnStartButtonClick
 * or FreeSpin call LotteryReady and then Lottery. Lottery calls GiveRandomPrize, fills the reels
 * through SetRandomSpritesToSlot and starts the RunSlots coroutine. GiveRandomPrize and Lottery
 * pass state through fields such as prizeItemId, _cashAmount, addCoinAnimation and wonCar, so they
 * must run in that order for each spin. RunSlots queues the win popup and later sets showPopUp to
 * release it; the popup closes itself on a timer through CloseWinPopup, which re-enables the start
 * button.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

/// <summary>
/// Expects its Inspector references (reels, buttons, popup, sprites) to be assigned; most methods
/// use them without null checks.
/// </summary>
public class CasinoMenu : MonoBehaviour
{
    /// <summary>
    /// Callback signature for _done, which EnableSideBarButtons raises when the sidebar is switched
    /// back on.
    /// </summary>
    public delegate void LotteryDone();
    public event LotteryDone _done;

    /// <summary>
    /// Prize kinds a spin can produce. As GiveRandomPrize grants them, Coins125 stands for a
    /// 50-coin win and Coins250 for a 75-coin win. The UpgradePoint kinds add 1, 2, 3 or 10 points
    /// to one car in Lottery.
    /// </summary>
    public enum Prize
    {
        Car,
        Level,
        UpgradePoint1,
        UpgradePoint2,
        UpgradePoint3,
        UpgradePoint10,
        Coins125,
        Coins250
    }

    /// <summary>
    /// One reel picture: a prize kind plus the id used to look up its sprite. For upgrade prizes
    /// the id is a 1-based car id; for coin prizes GetThumbSprite ignores it.
    /// </summary>
    public class SlotEntry
    {
        public Prize prizeType;
        public int id;

        public SlotEntry(Prize prizeType, int id)
        {
            this.prizeType = prizeType;
            this.id = id;
        }
    }

    public Button showCasinoButton;
    public Button showShopButton;
    public Text coinsTotalText;
    public Text startButtonText;
    public GameObject tutorialPopUp;
    public GameObject winPopup;
    public Text winPopupText;
    public Image winPopupImage;

    /// <summary>
    /// Start button sprites chosen by SetStartButtonInteractable: normal when clickable,
    /// pressed-down when locked with at least 100 coins, disabled when locked with fewer.
    /// </summary>
    public Sprite disabledSprite;
    public Sprite pressedDownSprite;
    public Sprite normalSprite;

    public bool DisableBackButton = false;

    /// <summary>
    /// Shown when a paid spin starts and hidden again by CloseWinPopup.
    /// </summary>
    public GameObject ButtonDisabler;

    /// <summary>
    /// Nearest parent Canvas, found the first time a win popup is shown and then reused.
    /// </summary>
    Canvas canvas;

    public Button startButton;
    public Animator startButtonAnim;
    public Animator slot1Anim;
    public Animator slot2Anim;
    public Animator slot3Anim;

    public Image startButtonImage;

    /// <summary>
    /// Animator parameter hashes, computed once in Awake so SetBool and SetTrigger need no string
    /// lookup on each call.
    /// </summary>
    private int _isPressedParam;
    private int _showBetScreenParam;
    private int _runSlotParam;
    private int _animateLedsParam;
    /// <summary>
    /// True from LotteryReady until RunSlots has chosen the popup text. While it is set,
    /// OnStartButtonClick does not start another spin.
    /// </summary>
    private bool _isSlotAnimRunning;

    /// <summary>
    /// Coins taken for each paid spin; CheckCost compares it with the balance.
    /// </summary>
    private int _bet = 100;
    private float _betPitch = 1.00f;

    private float chanceToWin;

    public AudioSource _buttonSound;

    /// <summary>
    /// Gap in seconds between starting one reel and the next in RunSlots. OnStartButtonDown sets
    /// 0.25 for a normal press and 0.05 when the button is pressed again during a spin.
    /// </summary>
    public float slotAnimDelay = 0.25f;

    const bool DISABLE_IAP_MENU = false;

    LocalizationManager _lman;

    /// <summary>
    /// Coins granted by the last coin prize. GiveRandomPrize sets it and RunSlots puts it in the
    /// popup text.
    /// </summary>
    private int _cashAmount;

    /// <summary>
    /// Seconds left before the win popup starts closing. It is a field so that CloseWinPopup can
    /// zero it and end HideWinPopupAfterDelay early.
    /// </summary>
    float closeTimer;

    bool _backButtonEnabled = true;

    /// <summary>
    /// Set while the player presses the locked start button during a spin. Update uses it to run
    /// the middle reel five times faster and to speed up the win popup.
    /// </summary>
    private bool speedUp;

    GameManager _gman;

    /// <summary>
    /// Cached coin balance. Update compares the live balance with it and re-enables the casino
    /// buttons when coins rise. OnStartButtonClick lowers it by the bet so that a spin's own cost
    /// is not seen as a change.
    /// </summary>
    int currentCoinAmount;

    SidebarScript _sideBar;

    /// <summary>
    /// Set by RunSlots once the middle reel has stopped; ShowWinPopUpAfterDelay waits for it and
    /// then clears it.
    /// </summary>
    bool showPopUp;

    /// <summary>
    /// Coins added by the current spin. RunSlots uses it to trigger the coin counter effect once,
    /// then resets it to 0.
    /// </summary>
    int addCoinAnimation;
    /// <summary>
    /// Item chosen by the last spin: a 1-based car id for upgrade prizes (set in GiveRandomPrize)
    /// or a car or level id (set in Lottery). Lottery reads it after GiveRandomPrize returns.
    /// </summary>
    int prizeItemId;

    /// <summary>
    /// Id of the car won in the current spin, or -1. Lottery resets it and CloseWinPopup reports
    /// it.
    /// </summary>
    int wonCar = -1;

    public float DUMMY_CHANCE = 0;
    public bool DUMMY_USE_DUMMY_CHANCE = false;

    public bool DUMMY_USE_DUMMY_PRIZE = false;
    public bool DUMMY_USE_DUMMY_CASH_PRIZE = false;

    /// <summary>
    /// Caches the animator parameter hashes and the GameManager before Start and OnEnable run.
    /// </summary>
    protected void Awake()
    {
        _isPressedParam = Animator.StringToHash("isPressed");
        _showBetScreenParam = Animator.StringToHash("showBetScreen");
        _runSlotParam = Animator.StringToHash("runSlot");
        _animateLedsParam = Animator.StringToHash("animate");

        _gman = GameManager.Instance;
    }

    protected void Start()
    {
        UpdateButton();

        _lman = LocalizationManager.Instance;

        // The sidebar is optional. With no MenuHandler above this object, _sideBar stays null and
        // the sidebar helpers do nothing.
        var menuHandler =  GetComponentInParent<MenuHandler>();
        if(menuHandler != null)
            _sideBar = menuHandler.GetComponentInChildren<SidebarScript>();

        // Clears listeners added from code before adding the click handler, so script registers
        // OnStartButtonClick only once.
        startButton.onClick.RemoveAllListeners();
        startButton.onClick.AddListener(OnStartButtonClick);
    }

    protected void OnEnable()
    {
        UpdateInfoScreen();
        UpdateButton();
        SetCasinoButtonsInteractable(true);

        // Starts the coin cache from the current balance, so Update reacts only to coins gained
        // after the menu opens.
        currentCoinAmount = GameManager.Instance.PlayerData.coins;

        // At gamePhase 10 the FirstTimeFlowHighlighter points at the start button. CloseWinPopup
        // moves the phase on to 11 after the first win popup closes.
        if (GameManager.Instance.PlayerData.gamePhase == 10)
        {
            FirstTimeFlowHighlighter.Instance.ResetHighlight();
            FirstTimeFlowHighlighter.Instance.Highlight(startButtonImage.gameObject, new Vector2(-1,0), 35);
        }
    }

    public void UpdateButton()
    {
    }

    public void Update()
    {
        // While the middle reel is in its spin state, only its speed is adjusted; the coin check
        // runs only when that state is not playing.
        if (slot2Anim.isActiveAndEnabled && slot2Anim.GetCurrentAnimatorStateInfo(0).IsName("CasinoSlotAnimation"))
        {
            if (speedUp)
            {
                // Running at five times speed shortens the middle reel's spin, and RunSlots waits
                // on that reel before it releases the popup.
                slot2Anim.speed = 5.0f;
            }
            else
            {
                slot2Anim.speed = 1.0f;
            }
        }
        else if (GameManager.Instance.PlayerData.coins > currentCoinAmount)
        {
            // The live balance has risen above the cache while the middle reel is idle, so the
            // cache is raised and the casino buttons are switched on again.
            currentCoinAmount = GameManager.Instance.PlayerData.coins;
            SetCasinoButtonsInteractable(true);
        }

        // Runs every frame, keeping the popup's speed in step with speedUp.
        winPopup.GetComponent<WinPopUpScript>().SpeedUp(speedUp);
    }

    public void DidEnterMenu()
    {
        AnalyticsController.Event("Casino Entered", new[] { "Menu" });
    }

    public void TransitionToPreviousScreen()
    {
        if (_backButtonEnabled)
        {
        }
    }

    public bool isStartButtonInteractable()
    {
        return startButton.IsInteractable();
    }



    /// <summary>
    /// With free set, only interactable changes and the sprites stay as they are; FreeSpin uses
    /// this. Otherwise the locked look depends on the balance. With at least 100 coins the
    /// pressed-down sprite is used, and below 100 the disabled sprite is used. Example: 150 coins
    /// with interactable false gives pressedDownSprite.
    /// </summary>
    public void SetStartButtonInteractable(bool interactable, bool free = false)
    {
        startButton.interactable = interactable;

        if (free)
        {
            return;
        }

        // spriteState is a struct copy, so it is edited here and written back at the end for the
        // change to take effect.
        var spriteState = startButton.spriteState;

        spriteState.pressedSprite = pressedDownSprite;
        spriteState.disabledSprite = pressedDownSprite;

        if (interactable == false)
        {
            if (GameManager.Instance.PlayerData.coins >= 100)
            {
                startButtonImage.sprite = pressedDownSprite;
                spriteState.disabledSprite = pressedDownSprite;
            }
            else
            {
                startButtonImage.sprite = disabledSprite;
                spriteState.disabledSprite = disabledSprite;
            }
        }
        else startButtonImage.sprite = normalSprite;

        startButton.spriteState = spriteState;
    }

    /// <summary>
    /// A press while the button is interactable is a normal press and resets the speed settings. A
    /// press while it is locked, as during a spin, asks for a faster spin: a shorter reel gap and
    /// speedUp for Update.
    /// </summary>
    public void OnStartButtonDown()
    {
        if (isStartButtonInteractable())
        {
            AudioManager.Instance.FXPlayOneShot("ButtonDown");
            startButtonAnim.SetBool(_isPressedParam, true);
            slotAnimDelay = 0.25f;
            speedUp = false;
        }
        else
        {
            speedUp = true;
            slotAnimDelay = 0.05f;
        }
    }

    /// <summary>
    /// The release sound and animation play only while the button is interactable, matching the
    /// press in OnStartButtonDown.
    /// </summary>
    public void OnStartButtonUp()
    {
        if (isStartButtonInteractable())
        {
            AudioManager.Instance.FXPlayOneShot("ButtonUp");
            startButtonAnim.SetBool(_isPressedParam, false);
        }
    }

    /// <summary>
    /// Spin without cost. Stores the server time cut to midnight as lastFreePrizeGiven, locks the
    /// buttons and runs Lottery at once instead of after a delay. No coins are taken and
    /// ButtonDisabler is not shown.
    /// </summary>
    public void FreeSpin()
    {
        GameManager.Instance.PlayerData.lastFreePrizeGiven = GameManager.Instance.GetServerTime();
        // Rebuilding the DateTime from Year, Month and Day drops the time of day; for example
        // 14:35 becomes 00:00 of the same date.
        GameManager.Instance.PlayerData.lastFreePrizeGiven =
           new System.DateTime(GameManager.Instance.PlayerData.lastFreePrizeGiven.Year,
                                GameManager.Instance.PlayerData.lastFreePrizeGiven.Month,
                                GameManager.Instance.PlayerData.lastFreePrizeGiven.Day);
        SetCasinoButtonsInteractable(false);
        showShopButton.interactable = false;

        SetStartButtonInteractable(false, true);

        LotteryReady();
        Lottery();
    }

    public void OnStartButtonClick()
    {
        // Buttons are locked before any check. If a spin is already running, nothing else happens
        // and they stay locked until CloseWinPopup.
        SetCasinoButtonsInteractable(false);
        showShopButton.interactable = false;
        SetStartButtonInteractable(false, false);
        if (!_isSlotAnimRunning)
        {
            if (CheckCost())
            {
                ButtonDisabler.SetActive(true);

                // The saved balance and the cached balance both drop by the bet, so Update does
                // not treat the change as new coins.
                GameManager.Instance.PlayerData.coins -= _bet;
                currentCoinAmount -= _bet;
                AnalyticsManager.Instance.LogEventCoinsSpent("CasinoSpin", "casino", _bet);

                LotteryReady();
                // Lottery is started by name after 0.1 s, so renaming that method would break this
                // call without a compile error.
                Invoke("Lottery", 0.1f);

                if (GameManager.Instance.PlayerData.gamePhase == 10)
                {
                    FirstTimeFlowHighlighter.Instance.ResetHighlight();
                }
            }
            else
            {
                // Not enough coins: show the out-of-coins popup and hand the buttons back.
                CasinoMenuPopUps(Utils.Popups.NoCoins);
                showShopButton.interactable = true;
                SetStartButtonInteractable(true, false);
            }
        }
    }


    public void IapButtonOnClick()
    {
    }

    /// <summary>
    /// Writes the saved coin balance to the label. It is called on enable, at spin start and after
    /// the reels stop.
    /// </summary>
    private void UpdateInfoScreen()
    {
        coinsTotalText.text = _gman.PlayerData.coins.ToString();
    }

    public void SetCasinoButtonsInteractable(bool isInteractable)
    {
    }

    /// <summary>
    /// Only NoCoins does anything, and only when gamePhase is above 25; earlier phases get no
    /// popup. The first popup callback only hides it. The second hides it and clicks showShopButton
    /// from code.
    /// </summary>
    public void CasinoMenuPopUps(Utils.Popups popup)
    {
        if (popup == Utils.Popups.NoCoins)
        {
            if (GameManager.Instance.PlayerData.gamePhase > 25)
            {
                var handler = FindObjectOfType<MenuHandler>();
                if (handler != null)
                {
                    var popUp = handler.GetPopup(Utils.Popups.OutOfCoins);

                    popUp.Init(LocalizationManager.Instance.GetString("not_enough_coins"),
                               LocalizationManager.Instance.GetString("get_more_coins_to_buy_new_content"),
                              string.Empty, string.Empty, string.Empty, null, default(Vector2),
						                                       () =>
						{
						popUp.Hide();
						},
						                                       () =>
						{
						popUp.Hide();
						showShopButton.onClick.Invoke();
						}

					);
                    handler.ShowPopup(popUp, false);
                }
            }
        }
        else if (popup == Utils.Popups.ZeroWinChance)
        {
        }
    }

    /// <summary>
    /// Starts ShowWinPopUpAfterDelay, which waits until RunSlots sets showPopUp before showing the
    /// prize name and sprite.
    /// </summary>
    private void ShowWinPopUp(string prizeName, Sprite image, Vector2 imageScale, bool isCarOrLevel)
    {
        StartCoroutine(ShowWinPopUpAfterDelay(1f, prizeName, image, imageScale, isCarOrLevel));
        DisableBackButton = false;
    }

    /// <summary>
    /// Counts closeTimer down each frame, then runs the closing step. Because closeTimer is a
    /// field, CloseWinPopup setting it to 0 ends this loop on the next frame.
    /// </summary>
    IEnumerator HideWinPopupAfterDelay(float time)
    {
        closeTimer = time;
        while (closeTimer > 0)
        {
            yield return null;

            closeTimer -= Time.deltaTime;
        }

        StartCoroutine(HideWinPopupAfterDelayNew(0.3f));
    }

    /// <summary>
    /// Sets the popup Animator state to 2 and waits the given time (0.3 s when called from
    /// HideWinPopupAfterDelay). It then closes the popup only if it is still active, so a popup
    /// already closed by CloseWinPopup is not closed twice.
    /// </summary>
    IEnumerator HideWinPopupAfterDelayNew(float time)
    {
        winPopup.GetComponent<Animator>().SetInteger("state", 2);

        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        if (winPopup.gameObject.activeInHierarchy)
        {
            CloseWinPopup();
        }
    }

    /// <summary>
    /// Hides the popup on disable, but only when the active scene is named Menu.
    /// </summary>
    private void OnDisable()
    {
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            winPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Waits frame by frame for showPopUp, then plays the victory sound and moves the popup under
    /// the nearest parent Canvas. It stretches the popup to its anchors, fills in text and image
    /// and schedules closing after 3.5 s.
    /// </summary>
    IEnumerator ShowWinPopUpAfterDelay(float seconds, string prizeName, Sprite image, Vector2 imageScale, bool isCarOrLevel)
    {
        while (!showPopUp)
        {
            yield return null;
        }

        showPopUp = false;

        Debug.Log("prize name " + prizeName);

        AudioManager.Instance.FXPlayOneShot("slot_machine_victory", true);
        winPopup.SetActive(true);

        // Walks up the parents until one has a Canvas; the result is cached in canvas for later
        // popups.
        if (canvas == null)
        {
            var st = transform;
            while (canvas == null && st != null)
            {
                st = st.parent;
                canvas = st.GetComponent<Canvas>();
            }
        }

        // Keeps the world position when reparenting; the zero offsets below then make the rect
        // match its anchors inside the Canvas.
        winPopup.transform.SetParent(canvas.transform, true);
        winPopup.GetComponent<Animator>().SetInteger("state", 1);
        winPopup.GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 1f);
        winPopupImage.sprite = image;
        winPopupImage.SetNativeSize();
        winPopupText.text = prizeName + "!";
        winPopupText.font = LocalizationManager.Instance.GetCurrentFontFamily();

        RectTransform winRect = winPopup.GetComponent<RectTransform>();
        winRect.offsetMax = new Vector2(0, 0);
        winRect.offsetMin = new Vector2(0, 0);
        winPopup.GetComponent<WinPopUpScript>().isCarOrLevel = isCarOrLevel;

        StartCoroutine(HideWinPopupAfterDelay(3.5f));

        // Resumes the counter that Lottery halted at the start of the spin.
        CountUpdater.Continue();
    }

    /// <summary>
    /// Ends a spin: hides the popup, re-enables the start and shop buttons, and moves gamePhase 10
    /// on to 11 with a save. When gamePhase is above 29 it also reports a car won this spin.
    /// HideWinPopupAfterDelayNew calls it, and it can also be called directly.
    /// </summary>
    public void CloseWinPopup()
    {
        ButtonDisabler.SetActive(false);

        // Zeroing closeTimer stops a running HideWinPopupAfterDelay on its next frame.
        closeTimer = 0;
        winPopup.SetActive(false);
        showShopButton.interactable = true;
       
        SetStartButtonInteractable(true, false);

        if (GameManager.Instance.PlayerData.gamePhase == 10)
        {
            GameManager.Instance.PlayerData.gamePhase++;
            AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);

            GameManager.Instance.SaveGame();
        }

        // wonCar stays -1 unless this spin gave a car, so only car wins are reported.
        if (GameManager.Instance.PlayerData.gamePhase > 29 && wonCar > 0)
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Unlocked, wonCar);
        }
    }

    /// <summary>
    /// True when the balance covers the bet. For example, 100 coins against a bet of 100 passes and
    /// leaves 0 after the spin.
    /// </summary>
    private bool CheckCost()
    {
        if (_bet <= GameManager.Instance.PlayerData.coins)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Chooses a prize by weighted roll and pays coin prizes at once. Default weights are car 3,
    /// level 12, upgrades of 1, 2, 3 and 10 points 35, 15, 5 and 2, 50 coins 6 and 75 coins 2, for
    /// a total of 80. The roll is checked against running sums: 1-3 car, 4-15 level, 16-50, 51-65,
    /// 66-70 and 71-72 upgrades, 73-78 fifty coins, 79-80 seventy-five coins. A car or level result
    /// with nothing of that kind locked rolls again. An upgrade result with no eligible car falls
    /// through to 50 coins.
    /// </summary>
    private Prize GiveRandomPrize()
    {
        // Chance for a car
        int chanceForCar = 3;
        // Chance for a level
        int chanceForLevel = 12;

        int chanceForCarUpgrade = 35;
        int chanceForLevelUpgrade = 15;
        int chanceFor2pointUpgrade = 5;

        int chanceFor10pointUpgrade = 2;

        // With fewer than 3 open cars the car weight becomes 35 (total 112); with fewer than 3
        // open levels the level weight becomes 30. Both raise the total, so every later threshold
        // shifts.
        if (SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Count < 3)
        {
            chanceForCar = 35;
        }

        if (SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.Count < 3)
        {
            chanceForLevel = 30;
        }

        int chanceFor50Cash = 6;
        int chanceFor75Cash = 2;

        int total = chanceForCar + chanceForLevel + chanceForCarUpgrade + chanceForLevelUpgrade + chanceFor2pointUpgrade + chanceFor10pointUpgrade + chanceFor50Cash + chanceFor75Cash;

        List<Prize> usablePrizes = new List<Prize>();
        _cashAmount = 0;

        bool prizeFound = false;

        // 1-based ids of open cars that can still take upgrade points. For each car, its points
        // plus acceleration, mass and handling levels must stay below the sum of its three max
        // levels. Example: max levels 5+5+5=15, and 4 points with levels 3, 3 and 2 total 12, so
        // the car qualifies.
        List<int> openCarIndexes = new List<int>();

        for (int i = 0; i < StaticDataObjects.Cars.Length; ++i)
        {
            int carMaxLevel = StaticDataObjects.Cars[i].maxDensityLevel + StaticDataObjects.Cars[i].maxHandlingLevel + StaticDataObjects.Cars[i].maxVelocityLevel;
            int totalCarLevels = 0;

            int accLevel = 0;
            // TryGetValue leaves 0 when a car has no entry, so missing levels count as zero.
            GameManager.Instance.PlayerData.accelerationLevels.TryGetValue(i, out accLevel);

            int massLevel = 0;
            GameManager.Instance.PlayerData.massLevels.TryGetValue(i, out massLevel);
            int handlingLevel = 0;

            GameManager.Instance.PlayerData.handlingLevels.TryGetValue(i, out handlingLevel);

            totalCarLevels = GameManager.Instance.PlayerData.characterUpgradePoints[i] + accLevel + massLevel + handlingLevel;

            // Cars array index i maps to car id i+1; Lottery subtracts 1 again when it adds
            // points.
            if (totalCarLevels < carMaxLevel && GameManager.Instance.PlayerData.openCarIds.Contains(i+1))
            {
                openCarIndexes.Add(i + 1);
            }
        }

        // Cap on the number of passes: after 1000 passes without a usable prize, the spin gives 50
        // coins.
        int breakCount = 0;
        while (!prizeFound)
        {
            breakCount++;

            if (breakCount>1000)
            {
                SingletonBase<GameManager>.Instance.PlayerData.coins += 50;
                _cashAmount = 50;

                SingletonBase<GameManager>.Instance.GotIncomeFromSource(_cashAmount, "casino");
                _gman.SaveGame();
                addCoinAnimation = 50;
                return Prize.Coins125;
            }

            // Random.Range with int bounds excludes the max, so this rolls 1..total.
            int randomNumber = UnityEngine.Random.Range(1, total + 1);

            // Fixed early outcomes. The first spin ever uses the top of the 3-point band (70 with
            // default weights), giving 3 points, or 50 coins if no car qualifies; the flag is
            // saved at once. Until a first car is won, while at most one car is open, the roll is
            // forced into the car band.
            if(!SingletonBase<GameManager>.Instance.PlayerData.firstUpgradePointWon)
            {
                randomNumber = chanceForCar + chanceForLevel + chanceForCarUpgrade + chanceForLevelUpgrade + chanceFor2pointUpgrade;
                SingletonBase<GameManager>.Instance.PlayerData.firstUpgradePointWon = true;
                SingletonBase<GameManager>.Instance.SaveGame();
            }
            else if(!SingletonBase<GameManager>.Instance.PlayerData.firstCarWon && _gman.PlayerData.openCarIds.Count <= 1)
            {
                // If no car is locked for the slot machine, this forced roll gives nothing and
                // repeats on every pass until the 1000-pass cap gives 50 coins.
                randomNumber = chanceForCar;
            }

    

            UnityEngine.Debug.Log("Checking lottery results");
            //Car found
            if (randomNumber <= chanceForCar)
            {
                UnityEngine.Debug.Log("Giving car");
                // A car is given only while some car is still locked for the slot machine.
                // usablePrizes holds just this one entry, so the pick returns Car.
                if (_gman.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count > 0)
                {
                    usablePrizes.Add(Prize.Car);
                    return usablePrizes[UnityEngine.Random.Range(0, usablePrizes.Count)];
                }
            }

            //Level found
            else if (randomNumber <= chanceForCar + chanceForLevel)
            {
                UnityEngine.Debug.Log("Giving level");
                if (_gman.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count > 0)
                {
                    usablePrizes.Add(Prize.Level);

                    return usablePrizes[UnityEngine.Random.Range(0, usablePrizes.Count)];
                }
            }
            //Character level up
            else if (randomNumber <= chanceForCar + chanceForLevel + chanceForCarUpgrade && openCarIndexes.Count > 0)
            {
                UnityEngine.Debug.Log("Giving upgrade points 1");
                prizeItemId = openCarIndexes[UnityEngine.Random.Range(0, openCarIndexes.Count)];
                return Prize.UpgradePoint1;
            }
            //Level upgrade
			else if (randomNumber <= chanceForCar + chanceForLevel + chanceForCarUpgrade + chanceForLevelUpgrade && openCarIndexes.Count > 0)
            {
                UnityEngine.Debug.Log("Giving upgrade points 2");
                prizeItemId = openCarIndexes[UnityEngine.Random.Range(0, openCarIndexes.Count)];
                return Prize.UpgradePoint2;
            }
            else if (randomNumber <= chanceForCar + chanceForLevel + chanceForCarUpgrade + chanceForLevelUpgrade + chanceFor2pointUpgrade && openCarIndexes.Count > 0)
            {
                UnityEngine.Debug.Log("Giving upgrade points 3");
                prizeItemId = openCarIndexes[UnityEngine.Random.Range(0, openCarIndexes.Count)];
                return Prize.UpgradePoint3;
            }
            else if (randomNumber <= chanceForCar + chanceForLevel + chanceForCarUpgrade + chanceForLevelUpgrade + chanceFor2pointUpgrade + chanceFor10pointUpgrade && openCarIndexes.Count > 0)
            {
                UnityEngine.Debug.Log("Giving upgrade points 10");
                prizeItemId = openCarIndexes[UnityEngine.Random.Range(0, openCarIndexes.Count)];
                return Prize.UpgradePoint10;
            }
            else if (randomNumber <= chanceForCar + chanceForLevel + chanceForCarUpgrade + chanceForLevelUpgrade + chanceFor2pointUpgrade + chanceFor10pointUpgrade + chanceFor50Cash)
            {
                SingletonBase<GameManager>.Instance.PlayerData.coins += 50;
                _cashAmount = 50;

                SingletonBase<GameManager>.Instance.GotIncomeFromSource(_cashAmount, "casino");
                _gman.SaveGame();
                addCoinAnimation = 50;
                return Prize.Coins125;
            }
            else
            {
                SingletonBase<GameManager>.Instance.PlayerData.coins += 75;
                _cashAmount = 75;

                SingletonBase<GameManager>.Instance.GotIncomeFromSource(_cashAmount, "casino");
                _gman.SaveGame();
                addCoinAnimation = 75;
                return Prize.Coins250;
            }        
        }

        Debug.LogError("Casino prize bug!");
        return Prize.Coins125;
    }

    /// <summary>
    /// Builds an AssetManager sprite key from the prize kind and id. The key is a car's nameKey
    /// plus "_blue_built", "level" plus the id, "upgradepointN_" plus a car id, or a fixed key for
    /// each coin prize. Returns null when no car has the id; since the car loop never stops early,
    /// the last matching car wins.
    /// </summary>
    public static Sprite GetThumbSprite(Prize prizeType, int id)
    {
        Sprite returnValue = null;

        StringBuilder temp = new StringBuilder();

        switch (prizeType)
        {
            case Prize.Car:
                foreach(CarBehavior car in StaticDataObjects.Cars)
                {
                    if(car.id == id)
                    {
                        temp.Append(car.nameKey); temp.Append("_blue_built");
                        returnValue = AssetManager.Instance.GetSprite(temp.ToString());
                    }
                }
                break;
            case Prize.Level:
                temp.Append("level"); temp.Append(id);
                returnValue = AssetManager.Instance.GetSprite(temp.ToString());
                break;
            case Prize.UpgradePoint1:
                temp.Append("upgradepoint1_"); temp.Append(id);
                returnValue = AssetManager.Instance.GetSprite(temp.ToString());
                break;
            case Prize.UpgradePoint2:
                temp.Append("upgradepoint2_"); temp.Append(id);
                returnValue = AssetManager.Instance.GetSprite(temp.ToString());
                break;
            case Prize.UpgradePoint3:
                temp.Append("upgradepoint3_"); temp.Append(id);
                returnValue = AssetManager.Instance.GetSprite(temp.ToString());
                break;
            case Prize.UpgradePoint10:
                temp.Append("upgradepoint10_"); temp.Append(id);
                returnValue = AssetManager.Instance.GetSprite(temp.ToString());
                break;
            case Prize.Coins125:
                returnValue = AssetManager.Instance.GetSprite("coins50");
                break;
            case Prize.Coins250:
                returnValue = AssetManager.Instance.GetSprite("coins75");
                break;
        }

        return returnValue;
    }

    /// <summary>
    /// Marks the spin as running, locks the sidebar and refreshes the coin label;
    /// OnStartButtonClick and FreeSpin call it right before Lottery.
    /// </summary>
    private void LotteryReady()
    {
        DisableSideBarButtons();

        AnalyticsController.Event("Slot Machine Played", new[] { "Menu" });

        UnityEngine.Debug.Log("Lottery started");
        _isSlotAnimRunning = true;
        UpdateInfoScreen();
    }

    /// <summary>
    /// Reads the slot-machine-locked cars, helmets and levels before the draw, then gets the prize
    /// from GiveRandomPrize. It applies car, level and upgrade prizes and saves; coin prizes were
    /// already paid inside GiveRandomPrize, so they have no case here. It then fills the reels with
    /// locked items and filler, builds a row of three equal entries and starts RunSlots.
    /// </summary>
    private void Lottery()
    {
        // Halted here and resumed by ShowWinPopUpAfterDelay once the popup is up.
        CountUpdater.Halt();

        HashSet<int> carIds = GameManager.Instance.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine);
        HashSet<int> helmetIds = GameManager.Instance.GetLockedItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine);
        HashSet<int> levelIds = GameManager.Instance.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine);

        int[] lockedCarIds = _gman.HashSetToIntArray(carIds);
        int[] lockedHelmetIds = _gman.HashSetToIntArray(helmetIds);
        int[] lockedLevelIds = _gman.HashSetToIntArray(levelIds);

        UnityEngine.Debug.Log("Giving prize...");
        Prize prizeType = GiveRandomPrize();

        Utils.SerializableSet<int> openCars = GameManager.Instance.PlayerData.openCarIds;
        int[] openCarsIds = new int[openCars.Count];
        openCars.CopyTo(openCarsIds);

        wonCar = -1;

        switch (prizeType)
        {
            case Prize.Car:

                // The first car win, while at most one car is open, always gives car id 4. Later
                // car wins pick at random among the locked cars. Both paths set firstCarWon.
                if(!SingletonBase<GameManager>.Instance.PlayerData.firstCarWon && _gman.PlayerData.openCarIds.Count <= 1)
                {
                    prizeItemId = 4;
                    SingletonBase<GameManager>.Instance.PlayerData.firstCarWon = true;
                    SingletonBase<GameManager>.Instance.SaveGame();
                }
                else
                {
                    prizeItemId = lockedCarIds[UnityEngine.Random.Range(0, lockedCarIds.Length)];
                    SingletonBase<GameManager>.Instance.PlayerData.firstCarWon = true;
                }
                

                // After unlocking, the car is removed from the local locked set, so the reel
                // filler below never shows it.
                GameManager.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, prizeItemId, true);

                wonCar = prizeItemId;

                // Remove car from casino prizes
                carIds.Remove(prizeItemId);

                // Update locked cars
                lockedCarIds = GameManager.Instance.HashSetToIntArray(carIds);

                //Registering character unlocks
                GameManager.Instance.PlayerData.statistics.charactersUnlocked++;
                GameManager.Instance.SAM.SetAchievementValue(SportsAchievementManager.AchievementType.UnlockCharacters, GameManager.Instance.PlayerData.statistics.charactersUnlocked);

                _gman.SaveGame();
                break;

            case Prize.Level:
                // GiveRandomPrize returns Level only when some level is locked, so this array is
                // not empty here.
                prizeItemId = lockedLevelIds[UnityEngine.Random.Range(0, lockedLevelIds.Length)];

                GameManager.Instance.AddItemToPlayersCollection(Utils.ItemType.Level, prizeItemId, true);

                // Remove level from casino prizes
                levelIds.Remove(prizeItemId);

                // Update locked levels
                lockedLevelIds = GameManager.Instance.HashSetToIntArray(levelIds);

                _gman.SaveGame();
                break;
            case Prize.UpgradePoint1:
                // prizeItemId is a 1-based car id from GiveRandomPrize, so 1 is subtracted to
                // index characterUpgradePoints.
                _gman.PlayerData.characterUpgradePoints[prizeItemId-1] += 1;

                _gman.SaveGame();
                break;
			case Prize.UpgradePoint2:
                _gman.PlayerData.characterUpgradePoints[prizeItemId-1] += 2;

                _gman.SaveGame();
                break;
            case Prize.UpgradePoint3:
                _gman.PlayerData.characterUpgradePoints[prizeItemId-1] += 3;

                _gman.SaveGame();
                break;
            case Prize.UpgradePoint10:
                _gman.PlayerData.characterUpgradePoints[prizeItemId-1] += 10;

                _gman.SaveGame();
                break;
        }
            

        int _prizeEntryCount = GameManager.Instance.GetUnlockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count - 5
            + GameManager.Instance.GetUnlockedItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine).Count - 5
            + GameManager.Instance.GetUnlockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count - 5;

        // Reel filler: every car and level still locked, leaving out anything this spin unlocked.
        List<SlotEntry> lockedContent = new List<SlotEntry>();

        for(int i = 0; i < lockedCarIds.Length; ++i)
        {
            lockedContent.Add(new SlotEntry(Prize.Car, lockedCarIds[i]));
        }

        for (int i = 0; i < lockedLevelIds.Length; ++i)
        {
            lockedContent.Add(new SlotEntry(Prize.Level, lockedLevelIds[i]));
        }

        // Assign random content to slots
        //      Finding image components
        var slot1Images = slot1Anim.gameObject.GetComponentsInChildren<Image>();
        var slot2Images = slot2Anim.gameObject.GetComponentsInChildren<Image>();
        var slot3Images = slot3Anim.gameObject.GetComponentsInChildren<Image>();

        // Each reel gets its own random filler; RunSlots places the prize on the reel ends.
        SetRandomSpritesToSlot(slot1Images, lockedContent);
        SetRandomSpritesToSlot(slot2Images, lockedContent);
        SetRandomSpritesToSlot(slot3Images, lockedContent);

        //      Setting the prize row
        SlotEntry[] finalRow = new SlotEntry[3];
        // All three reels get the same entry, so each row from Lottery matches and RunSlots shows
        // a win popup for it.
        for (int i = 0; i < 3; ++i)
        {
            finalRow[i] = new SlotEntry(prizeType, prizeItemId);
        }

        AudioManager.Instance.FXPlayOneShot("slot_machine_running", true);
        StartCoroutine(RunSlots(finalRow));
    }

    /// <summary>
    /// Gives each reel image except the first and last a random picture. In 7 cases of 10 (decision
    /// 3..9) it is a random locked car or level. Otherwise it is coins75 or a 2-point upgrade
    /// picture for a random open car. With nothing locked, the 7-in-10 case shows coins75 or a
    /// 3-point upgrade picture instead.
    /// </summary>
    void SetRandomSpritesToSlot(Image[] images, List<SlotEntry> lockedContent)
    {
        Utils.SerializableSet<int> openCars = GameManager.Instance.PlayerData.openCarIds;
        int[] openCarsIds = new int[openCars.Count];
        openCars.CopyTo(openCarsIds);

        // The first and last images are skipped; RunSlots sets the first and last children of each
        // reel to the prize.
        for (int i = 1; i < images.Length - 1; ++i)
        {
            int decision = UnityEngine.Random.Range(0, 10);

            if (decision > 2)
            {
                if (lockedContent.Count > 0)
                {
                    SlotEntry entry = lockedContent[UnityEngine.Random.Range(0, lockedContent.Count)];
                    SetSprite(entry.prizeType, entry.id, images[i]);
                }
                else
                {
                    int decision2 = UnityEngine.Random.Range(0, 2);

                    if (decision2 == 0)
                    {
                        images[i].sprite = GetThumbSprite(Prize.Coins250, 0);
                    }
                    else
                    {
                        images[i].sprite = GetThumbSprite(Prize.UpgradePoint3, openCarsIds[UnityEngine.Random.Range(0, SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Count)]);
                    }

                    images[i].SetNativeSize();
                }
            }
            else
            {
                int decision2 = UnityEngine.Random.Range(0, 2);

                if (decision2 == 0)
                {
                    images[i].sprite = GetThumbSprite(Prize.Coins250, 0);
                }
                else
                {
                    images[i].sprite = GetThumbSprite(Prize.UpgradePoint2, openCarsIds[UnityEngine.Random.Range(0, SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Count)]);
                }
                images[i].SetNativeSize();
            }
        }
    }

    /// <summary>
    /// Sets the image to the prize thumbnail and resizes it to the sprite's native size; every case
    /// does the same and passes the prize kind through.
    /// </summary>
    private void SetSprite(Prize prize, int prizeID, Image image)
    {
        switch(prize)
        {
            case Prize.Car:
                image.sprite = GetThumbSprite(Prize.Car, prizeID);
                image.SetNativeSize();
                break;
            case Prize.Level:
                image.sprite = GetThumbSprite(Prize.Level, prizeID);
                image.SetNativeSize();
                break;
            case Prize.UpgradePoint1:
                image.sprite = GetThumbSprite(Prize.UpgradePoint1, prizeID);
                image.SetNativeSize();
                break;
            case Prize.UpgradePoint2:
                image.sprite = GetThumbSprite(Prize.UpgradePoint2, prizeID);
                image.SetNativeSize();
                break;
            case Prize.UpgradePoint3:
                image.sprite = GetThumbSprite(Prize.UpgradePoint3, prizeID);
                image.SetNativeSize();
                break;
            case Prize.UpgradePoint10:
                image.sprite = GetThumbSprite(Prize.UpgradePoint10, prizeID);
                image.SetNativeSize();
                break;
            case Prize.Coins125:
                image.sprite = GetThumbSprite(Prize.Coins125, prizeID);
                image.SetNativeSize();
                break;
            case Prize.Coins250:
                image.sprite = GetThumbSprite(Prize.Coins250, prizeID);
                image.SetNativeSize();
                break;
        }
    }

    /// <summary>
    /// Starts the reels one after another, slotAnimDelay apart, putting the prize sprite on each
    /// reel's last child a frame after its trigger. Once the third reel leaves its spin state,
    /// every reel's first child also gets the prize. It then picks the popup text, plays the coin
    /// effect for coin wins, waits for the middle reel and sets showPopUp.
    /// </summary>
    IEnumerator RunSlots(SlotEntry[] finalRow)
    {
        // Slot 1
        slot1Anim.SetTrigger(_runSlotParam);
        GameObject slot1 = slot1Anim.gameObject;

        yield return new WaitForEndOfFrame();

        SetSprite(finalRow[0].prizeType, finalRow[0].id, slot1.transform.GetChild(slot1.transform.childCount - 1).GetComponent<Image>());
        yield return new WaitForSeconds(slotAnimDelay);

        // Slot 2
        slot2Anim.SetTrigger(_runSlotParam);
        GameObject slot2 = slot2Anim.gameObject;

        yield return new WaitForEndOfFrame();

        SetSprite(finalRow[1].prizeType, finalRow[1].id, slot2.transform.GetChild(slot2.transform.childCount - 1).GetComponent<Image>());
        yield return new WaitForSeconds(slotAnimDelay);

        // Slot 3
        slot3Anim.SetTrigger(_runSlotParam);
        GameObject slot3 = slot3Anim.gameObject;

        yield return new WaitForEndOfFrame();

        SetSprite(finalRow[2].prizeType, finalRow[2].id, slot3.transform.GetChild(slot3.transform.childCount - 1).GetComponent<Image>());
        yield return new WaitForSeconds(slotAnimDelay);

        // Polls until the third reel has left CasinoSlotAnimation; only after that are the first
        // children changed.
        while (slot3Anim.GetCurrentAnimatorStateInfo(0).IsName("CasinoSlotAnimation"))
        {
            yield return new WaitForEndOfFrame();
        }

        SetSprite(finalRow[0].prizeType, finalRow[0].id, slot1.transform.GetChild(0).GetComponent<Image>());
        SetSprite(finalRow[1].prizeType, finalRow[1].id, slot2.transform.GetChild(0).GetComponent<Image>());
        SetSprite(finalRow[2].prizeType, finalRow[2].id, slot3.transform.GetChild(0).GetComponent<Image>());

        // Coin rows: the text uses _cashAmount from GiveRandomPrize, for example 50 for Coins125.
        if ((finalRow[0].prizeType == Prize.Coins125 && finalRow[1].prizeType == Prize.Coins125 && finalRow[2].prizeType == Prize.Coins125)
            || (finalRow[0].prizeType == Prize.Coins250 && finalRow[1].prizeType == Prize.Coins250 && finalRow[2].prizeType == Prize.Coins250))
        {
            ShowWinPopUp(_lman.GetFormattedString("x_coins", _cashAmount.ToString()), GetThumbSprite(finalRow[0].prizeType, finalRow[0].id), new Vector2(2, 2), false);

            _isSlotAnimRunning = false;
        }
        else if ((finalRow[0].prizeType == Prize.UpgradePoint1 && finalRow[1].prizeType == Prize.UpgradePoint1 && finalRow[2].prizeType == Prize.UpgradePoint1)
                 || (finalRow[0].prizeType == Prize.UpgradePoint2 && finalRow[1].prizeType == Prize.UpgradePoint2 && finalRow[2].prizeType == Prize.UpgradePoint2)
                 || (finalRow[0].prizeType == Prize.UpgradePoint3 && finalRow[1].prizeType == Prize.UpgradePoint3 && finalRow[2].prizeType == Prize.UpgradePoint3)
                 || (finalRow[0].prizeType == Prize.UpgradePoint10 && finalRow[1].prizeType == Prize.UpgradePoint10 && finalRow[2].prizeType == Prize.UpgradePoint10))
        {
            // Maps the upgrade kind to its point count (1, 2, 3 or 10), the same amounts Lottery
            // added.
            int upgradePoints = 0;
            if(finalRow[0].prizeType == Prize.UpgradePoint1)
            {
                upgradePoints = 1;
            }

            if (finalRow[0].prizeType == Prize.UpgradePoint2)
            {
                upgradePoints = 2;
            }

            if (finalRow[0].prizeType == Prize.UpgradePoint3)
            {
                upgradePoints = 3;
            }

            if (finalRow[0].prizeType == Prize.UpgradePoint10)
            {
                upgradePoints = 10;
            }

            ShowWinPopUp(_lman.GetFormattedString("x_upgrade_points", upgradePoints.ToString()), GetThumbSprite(finalRow[0].prizeType, finalRow[0].id), new Vector2(2, 2), false);

            _isSlotAnimRunning = false;
        }
        else if (finalRow[0].prizeType == finalRow[1].prizeType && finalRow[0].prizeType == finalRow[2].prizeType)
        {
            if (finalRow[0].prizeType == Prize.Level)
            {
                ShowWinPopUp(_lman.GetString(GetPrizeName(finalRow[0].prizeType, finalRow[0].id)), GetThumbSprite(finalRow[0].prizeType, finalRow[0].id), new Vector2(2, 2), true);
            }
            else
            {
                ShowWinPopUp(_lman.GetString(GetPrizeName(finalRow[0].prizeType, finalRow[0].id)), GetThumbSprite(finalRow[0].prizeType, finalRow[0].id), new Vector2(2, 2), true);
            }

            _isSlotAnimRunning = false;
            //Sending lucky analytics event
            int totalPrizesInPool = GameManager.Instance.GetAllUnlockableItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count;
            int remainingPrizesInPool = GameManager.Instance.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count +
                                        GameManager.Instance.GetLockedItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine).Count + 
                                        GameManager.Instance.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count;

            float luckyEventPoints = 1 - (remainingPrizesInPool / totalPrizesInPool);

            AnalyticsController.Event("Slot Machine Prize Won", new[] { "Menu" });
        }
        else
        {
            _isSlotAnimRunning = false;
        }

        if (addCoinAnimation > 0)
        {
            CoinCountUpdater.CoinsAddedFrom(Vector3.zero);
            addCoinAnimation = 0;
        }

        // The popup is released only after the middle reel leaves its spin state, which speedUp
        // makes sooner.
        while (slot2Anim.GetCurrentAnimatorStateInfo(0).IsName("CasinoSlotAnimation"))
        {
            yield return new WaitForEndOfFrame();
        }

        showPopUp = true;
        UpdateInfoScreen();
    }

    /// <summary>
    /// Returns the localization key for a car or level id, taking the first match; any other prize
    /// kind or an unknown id gives an empty string.
    /// </summary>
    public static string GetPrizeName(Prize prizeType, int id)
    {
        string returnValue = string.Empty;

        switch (prizeType)
        {
            case Prize.Car:
                foreach(CarBehavior car in StaticDataObjects.Cars)
                {
                    if(car.id == id)
                    {
                        returnValue = car.localizationKey;
                        break;
                    }
                }
                break;
            case Prize.Level:
                foreach(Arena arena in StaticDataObjects.Levels)
                {
                    if(arena.id == id)
                    {
                        returnValue = arena.nameKey;
                        break;
                    }
                }
                break;
        }

        return returnValue;
    }

    public void DisableSideBarButtons()
    {
        if (_sideBar != null)
        {
            _sideBar.ToggleSidebarInteractiveState(false);
        }
    }

    /// <summary>
    /// Switches the sidebar back on when there is one, then raises _done for any subscribers.
    /// </summary>
    public void EnableSideBarButtons()
    {
        if (_sideBar != null)
        {
            _sideBar.ToggleSidebarInteractiveState(true);
        }

        if(_done != null)
        {
            _done();
        }
    }

    /// <summary>
    /// Sets interactable on the Buttons under this object; GetComponentsInChildren without
    /// arguments skips inactive objects.
    /// </summary>
    public void MakeButtonsInteractable(bool isInteractable)
    {
        Button[] buttons = gameObject.GetComponentsInChildren<Button>();

        foreach(var but in buttons)
        {
            but.interactable = isInteractable;
        }
    }
}
