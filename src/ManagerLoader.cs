/*
 * Starts the game's singleton managers from one Start coroutine that waits on each Init coroutine
 * in a fixed order, so a manager's Init can rely on every earlier one having finished. Each step
 * resets coroutineStarted and then appends a name and elapsed-seconds pair to managerLoadingTimes.
 * After the chain it runs the AB test setup, subscribes to scene loads, loads initialMenu and then
 * the additive scenes. In debug builds it also adds a test observer and logs the timing table.
 * Each later scene load runs InitializeMenus, which inits the scene's menu handler, navigation
 * bar, counters and bobblehead UI in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

/// <summary>
/// Owns the boot sequence; other code can change the first scene through SetInitialMenu before
/// Start gets to LoadInitialScene.
/// </summary>
public class ManagerLoader : SingletonBase<ManagerLoader>
{
    /// <summary>
    /// Scene loaded in single mode once all managers are ready; an empty string skips that load,
    /// and the value "Menu" may be replaced by "MainMenu" in LoadInitialScene.
    /// </summary>
    [SerializeField]
    private string initialMenu;

    /// <summary>
    /// Loaded with LoadSceneMode.Additive in array order, after the initial scene has been
    /// requested.
    /// </summary>
    [SerializeField]
    private string[] _additiveScenes;
    /// <summary>
    /// Turned on as the first step of Start, before any manager init; nothing in this class turns
    /// it off again.
    /// </summary>
    [SerializeField]
    private GameObject TransitionCanvas;

    /// <summary>
    /// Becomes true right after the initial scene load is requested at the end of Start.
    /// </summary>
    private bool menuInited;

	/// <summary>
	/// Time.time at the start of the current step; every step resets it, so each recorded time
	/// covers only that step.
	/// </summary>
	private float coroutineStarted;
	/// <summary>
	/// One name and seconds pair per step, kept in init order so the debug log lists the steps as
	/// they ran.
	/// </summary>
	private List<KeyValuePair<string, float>> managerLoadingTimes = new List<KeyValuePair<string, float>>();

    /// <summary>
    /// Unity runs Start as a coroutine because it returns IEnumerator; each yield return
    /// StartCoroutine suspends here until that manager's Init coroutine has fully finished, which
    /// is what keeps the steps in order.
    /// </summary>
    private IEnumerator Start()
    {
        TransitionCanvas.gameObject.SetActive(true);
        // Set on GameManager before any manager starts, including GameManager's own Init further
        // down; the sign-in started here clears it when it answers.
        SingletonBase<GameManager>.Instance.loadingSocial = true;
        SingletonBase<GameManager>.Instance.SAM.Initialize();
        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<DDEventManager<DDSportsEventManager>>.Instance.Init());
		// Time.time stays the same within a frame, so a step whose Init finishes without yielding
		// records 0; one that yields for 3 frames at 60 fps records about 0.05.
		managerLoadingTimes.Add(new KeyValuePair<string, float>("DDSportsEventManger", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<DDDatabase>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("DDDatabase", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<DialogManager>.instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("DialogManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<GameManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("GameManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<TimeManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("TimeManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<SkinManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("SkinManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<LocalizationManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("LocalizationManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<AnalyticsManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("AnalyticsManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<NewBobbleheadManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("NewBobbleheadManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<AudioManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("AudioManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<ContentObserver>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("ContentObserver", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<NewIAPSetup.IAPManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("NewIAPSetup", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        // IAPManager.Init can return while store setup is still pending, so this waits frame by
        // frame until it reports success or failure. The wait is capped at about 2 seconds, so a
        // stalled store holds boot back no longer than that; at 60 fps that is roughly 120 frames.
        float timeout = 2.0f;
        while (!NewIAPSetup.IAPManager.Instance.IsInit() && !NewIAPSetup.IAPManager.instance.HasInitFailed() && timeout > 0.0f)
        {
            // The cap counts down by scaled frame time, so it only runs down while game time
            // advances.
            timeout -= Time.deltaTime;
            yield return null;
        }
		// Recorded however the wait ended, so the entry is the same whether the store finished,
		// failed or ran into the 2-second cap.
		managerLoadingTimes.Add(new KeyValuePair<string, float>("IAPManager.Init", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<SpecialOfferManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("SpecialOfferManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<ContentProvider>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("ContentProvider", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        // Unlike the others, this manager is looked up among this object's children. If none is
        // found the step is skipped but still logged, with a time of 0 because nothing yielded.
        SportsLeaderboardManager leaderboardManager = GetComponentInChildren<SportsLeaderboardManager>();
        if (leaderboardManager != null)
        {
            yield return StartCoroutine(leaderboardManager.Init());
        }
		managerLoadingTimes.Add(new KeyValuePair<string, float>("SportsLeaderboardManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        // AdsHelper's entry point is Initialize, not Init, but it is awaited the same way.
        yield return StartCoroutine(SingletonBase<AdsHelper>.Instance.Initialize());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("AdsHelper", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<MessageManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("MessageManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<TournamentPrizeManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("TournamentPrizeManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<TournamentRankManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("TournamentRankManager", Time.time - coroutineStarted));

		coroutineStarted = Time.time;
		yield return StartCoroutine(SingletonBase<ResourceManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("ResourceManager", Time.time - coroutineStarted));

		coroutineStarted = Time.time;
		yield return StartCoroutine(SingletonBase<RecordingManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("RecordingManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<StatisticsManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("StatisticsManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<InputManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("InputManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<TutorialManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("TutorialManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
		yield return StartCoroutine(SingletonBase<PribevikRemoteSettingsManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("PribevikRemoteSettingsManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
		yield return StartCoroutine(SingletonBase<TournamentSeasonManager>.Instance.Init());
		managerLoadingTimes.Add(new KeyValuePair<string, float>("TournamentSeasonManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<AnalyticsManagerV2>.Instance.Init());
        managerLoadingTimes.Add(new KeyValuePair<string, float>("AnalyticsManagerV2", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<ThemeManager>.Instance.Init());
        managerLoadingTimes.Add(new KeyValuePair<string, float>("ThemeManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<BoosterManager>.Instance.Init());
        managerLoadingTimes.Add(new KeyValuePair<string, float>("BoosterManager", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<SceneController>.Instance.Init());
        managerLoadingTimes.Add(new KeyValuePair<string, float>("SceneController", Time.time - coroutineStarted));

        coroutineStarted = Time.time;
        yield return StartCoroutine(SingletonBase<OfferManager>.Instance.Init());
        managerLoadingTimes.Add(new KeyValuePair<string, float>("OfferManager", Time.time - coroutineStarted));

        // The steps that follow run in the same frame and get no entry in the timing list.
        coroutineStarted = Time.time;

        // Runs synchronously only after every manager above, including remote settings and both
        // analytics managers, has finished its Init.
        SingletonBase<ABTestManager>.Instance.SetABTest();

        // Subscribing before any scene load means OnSceneChange fires for the initial scene and
        // again for each additive scene, so InitializeMenus runs once per loaded scene.
        SubscribeToSceneChange(isOn: true);

        LoadInitialScene();
        menuInited = true;
        // The additive scenes are requested after the single-mode initial load, in the same frame.
        LoadAdditiveScenes();

		if (Debug.isDebugBuild)
		{
			// Debug builds only: an observer registered under the id "Test" logs the event name
			// and the current remote bool setting, which defaults to true, whenever
			// DDUnityEvents.RemoteSettingsUpdated fires.
			DDEventManager<DDSportsEventManager>.AddObserver(new DDEventManager<DDSportsEventManager>.ObserverEventID(() => "Test"), new DDEventManager<DDSportsEventManager>.ObserverEventHappened(delegate (DDEvent se)
					{
						Debug.Log("Event Fired! : " + se.EventName + "Data" + SingletonBase<PribevikRemoteSettingsManager>.Instance.GetBool("AB_Skippable_Intersitital", true));
					}),
				DDUnityEvents.RemoteSettingsUpdated);
			
			// Builds one multi-line log entry: a header, then one "name: seconds" line per step in
			// init order, such as "DDDatabase: 0.35".
			System.Text.StringBuilder loadingTimes = new System.Text.StringBuilder();
			loadingTimes.AppendLine("Manager: LoadingTime");
			foreach (KeyValuePair<string, float> managerLoadTime in managerLoadingTimes)
			{
				loadingTimes.AppendLine($"{managerLoadTime.Key}: {managerLoadTime.Value}");
			}

			Debug.Log(loadingTimes);
		}
	}

    /// <summary>
    /// Removing the handler first makes the call repeatable: calling it with true twice still
    /// leaves a single subscription, and calling it with false only removes it, even if it was
    /// never added.
    /// </summary>
    private void SubscribeToSceneChange(bool isOn)
    {
        SceneManager.sceneLoaded -= OnSceneChange;
        if (isOn)
        {
            SceneManager.sceneLoaded += OnSceneChange;
        }
    }

    /// <summary>
    /// Runs for every scene load whatever its mode, so an additive load also starts InitializeMenus
    /// again on whatever objects the scene search finds.
    /// </summary>
    private void OnSceneChange(Scene scene, LoadSceneMode mode)
    {
        StartCoroutine(InitializeMenus());
    }

    /// <summary>
    /// Only the exact value "Menu" can be swapped for "MainMenu", and only when GameManager's
    /// SuperSoccerOnly flag is set. The field itself is overwritten, so any later call also uses
    /// "MainMenu".
    /// </summary>
    private void LoadInitialScene()
    {
        if (initialMenu == "Menu")
        {
            GameManager gameManager = SingletonBase<GameManager>.Instance;
            if (gameManager.GetFlag(DatabaseVariables.VariableFlag.SuperSoccerOnly))
            {
                initialMenu = "MainMenu";
            }
        }

        // An empty name skips the load; a null initialMenu throws NullReferenceException at
        // Length.
        if (initialMenu.Length > 0)
        {
            SceneManager.LoadScene(initialMenu);
        }
    }

    private void LoadAdditiveScenes()
    {
        // Each scene is requested in additive mode, so none of them replaces the initial scene or
        // another additive scene.
        for (int i = 0; i < _additiveScenes.Length; i++)
        {
            SceneManager.LoadScene(_additiveScenes[i], LoadSceneMode.Additive);
        }
    }

    /// <summary>
    /// Init every <see cref="MenuHandler"/> and <see cref="NavigationBarScript"/> present in the scene after the scene is changed.
    /// It also has the job to init the bobbleheads and counter UI's.
    /// </summary>
    private IEnumerator InitializeMenus()
    {
        // FindObjectOfType returns a single active instance, so if a scene holds several
        // MenuHandlers only one is inited; each component's Init finishes before the next search
        // starts.
        MenuHandler menuHandler = FindObjectOfType<MenuHandler>();
        if (menuHandler != null)
        {
            yield return StartCoroutine(menuHandler.Init());
        }

        NavigationBarScript navigationBar = FindObjectOfType<NavigationBarScript>();
        if (navigationBar != null)
        {
            yield return StartCoroutine(navigationBar.Init());
        }

        // FindObjectsOfType returns an empty array when there are no counters, so the loop then
        // does nothing. The counters are inited one after another, each awaited before the next.
        CountUpdater[] countUpdaters = FindObjectsOfType<CountUpdater>();
        if (countUpdaters != null)
        {
            for (int i = 0; i < countUpdaters.Length; i++)
            {
                yield return StartCoroutine(countUpdaters[i].Init());
            }
        }

        NewBobbleheadUIScript bobbleheadUI = FindObjectOfType<NewBobbleheadUIScript>();
        if (bobbleheadUI != null)
        {
            yield return StartCoroutine(bobbleheadUI.Init());
        }
    }

    /// <summary>
    /// Takes effect only if called before Start reaches LoadInitialScene, since this class reads
    /// the field nowhere else.
    /// </summary>
    public void SetInitialMenu(string menu)
    {
        initialMenu = menu;
    }
}
