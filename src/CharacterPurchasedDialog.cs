/*
 * Announces a newly bought character. Show finds the portrait and thumbnail for the car id in the
 * serialized table, sets the localized name and queues the dialog. If no entry matches, the
 * sprites the prefab already holds are kept. ShowRoutine hides the name, portrait, thumbnail and
 * button, plays the dialog's in animation, then staggers each AnimatedElement's in animation. It
 * enables the button only after all of them have finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CharacterPurchasedDialog : Dialog<CharacterPurchasedDialog> {
	[SerializeField]
	protected Text CharacterName;

	[SerializeField]
	protected Image _characterPortrait;

	[SerializeField]
	protected GameObject CarThumbnail;

	[SerializeField]
	protected Button _button;

	[SerializeField]
	private PotraitEntry[] _potraits;

	public CharacterPurchasedDialog()
	{
	}

	public void Show(int carId)
	{
		Sprite potrait = null;
		Sprite thumb = null;
		int i = 0;
		// This is a linear search: the first entry whose CharcterID equals carId wins, and any
		// later duplicates are ignored.
		while (i < this._potraits.Length)
		{
			if ((int)this._potraits[i].CharcterID != carId)
			{
				i++;
			}
			else
			{
				potrait = this._potraits[i].Potrait;
				thumb = this._potraits[i].Thumb;
				break;
			}
		}
		if (potrait != null)
		{
			this._characterPortrait.sprite = potrait;
		}
		if (thumb != null)
		{
			this.CarThumbnail.GetComponent<Image>().sprite = thumb;
		}
		this.CharacterName.text = SingletonBase<LocalizationManager>.Instance.GetString(SingletonBase<GameManager>.Instance.GetCar(carId).localizationKey);
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	protected override IEnumerator ShowRoutine()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
		}
		this.CharacterName.gameObject.SetActive(false);
		this._characterPortrait.gameObject.SetActive(false);
		this.CarThumbnail.gameObject.SetActive(false);
		this._button.gameObject.SetActive(false);
		this._button.interactable = false;
		if (this._inAnimation != null)
		{
			yield return base.StartCoroutine(this._inAnimation.AnimationRoutine(base.GetComponentInChildren<DialogElement>().transform, 0f, null, null, null));
		}
		int animationsCompleted = 0;
		// Passing true includes inactive children, which matters because several objects were just
		// deactivated above.
		AnimatedElement[] animatedElements = base.GetComponentsInChildren<AnimatedElement>(true);
		for (int i = 0; i < animatedElements.Length; i++)
		{
			// Element i starts i*0.15 s late, so i=3 waits 0.45 s. The shared counter makes the
			// button clickable when the last completion callback arrives.
			base.StartCoroutine(animatedElements[i].GetInAnimation(i * 0.15f, null, null, () => {
				animationsCompleted++;
				if (animationsCompleted >= animatedElements.Length)
				{
					this._button.interactable = true;
				}
			}));
		}
		yield return null;
	}
}
