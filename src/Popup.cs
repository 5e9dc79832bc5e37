/*
 * The general menu popup: a title, a description, three extra text fields, an image and two
 * buttons. Init fills whichever of these the prefab has and wires the buttons: the first button and
 * the background run the cancel delegate, the second button the okay delegate. The delegates decide
 * themselves whether to Hide the popup, so one popup can be reused (a buy prompt becoming a "new
 * item" notice).
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : PopupBase
{
	public delegate void BtnDelegate();

	public GameObject titleObj;
	public GameObject extraText3;
	public GameObject button2Obj;
	public GameObject uiParticleEffect;

	[SerializeField]
	private GameObject _descriptionObj;

	[SerializeField]
	private GameObject _extraText1;

	[SerializeField]
	private GameObject _extraText2;

	[SerializeField]
	private GameObject _imageObj;

	[SerializeField]
	private GameObject _button1Obj;

	/// <summary>
	/// Optional full-screen button behind the popup; a tap on it counts as cancel.
	/// </summary>
	[SerializeField]
	private GameObject _backgroundObj;

	private float _autoHideDelay = -1f;

	/// <summary>
	/// Fills and wires the popup. A null image keeps the prefab's image; a zero imageScale keeps
	/// its scale. With autoHideDelay above zero the popup hides itself that many seconds after it
	/// is shown; -1 keeps it up until a delegate hides it.
	/// </summary>
	public void Init(string title, string description, string extraText1, string extraText2, string extraText3,
		Sprite image, Vector2 imageScale = default(Vector2), BtnDelegate cancelDelegate = null, BtnDelegate okayDelegate = null,
		float autoHideDelay = -1f)
	{
		SetText(titleObj, title);
		SetText(_descriptionObj, description);
		SetText(_extraText1, extraText1);
		SetText(_extraText2, extraText2);
		SetText(this.extraText3, extraText3);

		if (_imageObj != null)
		{
			Image imageComponent = _imageObj.GetComponent<Image>();
			if (image != null && imageComponent != null)
			{
				imageComponent.sprite = image;
			}
			if (imageScale != Vector2.zero)
			{
				_imageObj.transform.localScale = new Vector3(imageScale.x, imageScale.y, 1f);
			}
		}

		WireButton(_button1Obj, cancelDelegate);
		WireButton(_backgroundObj, cancelDelegate);
		WireButton(button2Obj, okayDelegate);

		_autoHideDelay = autoHideDelay;
	}

	/// <summary>
	/// Gives the button the sprite it shows normally and the one it shows while pressed.
	/// </summary>
	public void SetButtonImage(GameObject button, Sprite normalSprite, Sprite pressedSprite)
	{
		if (button == null)
		{
			return;
		}

		Image image = button.GetComponent<Image>();
		if (image != null)
		{
			image.sprite = normalSprite;
		}

		Button buttonComponent = button.GetComponent<Button>();
		if (buttonComponent != null)
		{
			SpriteState state = buttonComponent.spriteState;
			state.pressedSprite = pressedSprite;
			buttonComponent.spriteState = state;
		}
	}

	private void OnEnable()
	{
		if (_autoHideDelay > 0f)
		{
			Invoke("Hide", _autoHideDelay);
		}
	}

	private static void SetText(GameObject textObj, string value)
	{
		if (textObj == null)
		{
			return;
		}

		Text text = textObj.GetComponent<Text>();
		if (text == null)
		{
			text = textObj.GetComponentInChildren<Text>(true);
		}
		if (text != null)
		{
			text.text = value ?? string.Empty;
		}
	}

	private static void WireButton(GameObject buttonObj, BtnDelegate onClick)
	{
		if (buttonObj == null)
		{
			return;
		}

		Button button = buttonObj.GetComponent<Button>();
		if (button == null)
		{
			return;
		}

		button.onClick.RemoveAllListeners();
		if (onClick != null)
		{
			button.onClick.AddListener(() => onClick());
		}
	}
}
