/*
 * Speech bubble that shows one promotion item: its text, up to two action buttons and an optional
 * video thumbnail. Refresh loads an item and either fills the buttons at once or, with
 * useScaleAnimation, grows the bubble along scaleCurve in Update and fills them when the growth
 * ends. Hide shrinks it along the same curve at double speed and then deactivates it. The button
 * handlers forward to the item's delegates.
 */
using UnityEngine;
using UnityEngine.UI;

public class BobbleheadBubble : MonoBehaviour {

    public Text textElement;
    public GameObject button1;
    public Text button1Text;
    public GameObject button2;
    public Text button2Text;
    public GameObject replayImage;
    public Text replayText;

    public Button dismissButton;

    public Utils.PromotionItem item;

    IMenuScreen _parentMenu;
    public float scaleSpeed = 1f;
    float _timer = 0f;

    public bool useScaleAnimation = false;
    public AnimationCurve scaleCurve;

    /// <summary>
    /// _setupDone ends the grow phase and _hiding selects the shrink phase; Update checks them in
    /// that order.
    /// </summary>
    bool _setupDone = false;
    bool _hiding = false;

    void Start () {

        if (item == null)
            gameObject.SetActive(false);
    }

    public void Hide() {
        _timer = 0f;
        _hiding = true;
        // Setting _setupDone stops any grow still in progress, so only the shrink branch runs,
        // even when useScaleAnimation is off.
        _setupDone = true;
    }

    public void Refresh(Utils.PromotionItem item) {
        gameObject.SetActive(true);
        item.OnShow();
        
        _timer = 0f;
        _setupDone = false;
        _hiding = false;

        this.item = item;

        // Only the Button component is switched, so a non-dismissable item leaves the dismiss
        // button visible but unresponsive.
        dismissButton.enabled = item.dismissable;

        LocalizationManager lm = SingletonBase<LocalizationManager>.Instance;
        if (item.textKeys != null && item.textKeys.Length > 0) {
            textElement.text = lm.GetString(item.textKeys[0]);
            textElement.gameObject.SetActive(true);
        }
        else
            textElement.gameObject.SetActive(false);

        // Replace strings override the plain text with a formatted version of the same first key.
        if (item.promotionItemDescriptionReplaceStrings != null && item.promotionItemDescriptionReplaceStrings.Length > 0) {
            textElement.text = lm.GetFormattedString(item.textKeys[0], item.promotionItemDescriptionReplaceStrings);
        }

        if (useScaleAnimation) {
            // Buttons and thumbnail stay hidden while the bubble grows; SetupItems shows them once
            // the animation ends.
            replayImage.SetActive(false);
            button1.SetActive(false);
            button2.SetActive(false);
        }
        else
            SetupItems();
    }

    void SetupItems() {

        LocalizationManager lm = SingletonBase<LocalizationManager>.Instance;

        if (item.btn1Delegate != null && item.btn1TextKey != null) {
            button1Text.text = lm.GetString(item.btn1TextKey);
            // With no second button, the first is centred horizontally and keeps its y.
            if (item.btn2Delegate == null)
                button1.transform.localPosition = new Vector2(0, button1.transform.localPosition.y);
            button1.SetActive(true);
        }
        else
            button1.SetActive(false);

        if (item.btn2Delegate != null && item.btn2TextKey != null) {
            button2Text.text = lm.GetString(item.btn2TextKey);
            button2.SetActive(true);
        }
        else
            button2.SetActive(false);

        if (item.loadedVideo != null) {
            replayImage.GetComponent<RawImage>().texture = item.loadedVideo.thumbImage;
            replayText.text = item.loadedVideo.title;
            replayImage.GetComponent<ConstantWiggleMovement>().Reset();
            replayImage.SetActive(true);
        }
        else {
            replayImage.SetActive(false);
        }

        _setupDone = true;
    }

    void Update() {
        if (!_setupDone && !_hiding && useScaleAnimation) {
            _timer += Time.deltaTime * scaleSpeed;
            float scale = scaleCurve.Evaluate(_timer);
            transform.localScale = new Vector3(scale, scale, 1f);
            // With scaleSpeed 1 the grow lasts about one second and scaleSpeed 2 halves it;
            // SetupItems sets _setupDone, ending this branch.
            if (_timer >= 1f) {
                //Setup items triggered after scale animation ends.
                SetupItems();
            }

        } else if(_hiding) {
            // Double rate: with scaleSpeed 1 the shrink takes about half a second.
            _timer += Time.deltaTime * scaleSpeed * 2f;

            if (_timer >= 1f) {
                _hiding = false;
                _timer = 1f;
                gameObject.SetActive(false);
            }

            // Evaluating at 1 - _timer plays the grow curve in reverse.
            float scale = scaleCurve.Evaluate(1 - _timer);
            transform.localScale = new Vector3(scale, scale, 1f);
        }
    }

    public void Btn1Selected() {
        item.btn1Delegate(_parentMenu);
    }

    public void Btn2Selected() {
        item.btn2Delegate(_parentMenu);
    }

    public void ReplayButtonSelected() {
        if (item == null || item.loadedVideo == null)
            return;
    }
}
