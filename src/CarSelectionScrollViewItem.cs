/*
 * Builds one entry of a selection scroll list: a name label, a sprite shown on either a UI Image
 * or a SpriteRenderer, and the states of the lock, info button and question mark.
 * CreateScrollViewItem has to run before Update can animate, because it picks the renderer and
 * stores the frames. Red-side items are mirrored horizontally. Locked items on an Image are drawn
 * black. With no info button, a locked item's label shows the localised "locked" text instead of
 * its name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CarSelectionScrollViewItem : ScrollViewItem{

    public GameObject nameObj;
    public GameObject infobuttonObj;
    public GameObject imageObj;
    public GameObject questionMark;
    public GameObject trophyImage;
    public GameObject trophyLabel;
    

    public int objectId;
    public bool isLocked = false;
    [HideInInspector]
    public string name;
    [HideInInspector]
    public Sprite[] sprites;

    private SpriteRenderer _spriteRenderer;
    private Image _image;
    private float _rotateInterval = 0.50f;
    private bool rotate = false;
    private float _timer = 0;
    private int _frame = 0;
    private Sprite[] rotatingSprites;

    private MenuHandler _menuHandlerScript;

	// Update is called once per frame
	void Update(){
        if (rotate) {

            _timer += Time.unscaledDeltaTime;
            if (_timer >= _rotateInterval) {
                _timer = 0;
                if (_image != null) {
                    _image.sprite = rotatingSprites[_frame];
                    // The image is resized to each frame's pixel size, so frames of different
                    // sizes are not stretched.
                    _image.rectTransform.sizeDelta = new Vector2(rotatingSprites[_frame].rect.width, rotatingSprites[_frame].rect.height);
                }
                if (_spriteRenderer != null) {
                    _spriteRenderer.sprite = rotatingSprites[_frame];
                }

                _frame++;
                if (_frame >= rotatingSprites.Length) {
                    _frame = 0;
                }
            }
        }

    }

    public void CreateScrollViewItem(string name, Sprite[] sprite, bool hasButton, bool hasQuestionMark, bool locked, Utils.ItemType itemType, bool isBlue, int id = -1) {

        this.name = name;
        isLocked = locked;

        if (sprite == null) {
            Debug.LogError("No sprite for: "+name);
        }

        _image = imageObj.GetComponent<Image>();

        if (_image != null) {
            // sprite needs at least one element, because the size comes from the first frame.
            _image.rectTransform.sizeDelta = new Vector2(sprite[0].rect.width, sprite[0].rect.height);
            if (!isBlue) {
                // Negating the x scale mirrors the red side's car so it faces the other way. On
                // the SpriteRenderer path the scale is set to -1 outright instead.
                _image.rectTransform.localScale = new Vector2(-_image.rectTransform.localScale.x, _image.rectTransform.localScale.y);
            }

            if (locked) {
                _image.color = Color.black;
            }
        }
        else {
            _spriteRenderer = imageObj.GetComponent<SpriteRenderer>();
            if (!isBlue) {
                _spriteRenderer.transform.localScale = new Vector3(-1, 1, 1);
            }
        }

        if (!hasButton) {
            infobuttonObj.SetActive(false);
            if (locked) {
                nameObj.GetComponent<Text>().text = LocalizationManager.Instance.GetString("locked");
            }
            else {
                nameObj.GetComponent<Text>().text = name;
            }

        } else {
            // With an info button, the name is still written into the text, but the label is
            // hidden.
            nameObj.GetComponent<Text>().text = name;
            nameObj.SetActive(false);
        }

        if (!hasQuestionMark) {
            questionMark.SetActive(false);
        }

        SetImageContent(sprite[0]);

        // Only items with more than one sprite animate; a single sprite stays still.
        if (sprite.Length > 1) {
            rotatingSprites = sprite;
            rotate = true;
        }
    }


    void SetImageContent(Sprite sprite) {
        if (_image != null) {
            _image.sprite = sprite;
        }
        else {
            _spriteRenderer.sprite = sprite;
        }
        
        // The LayoutElement, if there is one, is sized from the first frame only. Update later
        // resizes the image but never this element.
        var layoutElement = GetComponent<LayoutElement>();
        if (layoutElement != null)
        {
            layoutElement.preferredWidth = sprite.rect.width;
            layoutElement.preferredHeight = sprite.rect.height;
        }
    }
}
