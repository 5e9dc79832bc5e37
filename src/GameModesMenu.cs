/*
 * Runs the game-mode menu through the first-time flow by reading and advancing the saved
 * gamePhase. Entering the menu locks all three mode buttons. DidEnterMenu then unlocks them from
 * the saved phase, handles the starter-pack offer at the end of the flow, and starts CheckFTF,
 * which polls the phase every frame and reacts once to each change until the phase reaches 40.
 * FTUE and Navigate events reach EventHappened only while the object is enabled, because the
 * observers are added in OnEnable and removed in OnDisable. Every phase advance is logged to
 * analytics and saved at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class GameModesMenu : MenuScreenBase, IDDEventObserver
{
    [SerializeField]
    private Button MissionsButton;

    [SerializeField]
    private Button VSButton;

    [SerializeField]
    private Button SuperSoccer;

    [SerializeField]
    private NewBobbleheadUIScript BobbleheadUI;

    [SerializeField]
    private GameObject FadeScreen;

    /// <summary>
    /// The last gamePhase that CheckFTF handled. It starts at -1 so that, unless the saved phase is
    /// also -1, the first poll sees a change and handles the saved phase.
    /// </summary>
    private int myGamePhase = -1;

    [SerializeField] private AnimationCurve ButtonShowUpAnimation;

    /// <summary>
    /// The FTUE payload is cast to string and the Navigate payload to Utils.Menus, so a payload of
    /// another type throws InvalidCastException. "introduction" highlights the Missions button and
    /// pops it in, "end" pops Super Soccer in and shows the bobblehead message, and any other
    /// string does nothing.
    /// </summary>
    public void EventHappened(DDEvent se)
    {
        if (se.EventName == DDSportsEvents.FTUE.ToString())
        {
            string data = (string)se.EventObject;
            if (data == "introduction")
            {
                SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                // The highlight offset is half the button width minus 10; a 200-wide button gives
                // 90.
                SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(MissionsButton.gameObject, Vector2.left, MissionsButton.GetComponent<RectTransform>().rect.width / 2 - 10);
                DDBasicAnimations.SimpleTransformScaling(MissionsButton.transform, .25f, ButtonShowUpAnimation);
            }
            else if (data == "end")
            {
                DDBasicAnimations.SimpleTransformScaling(SuperSoccer.transform, .25f, ButtonShowUpAnimation);
                BobbleheadUI.ShowMessage();
            }
        }
        else if (se.EventName == DDSportsEvents.Navigate.ToString())
        {
            TransitionToNextScreen((Utils.Menus)se.EventObject);
            BobbleheadUI.HideMessages();
        }
    }

    public string ObserverId()
    {
        return "GameModeMenu";
    }

    public override void WillExitMenu()
    {
        base.WillExitMenu();       
        BobbleheadUI.HideMessages();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // These removals pair with the adds in OnEnable, so a disabled menu gets no FTUE or
        // Navigate events.
        DDSportsEventManager.RemoveObserver(this, DDSportsEvents.FTUE);
        DDSportsEventManager.RemoveObserver(this, DDSportsEvents.Navigate);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        DDSportsEventManager.AddObserver(this, DDSportsEvents.FTUE);
        DDSportsEventManager.AddObserver(this, DDSportsEvents.Navigate);
    }

    public override void WillEnterMenu()
    {
        base.WillEnterMenu();

        MenuBackgroundScript.Instance.SetBackground(GameManager.Instance.lastActiveSports, GameManager.Instance.lastActiveEvent);
        BobbleheadUI.ShowMessage();

        // All three modes stay locked during the transition; DidEnterMenu opens them again from
        // the saved phase.
        VSButton.interactable = false;
        SuperSoccer.interactable = false;
        MissionsButton.interactable = false;
        FadeScreen.SetActive(false);

        // Invoke finds the method by name, so renaming DetermineDevicePower breaks this delayed
        // call without a compile error.
        Invoke("DetermineDevicePower", 2);
    }

    public override void DidEnterMenu()
    {
        base.DidEnterMenu();

        // The flag is cleared first, so the first-time log and the TestVariable remote setting are
        // sent only while it is still set; the remote string is read at the moment of the call.
        if (GameManager.Instance.firstTimeInMainMenu)
        {
            GameManager.Instance.firstTimeInMainMenu = false;
            AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);

            AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.Test,
                        new System.Collections.Generic.Dictionary<string, string>
                        {
                            { "TestVariable", UnityEngine.RemoteSettings.GetString("TestVariable")}
                        }
                    );
        }

        if (GameManager.Instance.firstTimeInMainMenuThisLaunch)
        {
            GameManager.Instance.firstTimeInMainMenuThisLaunch = false;
        }

        // Unlock rules: VS opens from phase 18, and Super Soccer only once the first-time flow is
        // done. Missions is open below phase 8, locked from phase 8 until the flow is done, then
        // open again. For example, phase 12 with the flow not done locks all three, while phase 5
        // opens only Missions.
        if (GameManager.Instance.PlayerData.gamePhase >= 18)
            VSButton.interactable = true;
        else VSButton.interactable = false;

        if (GameManager.Instance.PlayerData.FirstTimeFlowDone)
        {
            SuperSoccer.interactable = true;
        }
        else SuperSoccer.interactable = false;

        if (GameManager.Instance.PlayerData.gamePhase >= 8)
        {
            if (!GameManager.Instance.PlayerData.FirstTimeFlowDone)
                MissionsButton.interactable = false;
            else MissionsButton.interactable = true;
        }
        else MissionsButton.interactable = true;


        // CheckFTF runs until its first yield inside this call and may override the states set
        // above as the phase moves.
        StartCoroutine(CheckFTF());

        // At phase 31 the phase always moves to 32 and is saved. The starter pack offer is raised
        // only when the flow is done and the shown flag is unset, and the flag is saved with the
        // phase so this branch does not raise it again. CheckFTF sees 32 on its next frame, and no
        // case there matches it.
        if (GameManager.Instance.PlayerData.FirstTimeFlowDone && !GameManager.Instance.PlayerData.starterPackSpecialOfferShown && GameManager.Instance.PlayerData.gamePhase == 31) //31 == end of ftf
        {
            GameManager.Instance.PlayerData.gamePhase++;
            GameManager.Instance.PlayerData.starterPackSpecialOfferShown = true;
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Show_Special_Offer_Dialog, SKUEnum.sku_starter_pack3);
            AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
            GameManager.Instance.SaveGame();
        }
        else if (GameManager.Instance.PlayerData.gamePhase == 31) //31 == end of ftf
        {
			// Still need so save the previous because if we let them quit before closing the pack, we don't know where they are at
            GameManager.Instance.PlayerData.gamePhase++;
            AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
            GameManager.Instance.SaveGame();
        }
    }

    private void DetermineDevicePower()
    {
        QualitySettingsManager.Instance.DetermineDevicePower();
    }

    /// <summary>
    /// Back navigation from this menu asks to quit the game instead of going back. It reuses the
    /// NoCoins popup with the exit texts: button 1 hides the popup, and button 2, drawn with the
    /// quit sprites, calls Application.Quit, which is ignored in the Unity editor.
    /// </summary>
    public override void TransitionToPreviousScreen()
    {
        Popup popup = MenuHandlerScript.GetPopup(Popups.NoCoins);
        Popup.BtnDelegate btn1 = delegate ()
        {
            popup.Hide();
        };

        //quits the game if pressed
        Popup.BtnDelegate btn2 = delegate ()
        {
            Application.Quit();
        };
        popup.Init(LocalizationManager.Instance.GetString("prompt_exit"), LocalizationManager.Instance.GetString("exit_description"),
        string.Empty, string.Empty, string.Empty, null, default(Vector2), btn1, btn2, -1);
        Sprite spr = AssetManager.Instance.GetSprite("button_quit_up");
        Sprite spr1 = AssetManager.Instance.GetSprite("button_quit_down");
        popup.SetButtonImage(popup.button2Obj, spr, spr1);
        MenuHandlerScript.ShowPopup(popup);
        return;
    }

    private void Update()
    {
        MessageManager.Instance.CheckNotices();
    }

    /// <summary>
    /// Acts only when the phase differs from myGamePhase. The checks run in order within one pass,
    /// so one change can chain: 8 becomes 9 and is saved; 15 jumps to 18, and in the same pass the
    /// 18 block highlights VS and opens it; 20 opens VS if it is still locked, becomes 21 and sets
    /// 3 unclaimed tickets; 30 locks VS and Missions and highlights Super Soccer. myGamePhase is
    /// recorded after these advances, so a phase moved here is not handled again on the next frame.
    /// </summary>
    private IEnumerator CheckFTF ()
    {
        while (GameManager.Instance.PlayerData.gamePhase < 40)
        {
            if (myGamePhase != GameManager.Instance.PlayerData.gamePhase)
            {
                if (GameManager.Instance.PlayerData.gamePhase == 8)
                {
                    //track ftf events
                    GameManager.Instance.PlayerData.gamePhase++;
                    AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
                    GameManager.Instance.SaveGame();
                }

                if (GameManager.Instance.PlayerData.gamePhase == 15) //unlocked challenge button
                {             
                    GameManager.Instance.PlayerData.gamePhase = 18;
                    AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);

                    GameManager.Instance.SaveGame();
                }

                if (GameManager.Instance.PlayerData.gamePhase == 18)
                {                  
                    SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                    SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(VSButton.transform.GetChild(0).gameObject, Vector2.left, MissionsButton.GetComponent<RectTransform>().rect.width / 2 - 10);
                    VSButton.interactable = true;
                    DDBasicAnimations.SimpleTransformScaling(VSButton.transform, .25f, ButtonShowUpAnimation);
                }

                if (GameManager.Instance.PlayerData.gamePhase == 20)
                {   
                    if (!VSButton.IsInteractable())
                    {
                        VSButton.interactable = true;
                        DDBasicAnimations.SimpleTransformScaling(VSButton.transform, .25f, ButtonShowUpAnimation);
                    }
               
                    GameManager.Instance.PlayerData.gamePhase++;
                    AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);

                    SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                    // Sets the unclaimed ticket count to exactly 3 rather than adding 3 to it.
                    GameManager.Instance.PlayerData.UnclaimedTickets = 3;

                    GameManager.Instance.SaveGame();

                }

                if (GameManager.Instance.PlayerData.gamePhase == 30) //unlocked Super Soccer
                {
                    VSButton.interactable = false;
                    MissionsButton.interactable = false;

                    SuperSoccer.interactable = true;
                    SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                    SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(SuperSoccer.gameObject, Vector2.right, SuperSoccer.GetComponent<RectTransform>().rect.width / 2 - 20);
                }

                myGamePhase = GameManager.Instance.PlayerData.gamePhase;


            }

            yield return null;
        }

        // Reached only once the phase is 40 or more, right away if it already was on entry. If the
        // coroutine is stopped first, for example because the menu object is deactivated, these
        // lines do not run.
        VSButton.interactable = true;
        SuperSoccer.interactable = true;
        MissionsButton.interactable = true;

        yield break;
    }

}
