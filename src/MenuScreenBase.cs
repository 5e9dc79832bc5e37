/*
 * Gives each menu screen the show, hide and transition behaviour MenuHandler relies on. Show
 * activates the object and fires the Show animator trigger, while Hide only fires Hide. When the
 * animations end, InTransitionFinished and OutTransitionFinished report to the parent MenuHandler,
 * which then allows the next transition. Subclasses hook in through the empty Will and Did
 * methods.
 */
using System.Collections.Generic;
using Utils;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CanvasGroup))]
public class MenuScreenBase : MonoBehaviour, IMenuScreen
{
    public GameObject firstSelectedButton;
    private List<GameObject> objects;
    private MenuHandler _menuHandlerScript;

    protected RectTransform _rectTransform;
    protected Animator _animator;
    protected CanvasGroup _canvasGroup;
    protected GameManager _gman;

    /// <summary>
    /// Both start at -1; MenuHandler sets both to 2 on the screen it leaves when the target hides
    /// the navigation bar.
    /// </summary>
    private int _ExitDir = -1;
    private int _EnterDir = -1;

    public int ExitDir
    {
        get { return _ExitDir; }
        set { _ExitDir = value; }
    }
    public int EnterDir
    {
        get { return _EnterDir; }
        set { _EnterDir = value; }
    }

    /// <summary>
    /// Looked up lazily, so a call made before Start still finds the parent handler.
    /// </summary>
    public MenuHandler MenuHandlerScript {
        get {
            if (_menuHandlerScript == null) {
                _menuHandlerScript = GetComponentInParent<MenuHandler>();
            }

            return _menuHandlerScript;
        }
        private set { _menuHandlerScript = value; }
    }

    protected virtual void Awake() {
        _animator = GetComponent<Animator>();
        _rectTransform = GetComponent<RectTransform>();
        _canvasGroup = GetComponent<CanvasGroup>();
        _gman = SingletonBase<GameManager>.Instance;
        // Each screen's Awake sets this flag, so it is true once any screen has woken.
        _gman.matchSettings.demoMode = true;
    }

    protected virtual void Start() {
        MenuHandlerScript = GetComponentInParent<MenuHandler>();
        if (MenuHandlerScript == null) {
            Debug.LogError("MenuHandler was not found. There has to be a MenuHandler component in the Canvas");
        }
    }

    private bool _firstFrame;

    protected virtual void OnEnable() {
        _firstFrame = true;
    }

    protected virtual void OnDisable() {

    }

    /// <summary>
    /// OnFirstFrame runs on the first Update after each enable, so selection is reapplied every
    /// time the screen reappears.
    /// </summary>
    protected virtual void Update() {
        if (_firstFrame) {
            OnFirstFrame();
            _firstFrame = false;
        }
    }

    protected virtual void OnAppleTVBackButtonClick() {
        TransitionToPreviousScreen();
    }

    protected virtual void OnFirstFrame() {
        EventSystem.current.SetSelectedGameObject(firstSelectedButton);
    }

    //IMENUSCREEN METHODS
    public virtual void Show() {
        gameObject.SetActive(true);
        _animator.SetTrigger("Show");
    }

    public virtual void Hide() {
        _animator.SetTrigger("Hide");
    }

    public virtual void TransitionToNextScreen(Utils.Menus toMenu) {
        MenuHandlerScript.TransitionToNextScreen(toMenu);
    }

    public virtual void TransitionToPreviousScreen() {
        MenuHandlerScript.TransitionToPreviousScreen();
    }

    protected virtual void InTransitionFinished() {
        MenuHandlerScript.ToTransitionFinished();
        DidEnterMenu();
    }

    /// <summary>
    /// The screen deactivates itself only after reporting, so Hide leaves it visible until its
    /// animation ends.
    /// </summary>
    public virtual void OutTransitionFinished() {
        MenuHandlerScript.FromTransitionFinished();
        DidExitMenu();
        gameObject.SetActive(false);
    }

    public virtual void WillEnterMenu() { }
    public virtual void WillExitMenu() { }
    public virtual void DidEnterMenu() { }
    public virtual void DidExitMenu() { }
}
