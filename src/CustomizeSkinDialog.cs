/*
 * Lets the player edit a character's outfit through the child CustomSkinMenuController. Show takes
 * a snapshot of the current outfit, remembers the character, the player side and an optional close
 * callback, initialises the menu and queues the dialog. On close, DestroyDialog releases the menu,
 * runs the callback, saves the game only if the outfit differs from the snapshot, and raises
 * SkinCustomizationClosed. ShowRoutine keeps the part toggles and the close button hidden until
 * the dialog and all of its animated elements have played in.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CustomizeSkinDialog : Dialog<CustomizeSkinDialog> {
	[SerializeField]
	private Button _closeButton;

	private Action _onCloseCallback;

	/// <summary>
	/// Compared with the live outfit at close, so an unchanged outfit triggers no save.
	/// </summary>
	private SportsCustomOutfit _originalOutfit;

	private bool _isPlayer1;

	private CarID _character;

	/// <summary>
	/// Stagger between element animations; for example, j=4 starts 0.2 s late.
	/// </summary>
	private float delay = 0.05f;

	public CustomizeSkinDialog()
	{
	}

	protected override void DestroyDialog()
	{
		base.GetComponentInChildren<CustomSkinMenuController>().Release();
		if (this._onCloseCallback != null)
		{
			this._onCloseCallback();
		}
		// The same character and player side stored in Show are used here, so both outfits refer
		// to the same slot.
		if (!SingletonBase<SkinManager>.Instance.OutfitIsSame(this._originalOutfit, SingletonBase<SkinManager>.Instance.GetCustomOufit(this._character, this._isPlayer1)))
		{
			SingletonBase<GameManager>.Instance.SaveGameNow();
		}
		DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.SkinCustomizationClosed, null);
		base.DestroyDialog();
	}

	public void Show(CarID character, bool isPlayer1, Action OnCloseCallback = null)
	{
		// Taken before Initialize, so it records the outfit as it was before any edit.
		this._originalOutfit = SingletonBase<SkinManager>.Instance.GetCustomOufit(character, isPlayer1);
		this._isPlayer1 = isPlayer1;
		this._character = character;
		this._onCloseCallback = OnCloseCallback;
		base.GetComponentInChildren<CustomSkinMenuController>().Initialize(character, isPlayer1);
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	protected override IEnumerator ShowRoutine()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
		}
		CustomSkinMenuController customSkinMenuController = base.GetComponentInChildren<CustomSkinMenuController>();
		customSkinMenuController.HideSkinPartToggles(false, 0f, null, null, null);
		this._closeButton.gameObject.SetActive(false);
		this._closeButton.interactable = false;
		// Passing true includes inactive elements, and the loop below deactivates all of them so
		// each starts hidden before its animation.
		AnimatedElement[] animatedElements = base.GetComponentsInChildren<AnimatedElement>(true);
		bool waitForMainElements = true;
		int completedAnimations = 0;
		for (int i = 0; i < animatedElements.Length; i++)
		{
			animatedElements[i].gameObject.SetActive(false);
		}
		if (this._inAnimation != null)
		{
			yield return base.StartCoroutine(this._inAnimation.AnimationRoutine(base.GetComponentInChildren<DialogElement>().transform, 0f, null, null, null));
		}
		for (int j = 0; j < animatedElements.Length; j++)
		{
			base.StartCoroutine(animatedElements[j].GetInAnimation(j * this.delay, null, null, () => {
				completedAnimations++;
				if (completedAnimations >= animatedElements.Length)
				{
					waitForMainElements = false;
					this._closeButton.interactable = true;
				}
			}));
		}
		// Polls once per frame until the last completion callback clears the flag. Only then do
		// the part toggles appear.
		while (waitForMainElements)
		{
			yield return null;
		}
		customSkinMenuController.ShowSkinPartToggles(true, 0f, null, null, null);
	}
}
