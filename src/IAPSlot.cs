/*
 * Drives one expandable shop slot. A click on its first child Button switches between two
 * routines: opening stretches the slot's RectTransform anchors from their stored values to the
 * full parent rect, shifted by offsetMin and offsetMax, and closing shrinks them back. While
 * opening, toggled elements turn on and hidable elements animate out. Once the rect is full, the
 * animated elements play in, the shop elements are enabled and the parent NewIAPShop takes this
 * slot as ActiveSlot. Closing runs the same steps in reverse. Starting an open or close routine
 * stops the one held in _animationRoutine first, and the stored anchors are recorded by
 * SetAnchorPoints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class IAPSlot : MonoBehaviour
{
    [SerializeField] private IAPPackID _iapPackID;
    [SerializeField] private int _slotID;

    public IAPPackID IAPPackID
    {
        get { return _iapPackID; }
    }

    public int SlotID
    {
        get { return _slotID; }
        set { _slotID = value; }
    }

    [SerializeField] private float _inDelayBetweenElements;
    [SerializeField] private float _outDelayBetweenElements;

    [SerializeField] private bool _playInAnimationsParallel = true;
    [SerializeField] private bool _playOutAnimationsParallel = true;

    /// <summary>
    /// When true, a click restarts the toggle even in the middle of an animation. When false,
    /// clicks are dropped while _canInteract is false, which the open and close routines keep for
    /// their whole run.
    /// </summary>
    [SerializeField] private bool _allowInteractionWhileAnimating = true;

    [SerializeField] private bool _canInteract = true;

    [SerializeField] private List<Text> prices;

    [SerializeField] private List<Button> interactions;

    [SerializeField] private AnimationCurve _inEasing;
    [SerializeField] private AnimationCurve _outEasing;

    [SerializeField] private float _inAnimationLength;
    [SerializeField] private float _outAnimationLength;

    /// <summary>
    /// Holds the open or close coroutine in progress; each starter stops it first, so a new request
    /// replaces the running one.
    /// </summary>
    private IEnumerator _animationRoutine;

    /// <summary>
    /// Both routines set this at their start, not at their end, so a click during an opening
    /// already sees the slot as open and starts closing it.
    /// </summary>
    [DDUtils.ReadOnlyInInspector, SerializeField]
    private bool _isSlotActive;

    public List<Text> Prices
    {
        get { return prices; }
    }

    public List<Button> Interactions
    {
        get { return interactions; }
    }

    private string slotDataInfo = string.Empty;

    public string SlotDataInfo
    {
        get { return slotDataInfo; }
        set { slotDataInfo = value; }
    }

    public bool IsSlotActive
    {
        get { return _isSlotActive; }
        set { _isSlotActive = value; }
    }

    private AnimatedElement[] _uiElements;
    private IapShopElement[] _iapShopElements;
    private HidableIAPShopElement[] _hidableElements;

    private ToggledElement[] _toggledElements;

    private void Start()
    {
        GetComponentInChildren<Button>().onClick.AddListener(() => { OnIAPPackOnClick(); });
        Canvas thisCanvas = GetComponent<Canvas>();
        // Every slot sits on the "UI" sorting layer at order 5; OpenSlotRoutine raises this to 10
        // so an expanded slot draws over its siblings.
        thisCanvas.overrideSorting = true;
        thisCanvas.sortingLayerName = "UI";
        thisCanvas.sortingOrder = 5;

        // Passing true also collects inactive children, so all animated and shop elements start
        // hidden. The hidable and toggled lists below use the default and so hold only children
        // that are active at this moment.
        _uiElements = GetComponentsInChildren<AnimatedElement>(true);
        foreach (var element in _uiElements)
            element.gameObject.SetActive(false);

        _iapShopElements = GetComponentsInChildren<IapShopElement>(true);
        foreach (var element in _iapShopElements)
            element.gameObject.SetActive(false);

        _hidableElements = GetComponentsInChildren<HidableIAPShopElement>();

        _toggledElements = GetComponentsInChildren<ToggledElement>();

        // Toggled elements start in their off state to match a collapsed slot.
        CloseToggledElements();
    }

    /// <summary>
    /// Applies the caller's anchors and pixel offsets and stores the anchors as the collapsed rect.
    /// Both routines tween from these stored values and back to them, so calling this while the
    /// slot is open changes where it closes to.
    /// </summary>
    public void SetAnchorPoints(AnchorPoints anchorPoints, Vector2 offsetMin, Vector2 offsetMax)
    {
        RectTransform thisRectTransform = GetComponent<RectTransform>();
        thisRectTransform.anchorMax = new Vector2(anchorPoints._maxX, anchorPoints._maxY);
        thisRectTransform.anchorMin = new Vector2(anchorPoints._minX, anchorPoints._minY);
        anchorMax = thisRectTransform.anchorMax;
        anchorMin = thisRectTransform.anchorMin;
        thisRectTransform.offsetMin = offsetMin;
        thisRectTransform.offsetMax = offsetMax;
    }

    public void OpenIAPSlot()
    {
        // Only the outer routine is stopped; element animations it already started with
        // StartCoroutine keep running to their end.
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }

        _animationRoutine = OpenSlotRoutine();
        StartCoroutine(_animationRoutine);
    }

    public void CloseIAPSlot()
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }

        _animationRoutine = CloseSlotRoutine();
        StartCoroutine(_animationRoutine);
    }

    /// <summary>
    /// Both branches start the same toggle. The only difference is that, with
    /// _allowInteractionWhileAnimating false, a click is ignored while a routine holds _canInteract
    /// false.
    /// </summary>
    private void OnIAPPackOnClick()
    {
        if (_allowInteractionWhileAnimating)
        {
            if (_animationRoutine != null)
            {
                StopCoroutine(_animationRoutine);
            }

            _animationRoutine = !_isSlotActive ? OpenSlotRoutine() : CloseSlotRoutine();
            StartCoroutine(_animationRoutine);
        }
        else
        {
            if (_canInteract)
            {
                if (_animationRoutine != null)
                {
                    StopCoroutine(_animationRoutine);
                }

                _animationRoutine = !_isSlotActive ? OpenSlotRoutine() : CloseSlotRoutine();
                StartCoroutine(_animationRoutine);
            }
        }
    }

    /// <summary>
    /// Returns a new close routine without starting it or storing it in _animationRoutine. The
    /// caller must start it, and a later click or OpenIAPSlot will not stop it.
    /// </summary>
    public IEnumerator GetCloseSlotRoutine()
    {
        return CloseSlotRoutine();
    }

    /// <summary>
    /// In parallel mode every in animation starts _inDelayBetweenElements apart, and the callback
    /// counts completions until poll drops. For example, 3 elements with a 0.1 s delay start at 0,
    /// 0.1 and 0.2 s, and the routine ends when the third callback fires. In sequential mode each
    /// animation is awaited in turn, so poll starts false and the final wait is skipped.
    /// </summary>
    IEnumerator OpenAnimatedElements()
    {
        int completedAnimations = 0;
        bool poll = _playInAnimationsParallel && _uiElements.Length > 0;

        for (int i = 0; i < _uiElements.Length; i++)
        {
            _uiElements[i].gameObject.SetActive(true);
            if (_playInAnimationsParallel)
            {
                StartCoroutine(_uiElements[i].GetInAnimation(0, null, null, () =>
                {
                    completedAnimations++;
                    if (completedAnimations >= _uiElements.Length)
                        poll = false;
                }));
            }
            else
            {
                yield return StartCoroutine(_uiElements[i].GetInAnimation(0, null, null, null));
            }

            if (_inDelayBetweenElements > 0)
            {
                yield return new WaitForSeconds(_inDelayBetweenElements);
            }
        }

        while (poll)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Out animations always start side by side here; _playOutAnimationsParallel only decides
    /// whether CloseSlotRoutine waits for this routine.
    /// </summary>
    IEnumerator CloseAnimatedElements()
    {
        int completedAnimations = 0;
        bool poll = _uiElements.Length > 0;
        for (int i = 0; i < _uiElements.Length; i++)
        {
            _uiElements[i].gameObject.SetActive(true);
            // Copied into a local so each callback hides its own element; a lambda reading
            // _uiElements[i] would see the loop's final value of i.
            var element = _uiElements[i];
            StartCoroutine(_uiElements[i].GetOutAnimation(0, null, null, () =>
                {
                    completedAnimations++;
                    if (completedAnimations >= _uiElements.Length)
                        poll = false;
                    element.gameObject.SetActive(false);
                }
            ));

            if (_outDelayBetweenElements > 0)
            {
                yield return new WaitForSeconds(_outDelayBetweenElements);
            }
        }

        while (poll)
        {
            yield return null;
        }
    }

    IEnumerator OpenHidableElements()
    {
        int completedAnimations = 0;
        bool poll = true;
        for (int i = 0; i < _hidableElements.Length; i++)
        {
            _hidableElements[i].gameObject.SetActive(true);
            // Each hidable element is activated and animated back in, and the routine ends once
            // every callback has counted in.
            StartCoroutine(_hidableElements[i].GetInAnimation(null, null, () =>
            {
                completedAnimations++;
                if (completedAnimations >= _hidableElements.Length)
                    poll = false;
            }));

            if (_inDelayBetweenElements > 0)
            {
                yield return new WaitForSeconds(_inDelayBetweenElements);
            }
        }

        while (poll)
            yield return null;
    }

    IEnumerator CloseHidableElements()
    {
        int completedAnimations = 0;
        bool poll = true;
        for (int i = 0; i < _hidableElements.Length; i++)
        {
            _hidableElements[i].gameObject.SetActive(true);
            // Objects are activated so their out animation can run, but they are not deactivated
            // here; the starts are spaced by _inDelayBetweenElements as well.
            StartCoroutine(_hidableElements[i].GetOutAnimation(null, null, () =>
            {
                completedAnimations++;
                if (completedAnimations >= _hidableElements.Length)
                    poll = false;
            }));

            if (_inDelayBetweenElements > 0)
            {
                yield return new WaitForSeconds(_inDelayBetweenElements);
            }
        }

        while (poll)
            yield return null;
    }

    private void OpenToggledElements()
    {
        for (int i = 0; i < _toggledElements.Length; i++)
        {
            _toggledElements[i].ToggleElement(true);
        }
    }

    private void CloseToggledElements()
    {
        for (int i = 0; i < _toggledElements.Length; i++)
        {
            _toggledElements[i].ToggleElement(false);
        }
    }

    /// <summary>
    /// Called with true only after an opening has finished, and with false at the very start of a
    /// closing.
    /// </summary>
    private void SetIAPShopElementsActive(bool activate)
    {
        for (int i = 0; i < _iapShopElements.Length; i++)
        {
            if (activate)
            {
                _iapShopElements[i].EnableIAPShopElement();
            }
            else
            {
                _iapShopElements[i].DisableIAPShopElement();
            }
        }
    }


    /// <summary>
    /// Opening order: block clicks, mark the slot open, turn on toggled elements, start hiding
    /// hidable elements without waiting, raise sorting to 10, then tween the anchors. Progress is
    /// timer / _inAnimationLength clamped to 0..1 and eased by _inEasing, and each anchor moves by
    /// that fraction of its delta. For example, a stored anchorMin of (0.2, 0.4) with zero
    /// offsetMin gives a delta of (-0.2, -0.4). With a 0.5 s length and a linear curve, anchorMin
    /// is (0.1, 0.2) at 0.25 s.
    /// </summary>
    IEnumerator OpenSlotRoutine()
    {
        _canInteract = false;
        _isSlotActive = true;
        OpenToggledElements();
        StartCoroutine(CloseHidableElements());
        GetComponent<Canvas>().sortingOrder = 10;
        Vector2 taargetMin = new Vector2(0, 0) + offsetMin;
        Vector2 taargetMax = new Vector2(1, 1) + offsetMax;
        RectTransform thisRectTransform = GetComponent<RectTransform>();
        Vector2 delta = taargetMin - anchorMin;
        Vector2 deltaMax = taargetMax - anchorMax;
        bool poll = true;
        float timer = 0;

        while (poll)
        {
            timer += Time.deltaTime;
            float progress = timer / _inAnimationLength;
            progress = Mathf.Clamp(progress, 0, 1);
            float evaluatedValue = _inEasing.Evaluate(progress);
            thisRectTransform.anchorMax = anchorMax + deltaMax * evaluatedValue;
            thisRectTransform.anchorMin = anchorMin + delta * evaluatedValue;

            // The last frame applies progress 1 before leaving the loop. With a zero length and a
            // positive deltaTime, the division gives infinity, which clamps to 1, so the tween
            // ends in one frame.
            if (progress >= 1)
            {
                poll = false;
            }
            else
            {
                yield return null;
            }
        }

        // Element animations wait until the rect is full, and the shop elements and ActiveSlot are
        // set only after those animations finish.
        yield return StartCoroutine(OpenAnimatedElements());
        SetIAPShopElementsActive(true);
        GetComponentInParent<NewIAPShop>().ActiveSlot = this;
        _canInteract = true;
    }

    /// <summary>
    /// Closing reverses the opening: block clicks, mark the slot closed and disable shop elements.
    /// The animated elements are then hidden either alongside the anchor tween or before it starts.
    /// </summary>
    IEnumerator CloseSlotRoutine()
    {
        _canInteract = false;
        _isSlotActive = false;
        SetIAPShopElementsActive(false);
        if (_playOutAnimationsParallel)
        {
            StartCoroutine(CloseAnimatedElements());
        }
        else
        {
            yield return StartCoroutine(CloseAnimatedElements());
        }

        Vector2 animationRectMin = anchorMin;
        Vector2 animationRectMax = anchorMax;
        Vector2 taargetMin = new Vector2(0, 0) + offsetMin;
        Vector2 taargetMax = new Vector2(1, 1) + offsetMax;
        RectTransform thisRectTransform = GetComponent<RectTransform>();

        Vector2 delta = taargetMin - animationRectMin;
        Vector2 deltaMax = taargetMax - animationRectMax;
        bool poll = true;
        float timer = 0;

        while (poll)
        {
            timer += Time.deltaTime;
            float progress = timer / _outAnimationLength;
            progress = Mathf.Clamp(progress, 0, 1);
            float evaluatedValue = _outEasing.Evaluate(progress);

            // Mirrors the opening tween starting from the full rect: at eased value 0 the anchors
            // are taargetMax and taargetMin, and at 1 they are taargetMax - deltaMax and
            // taargetMin - delta. With a stored anchorMin of (0.2, 0.4) and zero offsetMin, delta
            // is (-0.2, -0.4), so anchorMin ends back at (0.2, 0.4).
            thisRectTransform.anchorMax = taargetMax - deltaMax * evaluatedValue;
            thisRectTransform.anchorMin = taargetMin - delta * evaluatedValue;

            if (progress >= 1)
            {
                poll = false;
            }
            else
            {
                yield return null;
            }
        }

        // Hidable elements start animating back without being awaited. The slot then drops to
        // sorting order 5, clears ActiveSlot and turns toggled elements off before it accepts
        // clicks again.
        StartCoroutine(OpenHidableElements());
        GetComponent<Canvas>().sortingOrder = 5;
        GetComponentInParent<NewIAPShop>().ActiveSlot = null;


        CloseToggledElements();
        _canInteract = true;
    }
}
