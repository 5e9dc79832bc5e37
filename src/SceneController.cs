/*
 * Chooses which scene to load, substituting a CommercialBreak scene when ad-break conditions hold,
 * and wraps loads in the transition screen's out and in animations. LoadScene settles the target
 * and starts LoadSceneRoutine, which plays the transition-out and then loads. Unity then calls
 * OnSceneLoaded, which updates LastScene and CurrentScene and runs StartSceneRoutine to play the
 * transition-in and apply the pending pause choice. _isTransitioning and _pauseGame connect Pause
 * with these routines, so a pause requested mid-transition waits for the transition to end. Init
 * must run first so that OnSceneLoaded is subscribed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Object = UnityEngine.Object;

public class SceneController : SingletonBase<SceneController> {
    [SerializeField]
    private TransitionScreen _transitionScreen;

    /// <summary>
    /// _isTransitioning is true while a transition screen routine plays; _pauseGame holds the pause
    /// choice to apply when a transition ends.
    /// </summary>
    private bool _isTransitioning;
    private bool _pauseGame = true;
    private string _lastScene = string.Empty;
    private string _currentScene = string.Empty;
    private string _nextScene = string.Empty;
    private bool _skipCommercialBreakCheck;

    public string LastScene {
        get { return _lastScene; }
        private set { _lastScene = value; }
    }

    public string CurrentScene {
        get { return _currentScene; }
        private set { _currentScene = value; }
    }

    public string NextScene {
        get { return _nextScene; }
        private set { _nextScene = value; }
    }

    /// <summary>
    /// The Time.time of the last ad video, set from outside through LastVideoTime; _videoShowRate
    /// is the minimum number of seconds between commercial breaks.
    /// </summary>
    [SerializeField]
    private float _lastVideoTime = 0;

    [SerializeField]
    private float _videoShowRate = 5; // in time

    public float LastVideoTime {
        get { return _lastVideoTime; }
        set { _lastVideoTime = value; }
    }

    public IEnumerator Init() {
        // Init has to run before any load so that OnSceneLoaded receives it and CurrentScene
        // starts from the active scene.
        SceneManager.sceneLoaded += OnSceneLoaded;

        Scene scene = SceneManager.GetActiveScene();
        CurrentScene = scene.name;

        _transitionScreen.InitIsDone();
        _transitionScreen.DoTransitionIn();

        yield return null;
    }

    public void LoadScene(string sceneName) {
    
        // With SuperSoccerOnly set, "Menu" becomes MainMenu, or TournamentMenu when leaving a
        // commercial break or a tournament game; from Game in tournament mode, "Menu" turns into
        // TournamentMenu.
        if(sceneName == "Menu" && SingletonBase<GameManager>.Instance.GetFlag( DatabaseVariables.VariableFlag.SuperSoccerOnly)) {
            sceneName = "MainMenu";
            if(_currentScene == "CommercialBreak") {
                 sceneName = "TournamentMenu";
            }
            if(_currentScene == "Game" && SingletonBase<GameManager>.instance.matchSettings.gameMode == GameMode.Tournament) {
                 sceneName = "TournamentMenu";
            }
        }

        // The break check runs after the rename and can replace any target, including a reload of
        // the current scene.
        if(!_skipCommercialBreakCheck && IsRequirementsForCommercialBreakMet()) {
            Debug.Log("Requirements for commercial break met");
            sceneName = "CommercialBreak";
        }

        StartCoroutine(LoadSceneRoutine(sceneName));
    }

    /// <summary>
    /// Additive loads skip the transition and are ignored by OnSceneLoaded. The non-additive path
    /// goes through LoadScene(string), which skips its own break check when checkCommercialBreak
    /// is false.
    /// </summary>
    public void LoadScene(string sceneName, bool loadAdditive, bool checkCommercialBreak) {
        if(checkCommercialBreak && IsRequirementsForCommercialBreakMet()) {
            Debug.Log("Requirements for commercial break met");
            sceneName = "CommercialBreak";
        }

        if(loadAdditive) {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        } else {
            _skipCommercialBreakCheck = !checkCommercialBreak;
            LoadScene(sceneName);
            _skipCommercialBreakCheck = false;
        }
    }

    public void ReloadScene() {
        LoadScene(CurrentScene);
    }

    /// <summary>
    /// Checks run in order, and the first failing one returns false. On a first run, a break needs
    /// the interstitials_after_FTUE flag plus either a round won this season (under show_new_ftue)
    /// or a finished first-time flow. There is never a break from Menu, from CommercialBreak, from
    /// TournamentMenu under SuperSoccerOnly, while offline, after a purchase this session, or with
    /// an active booster.
    /// </summary>
    private bool IsRequirementsForCommercialBreakMet() {

        if(GameManager.instance.FirstRun && !SingletonBase<GameManager>.Instance.GetFlag("interstitials_after_FTUE")) {
            return false;
        }

        if(SingletonBase<GameManager>.Instance.GetFlag(DatabaseVariables.VariableFlag.SuperSoccerOnly) && _currentScene.Equals("TournamentMenu")) {
            return false;
        }

        if(GameManager.instance.FirstRun && SingletonBase<GameManager>.Instance.GetFlag("interstitials_after_FTUE") ) {
            if(SingletonBase<GameManager>.Instance.GetFlag("show_new_ftue") ) {
                if(SingletonBase<StatisticsManager>.Instance.GetCurrentSeasonRoundsWon() <= 0) {
                    return false;
                }

             } else if(!SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowDone) {
                return false;
            }
           
        }

        if(_currentScene == "Menu" || _currentScene == "CommercialBreak" || !GameManager.instance.isOnline) { 
            return false;
        }

        if(NewIAPSetup.IAPManager.instance.HasBoughtIAPThisSession()) {
            return false;
        }

        if(SingletonBase<BoosterManager>.Instance.GetActiveBooster() != Boosters.None) {
            return false;
        }

        // With _videoShowRate 5 and _lastVideoTime 100, a Time.time of 103 gives 3 and no break;
        // from 105 on, a break is allowed.
        float videoTime = Time.time - _lastVideoTime;
        if(videoTime < _videoShowRate) {
            return false;
        }

        return true;
    }

    public void Pause() {
        // During a transition the pause is only recorded, and StartSceneRoutine applies it when
        // the transition ends.
        if(_isTransitioning) {
            _pauseGame = true;
        } else {
            Time.timeScale = 0;
        }
    }

    public void UnPause() {
        // Clears any pending pause so that a running transition doesn't pause on finishing.
        _pauseGame = false;
        Time.timeScale = 1;
    }

    IEnumerator StartSceneRoutine() {
        if(_transitionScreen != null) {
            _isTransitioning = true;
            // Waits for the transition-in to finish before announcing ScreenTransitionEnded.
            yield return StartCoroutine(_transitionScreen.GetTransitionInRoutine(null, null, null));

            _isTransitioning = false;

            DDEventManager<DDSportsEventManager>.AddGenericEvent(DDMenuTransitionEvents.ScreenTransitionEnded, null);

            // Removes the recorder's screen blit camera object, found by its name, if one is
            // present.
            GameObject recorderScreen = GameObject.Find("NextGenRecorder-ScreenBlitCamera");

            if (recorderScreen != null)
            {
                Destroy(recorderScreen);
            }
        }

        // _isTransitioning is false by this point, so Pause sets Time.timeScale to 0 directly.
        if(_pauseGame) {
            Pause();
        } else {
            UnPause();
        }
    }

    private IEnumerator LoadSceneRoutine(string sceneName) {
        NextScene = sceneName;

        // A move between two scenes whose names contain "Menu" loads at once, without the
        // transition-out.
        if (CurrentScene.Contains("Menu") && NextScene.Contains("Menu")) {
            SceneManager.LoadScene(sceneName);
            yield break;
        }

        if (_transitionScreen != null) {
            _isTransitioning = true;
            yield return StartCoroutine(_transitionScreen.GetTransitionOutRoutine(null, null, null));
            _isTransitioning = false;
        }

        // OnSceneLoaded handles the arrival side once Unity reports the load.
        SceneManager.LoadScene(sceneName);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
        // Loads of the replay scene and additive loads leave the scene record and pause state
        // untouched.
        if (scene.name.Equals("ReplaySceneSports")) {
            return;
        }

        if (loadSceneMode == LoadSceneMode.Additive) {
            return;
        }

        // MainMenu and TournamentMenu arrivals post ScreenTransitionEnded at once. Arriving from
        // another menu returns here without a transition-in, while arriving from elsewhere starts
        // one, unpaused, and then returns.
        if (scene.name.Equals("MainMenu")) {
            LastScene = CurrentScene;
            CurrentScene = scene.name;

            _isTransitioning = false;

            DDEventManager<DDSportsEventManager>.AddGenericEvent(DDMenuTransitionEvents.ScreenTransitionEnded, null);

            if (!LastScene.Contains("Menu")) {
                _pauseGame = false;
                StartCoroutine(StartSceneRoutine());
            }
            return;
        }

        if (scene.name.Equals("TournamentMenu")) {
            LastScene = CurrentScene;
            CurrentScene = scene.name;

            _isTransitioning = false;

            DDEventManager<DDSportsEventManager>.AddGenericEvent(DDMenuTransitionEvents.ScreenTransitionEnded, null);

            if (!LastScene.Contains("Menu")) {
                _pauseGame = false;
                StartCoroutine(StartSceneRoutine());
            }
            return;
        }

        // GameUI and Controls1P don't count as the current scene. Only "Game" starts paused after
        // its transition-in; every other scene is unpaused.
        if (!scene.name.Equals("GameUI") && !scene.name.Equals("Controls1P")) {
            LastScene = CurrentScene;
            CurrentScene = scene.name;

            _pauseGame = scene.name == "Game";

            StartCoroutine(StartSceneRoutine());
        }
    }
}
