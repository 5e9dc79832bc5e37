/*
 * The shop menu screen, hooked into MenuScreenBase's enter and exit sequence. On Awake it stamps
 * start dates for three timed packs still holding the checked default date and marks their promos
 * as seen. On entry it sets the background, advances the first-time flow from phase 11, and waits
 * for the IAP manager before placing the casino drone under AnimateFromTop. Exiting disables the
 * drones' buttons, and OnDisable clears the game manager's active coin meter that SetupCoins
 * registers.
 */
using UnityEngine;
using System.Collections;
using Utils;
using NewIAPSetup;

public class MainIAPMenu : MenuScreenBase {
    public GameObject returnButton;
    public RectTransform CoinTarget;
    public GameObject CoinMeter;

    private GameObject Drone1;
    private GameObject Drone2;
    private GameObject AnimateFromTop;

    private bool updatePosition = true;

    protected override void Awake()
    {
        base.Awake();

        // The "AnimateFromTop" child must exist, or .gameObject throws.
        if(AnimateFromTop == null)
		  AnimateFromTop = transform.Find("AnimateFromTop").gameObject;

		// A matching date is replaced by the current time, the promo key is added and the game is
		// saved, so this runs once per pack. The "starter_pack_promo" entry is what makes
		// CoinCounter hide its glow and bubble at its next Start.
		if(SingletonBase<GameManager>.Instance.PlayerData.starterPackStartDate.Year == 2017 &&
			SingletonBase<GameManager>.Instance.PlayerData.starterPackStartDate.Month == 1 &&
			SingletonBase<GameManager>.Instance.PlayerData.starterPackStartDate.Day == 1)
		{
			SingletonBase<GameManager>.Instance.PlayerData.starterPackStartDate = System.DateTime.Now;
			SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add("starter_pack_promo");
			SingletonBase<GameManager>.Instance.SaveGame();
		}
			
		if(SingletonBase<GameManager>.Instance.PlayerData.basketballPackStartDate.Year == 2017 &&
			SingletonBase<GameManager>.Instance.PlayerData.basketballPackStartDate.Month == 1 &&
			SingletonBase<GameManager>.Instance.PlayerData.basketballPackStartDate.Day == 1)
		{
			SingletonBase<GameManager>.Instance.PlayerData.basketballPackStartDate = System.DateTime.Now;
			SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add("basketball_pack_promo");
			SingletonBase<GameManager>.Instance.SaveGame();
		}

		if(SingletonBase<GameManager>.Instance.PlayerData.characterPack1StartDate.Year == 2017 &&
			SingletonBase<GameManager>.Instance.PlayerData.characterPack1StartDate.Month == 1 &&
			SingletonBase<GameManager>.Instance.PlayerData.characterPack1StartDate.Day == 1)
		{
			SingletonBase<GameManager>.Instance.PlayerData.characterPack1StartDate = System.DateTime.Now;
			SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Add("character_pack1_promo");
			SingletonBase<GameManager>.Instance.SaveGame();
		}
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (SingletonBase<GameManager>.Instance != null)
        {
            // After leaving, this screen's CoinMeter is no longer the target for coin effects.
            SingletonBase<GameManager>.Instance.activeCoinMeter = null;
        }
    }

    public override void DidEnterMenu()
    {
        base.DidEnterMenu();
        
		if(!MenuHandlerScript.Sidebar.activeInHierarchy){
      		MenuHandlerScript.Sidebar.SetActive(true);
		}
		
		// The flag is cleared and saved together with the event, so the event is logged once per
		// save.
		if(SingletonBase<GameManager>.Instance.PlayerData.firstTimeInStore)
		{
			SingletonBase<GameManager>.Instance.PlayerData.firstTimeInStore = false;
			SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.FirstTimeInStore, null);
			SingletonBase<GameManager>.Instance.SaveGame();
		}

    }

    public override void WillEnterMenu()
    {
        MenuBackgroundScript.Instance.SetBackground(SingletonBase<GameManager>.Instance.lastActiveSports, SingletonBase<GameManager>.Instance.lastActiveEvent);

        base.WillEnterMenu();

        AnalyticsController.Event("Mode Selection Entered", new string[] { "Menu" });

        // Phase 11 becomes 12 only here, on entering the shop; the new phase is logged, the
        // highlight reset and the game saved.
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 11)
        {
            SingletonBase<GameManager>.Instance.PlayerData.gamePhase++;
			SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
            SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
            SingletonBase<GameManager>.Instance.SaveGame();
        }

        // The drone appears only after the IAP manager has initialised.
        StartCoroutine(SummonDrone());
    }

    public override void WillExitMenu()
    {
        base.WillExitMenu();

        //make the drone buttons uninteractable so they are not clicked
        MakeDronesUninteractable();
    }

    private void SetupCoins()
	{
        // FlyingCoins starts at x 0, y 5 with Drone1's z, so Drone1 must already exist.
        Vector3 startingPosition = Drone1.transform.position;
        startingPosition.x = 0;
        startingPosition.y = 5;
        Transform flyingCoins = CoinMeter.transform.Find("FlyingCoins");
        flyingCoins.position = startingPosition;

        flyingCoins.GetComponent<ParticleAttraction>().RestoreDefaultPosition();
        
        SingletonBase<GameManager>.Instance.activeCoinMeter = CoinMeter;
        SingletonBase<GameManager>.Instance.delayCoins = 0f;
    }

    private void MakeDronesUninteractable()
    {
        // Each drone is checked on its own, since either may not exist yet.
        if (Drone2 != null)
        {
            Drone2.GetComponent<CasinoMenu>().MakeButtonsInteractable(false);
        }

        if (Drone1 != null)
        {
            Drone1.GetComponent<IAPShopMenu>().MakeButtonsInteractable(false);
        }
    }

    IEnumerator SummonDrone()
    {
        while (!SingletonBase<NewIAPSetup.IAPManager>.Instance.IsInit())
            yield return null;

            // Runs only while neither drone exists, and only Drone2 is assigned. The local
            // position is set against its old parent, and assigning transform.parent afterwards
            // keeps the world position.
            if (Drone1 == null && Drone2 == null)
            {
                DroneMenuHandler dMenuHandler = GetComponent<DroneMenuHandler>();

                Drone2 = dMenuHandler.GetDroneObject(DroneMenuHandler.DroneType.Casino);
                Drone2.SetActive(true);
                Drone2.transform.localPosition = new Vector3(0f, 10f, 0);
                Drone2.transform.parent = AnimateFromTop.transform;
            }
    }
}
