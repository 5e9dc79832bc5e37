/*
 * Drives the main menu: orders the sport card carousel by the per-sport times in
 * PlayerData.FirstTimeFlowTimes, and gates the daily ticket button, carousel touch and back button
 * on PlayerData.gamePhase. DidEnterMenu starts the CheckFTF coroutine, which polls gamePhase every
 * frame to advance the first-time tutorial and grant tickets, and WillExitMenu stops it. Button
 * handlers open achievements after sign-in, open the social page with a one-time coin reward, and
 * switch to other menus.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class MainMenu2 : MenuScreenBase
{
    [SerializeField]
    private CardCarousel CardCarousel = null;

    [SerializeField]
    Button DailyTicketsButton;

    [SerializeField]
    RectTransform animatedFromBottom;

    [SerializeField]
    Button achievementButton;

    [SerializeField]
    Sprite achievementImageIOS;

    LocalizationManager _lman;

    [SerializeField]
    NewBobbleheadUIScript BobbleheadUI;

    [SerializeField]
    GameObject CardCarouselContainer;

    [SerializeField]
    GameObject FadeScreen;

    [DllImport("__Internal")]
    public static extern bool CanOpenFbURL();

    bool firstTimeSinceSceneLoaded = true;

    [SerializeField]
    AnimationCurve ButtonShowUpAnimation;

    [SerializeField]
    Button backButton;

    /// <summary>
    /// Guards the bobblehead event subscriptions so repeated WillEnterMenu calls add the carousel
    /// handlers only once; without it each visit would add another Minimize/Maximize pair.
    /// </summary>
    bool registerToBobblehead = false;

    /// <summary>
    /// Last gamePhase that CheckFTF acted on. It starts at -1, so the first pass always handles the
    /// current phase. Because it is a field, it survives CheckFTF restarts, and re-entering the
    /// menu in an unchanged phase does not repeat that phase's one-time actions.
    /// </summary>
    int myGamePhase = -1;

    Coroutine checkFtfRoutine;

    protected override void Start()
    {
        base.Start();
        _lman = LocalizationManager.Instance;

        GameManager.Instance.SetDefaultFTFCardOrder();
        SetupCardPlacements();

        CardCarouselContainer.SetActive(true);
    }

    public override void WillExitMenu()
    {
        base.WillExitMenu();
        CardCarousel.Maximize();

        if (GameManager.Instance.PlayerData.gamePhase >= 30)
            BobbleheadUI.HideMessages();

        if (checkFtfRoutine != null)
        {
            StopCoroutine(checkFtfRoutine);
            checkFtfRoutine = null;
        }
    }

    public override void WillEnterMenu()
    {
        base.WillEnterMenu();

        if (!registerToBobblehead)
        {
            BobbleheadUI.BobbleheadMessageShow += CardCarousel.Minimize;
            BobbleheadUI.BobbleheadMessageHide += CardCarousel.Maximize;
            registerToBobblehead = true;
        }

        // Stays disabled until DidEnterMenu has checked gamePhase, so it cannot be pressed while
        // the menu is entering.
        DailyTicketsButton.interactable = false;

        FadeScreen.SetActive(false);
    }

    IEnumerator WaitForPlayfab()
    {
        FadeScreen.SetActive(true);

        float tmax = -1f;

        while (tmax > 0f && GameManager.Instance.PlayerData.FirstTimeFlowTimes == null)
        {
            tmax -= Time.deltaTime;
            yield return null;
        }

        // Falls back to the default order when there are no per-sport times, so
        // SetupCardPlacements has entries to sort.
        if (GameManager.Instance.PlayerData.FirstTimeFlowTimes == null || GameManager.Instance.PlayerData.FirstTimeFlowTimes.Count <= 0)
            GameManager.Instance.SetDefaultFTFCardOrder();

        SetupCardPlacements();

        CardCarouselContainer.SetActive(true);
        FadeScreen.SetActive(false);
        // Invoke finds SetStart by its name, so renaming that method silently drops this call.
        Invoke("SetStart", 0.1f);
    }

    /// <summary>
    /// Sorts sports by their FirstTimeFlowTimes value, lowest first, and the lowest becomes
    /// CarouselTarget. Every sport needs a distinct time, because SortedList.Add throws on a
    /// duplicate key. The dictionary must also be non-empty, because GetByIndex(0) throws on an
    /// empty list.
    /// </summary>
    void SetupCardPlacements()
    {
        GameObject fcard = CardCarousel.transform.GetChild(0).gameObject;
        SortedList firstTimePhases = new SortedList();
        foreach (string t in GameManager.Instance.PlayerData.FirstTimeFlowTimes.Keys)
        {
            // A key that matches none of the listed SportsType names stays AmericanFootball and is
            // placed as that sport.
            SportsType s = SportsType.AmericanFootball;
            if (t == SportsType.Football.ToString())
                s = SportsType.Football;
            else if (t == SportsType.Icehockey.ToString())
                s = SportsType.Icehockey;
            else if (t == SportsType.AmericanFootball.ToString())
                s = SportsType.AmericanFootball;
            else if (t == SportsType.Golf.ToString())
                s = SportsType.Golf;
            else if (t == SportsType.Basketball.ToString())
                s = SportsType.Basketball;
            else if (t == SportsType.MotorSports.ToString())
                s = SportsType.MotorSports;
            else if (t == SportsType.Volleyball.ToString())
                s = SportsType.Volleyball;

            int time = GameManager.Instance.PlayerData.FirstTimeFlowTimes[t];

            firstTimePhases.Add(time, s);
        }

        GameManager.Instance.PlayerData.CarouselTarget = ((SportsType)firstTimePhases.GetByIndex(0)).ToString();

        // Walks from the highest time down and puts each card first, so the last call wins.
        // Example: Football=2, Golf=5, Basketball=9 puts Basketball first, then Golf, then
        // Football, leaving the order Football, Golf, Basketball.
        for (int i = firstTimePhases.Keys.Count - 1; i >= 0; i--)
        {
            int time = (int)firstTimePhases.GetKey(i);
            CardCarousel.SetCardAsFirst((SportsType)firstTimePhases[time]);
        }
    }

    public override void DidEnterMenu()
    {
        base.DidEnterMenu();

        AnalyticsController.Event("Enter Main Menu", new[] { "Menu" });

        firstTimeSinceSceneLoaded = false;

        // From phase 8 onward the ticket button is enabled and scales in, and ticket spawning
        // starts from the animation's callback.
        if (GameManager.Instance.PlayerData.gamePhase >= 8)
        {
            DailyTicketsButton.interactable = true;

            DDBasicAnimations.SimpleTransformScaling(DailyTicketsButton.transform, 0.25f, ButtonShowUpAnimation, (type) =>
            {
                DailyTicketsButton.GetComponent<DailyTicketScript>().StartTicketSpawning();
            });
        }

        if (GameManager.Instance.PlayerData.gamePhase < 8)
            CardCarousel.touchEnabled = false;
        else
            CardCarousel.touchEnabled = true;

        // Stops any earlier poller first, so only one runs even if DidEnterMenu fires twice
        // without an exit.
        if (checkFtfRoutine != null)
            StopCoroutine(checkFtfRoutine);
        checkFtfRoutine = StartCoroutine(CheckFTF());

        // In the earliest phases the back button is locked; CheckFTF unlocks it in
        // WatchVideoForTickets once the unclaimed tickets reach zero.
        if (GameManager.Instance.PlayerData.gamePhase < 4)
        {
            CardCarousel.HighlightSelected();
            backButton.interactable = false;
        }
    }

    private void SetStart()
    {
        CardCarousel.SetStart();
    }

    public void OnClickVS()
    {
        _gman.matchSettings.p1AIOn = false;
        _gman.matchSettings.p2AIOn = true;
        TransitionToNextScreen(Utils.Menus.CarSelection);

        if (GameManager.Instance.PlayerData.gamePhase == (int)FTFPhase.SelectPVPMatch)
            BobbleheadUI.HideMessages();
    }

    public void OnClickFacebook()
    {
        Debug.Log("Facebook selected");
        if (AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
        {
            Application.OpenURL("fb://facewebmodal/f?href=https://www.facebook.com/ExampleSportsPage/");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/page/100000000000000/");
        }
    }

    public void OnClickAchievements()
    {
        // loadingSocial stays set while an authentication is in flight and is cleared in its
        // callback, so repeated taps cannot start a second one.
        if (GameManager.Instance.loadingSocial)
            return;

        if (!GameManager.Instance.achievementsInit)
        {
            GameManager.Instance.SAM.Initialize();
        }

        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            GameManager.Instance.loadingSocial = true;
            // Asynchronous, so the callback runs later. On success it records askLogin and saves
            // before showing achievements. On failure it clears askLogin and shows an info popup
            // whose only action hides it.
            Social.localUser.Authenticate((bool success) =>
            {
                GameManager.Instance.loadingSocial = false;
                if (success)
                {
                    GameManager.Instance.PlayerData.askLogin = true;
                    GameManager.Instance.SaveGame();

                    Social.ShowAchievementsUI();
                }
                else
                {
                    GameManager.Instance.PlayerData.askLogin = false;
                    Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.Info);
                    popup.Init(
                        _lman.GetString("sorry"),
                        _lman.GetString("cannot_log_in"),
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        null,
                        Vector2.zero,
                        () =>
                        {
                            popup.Hide();
                        }
                    );

                    MenuHandlerScript.ShowPopup(popup, false);
                }
            });
        }
    }

    /// <summary>
    /// Opens the page in the installed native app through its URL scheme, or in the browser
    /// otherwise, on every click. The coin reward is then granted only while fbLikeRewardReclaimed
    /// is unset, and the flag is saved in the same call.
    /// </summary>
    public void FacebookLikeClicked()
    {
        if (AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
        {
            Application.OpenURL("fb://facewebmodal/f?href=https://www.facebook.com/ExampleSportsPage/");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/100000000000000/");
        }

        GameManager gman = GameManager.Instance;

        if (gman.PlayerData.fbLikeRewardReclaimed)
            return;

        gman.PlayerData.fbLikeRewardReclaimed = true;
        gman.PlayerData.coins += GlobalConstants.FBLikeRewardAmount;
        GameManager.Instance.GotIncomeFromSource(GlobalConstants.FBLikeRewardAmount, "FB like reward");
        gman.SaveGame();
        GameManager.Instance.AddCoins(GlobalConstants.FBLikeRewardAmount);

        AnalyticsController.Event("Like On Facebook Clicked", new[] { "Social" });
        Debug.Log("Facebook like complete.");
    }

    public void OnClickCard(CardCarouselItem card)
    {
        GameManager.Instance.lastActiveSports = card.SType;
        GameManager.Instance.lastActiveEvent = card.EType;
        MenuHandlerScript.TransitionToNextScreen(Menus.NewProgressionMenu);
    }

    public void OnClickEveryplay()
    {
        Debug.Log("Everyplay selected");
    }

    /// <summary>
    /// Runs every frame until gamePhase reaches FTFPhase.Completed. On each frame it reacts to the
    /// current phase, and once per change it reacts to a newly entered phase. Phases it advances
    /// itself are saved right away.
    /// </summary>
    IEnumerator CheckFTF()
    {
        bool unclaimedTicketsChecked = false;

        while (GameManager.Instance.PlayerData.gamePhase < (int)FTFPhase.Completed)
        {
            if (GameManager.Instance.PlayerData.gamePhase == (int)FTFPhase.WatchVideoForTickets)
            {
                // In WatchVideoForTickets the back button stays locked while tickets remain. At
                // zero it is unlocked, highlighted and the message hidden, only once per run.
                if (GameManager.Instance.PlayerData.UnclaimedTickets == 0)
                {
                    if (!unclaimedTicketsChecked)
                    {
                        backButton.interactable = true;
                        FirstTimeFlowHighlighter.Instance.ResetHighlight();
                        FirstTimeFlowHighlighter.Instance.Highlight(backButton.gameObject);
                        BobbleheadUI.HideMessages();
                        CardCarousel.Maximize();
                        unclaimedTicketsChecked = true;
                    }
                }
                else
                    backButton.interactable = false;
            }

            if (myGamePhase != GameManager.Instance.PlayerData.gamePhase)
            {
                // On reaching CardWheelUnlocked the ticket button scales in and the back button
                // locks. In the animation callback, DelayedTicketGiving grants 3 tickets and
                // advances the phase, then spawning starts.
                if (GameManager.Instance.PlayerData.gamePhase == (int)FTFPhase.CardWheelUnlocked) // Tickets should appear
                {
                    DailyTicketsButton.interactable = true;

                    DDBasicAnimations.SimpleTransformScaling(DailyTicketsButton.transform, 0.25f, ButtonShowUpAnimation, (type) =>
                    {
                        DelayedTicketGiving();
                        DailyTicketsButton.GetComponent<DailyTicketScript>().StartTicketSpawning();
                    });

                    backButton.interactable = false;
                }

                // WatchVideoTutorialDone becomes SelectPVPMatch at once. Because the
                // SelectPVPMatch check follows it, the highlight is also reset in the same pass.
                if (GameManager.Instance.PlayerData.gamePhase == (int)FTFPhase.WatchVideoTutorialDone) // Watch vid done
                {
                    GameManager.Instance.PlayerData.gamePhase = (int)FTFPhase.SelectPVPMatch;
                    AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
                    GameManager.Instance.SaveGame();
                }
                if (GameManager.Instance.PlayerData.gamePhase == (int)FTFPhase.SelectPVPMatch)
                {
                    FirstTimeFlowHighlighter.Instance.ResetHighlight();
                }

                // FirstShopIntro moves one phase on and sets UnclaimedTickets to 3, then saves.
                if (GameManager.Instance.PlayerData.gamePhase == (int)FTFPhase.FirstShopIntro)
                {
                    GameManager.Instance.PlayerData.gamePhase++;
                    AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
                    FirstTimeFlowHighlighter.Instance.ResetHighlight();
                    GameManager.Instance.PlayerData.UnclaimedTickets = 3;
                    GameManager.Instance.SaveGame();
                }

                // Taken after this pass's own changes, so a phase set above is not handled as new
                // on the next frame.
                myGamePhase = GameManager.Instance.PlayerData.gamePhase;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Runs later from an animation callback, so CheckFTF sees this phase increment as a change on
    /// its next pass.
    /// </summary>
    private void DelayedTicketGiving()
    {
        GameManager.Instance.PlayerData.UnclaimedTickets = 3;
        GameManager.Instance.PlayerData.gamePhase++;
        GameManager.Instance.SaveGame();
    }

    public void OnClickSuperSoccer()
    {
        MenuHandlerScript.TransitionToNextScreen(Menus.SuperSoccerMenu);
    }
}
