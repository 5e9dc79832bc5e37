/*
 * Dialog announcing upgrade points won. Show picks a sprite and a localized count from the given
 * array and queues the dialog. Its ShowRoutine plays the dialog in-animation and then staggered
 * animations of every AnimatedElement child. The close button is hidden and non-interactable
 * meanwhile, and becomes interactable when the last element animation reports completion.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UpgradePointGainedDialog : Dialog<UpgradePointGainedDialog> {

    #region Inspector Variables

    [SerializeField]
    private Button _closeButton;

    [SerializeField]
    protected GameObject CarThumbnail;

    [SerializeField]
    private Text text;

    #endregion

    #region Public Functions

    /// <summary>
    /// arr must hold at least two values. arr[1] is the point count shown in the text, and together
    /// with arr[0] it forms the sprite key: {3, 2} asks for "upgradepoint2_3".
    /// </summary>
    public void Show(int[] arr){
		Sprite infoSprite = SingletonBase<AssetManager>.Instance.GetSprite ("upgradepoint"+arr[1]+"_"+arr[0], false);

		text.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString ("x_upgrade_points_gained", arr[1].ToString ());

		CarThumbnail.GetComponent<Image>().sprite = infoSprite;
        // The thumbnail takes the sprite's own pixel rect, so differently sized sprites are not
        // stretched.
        CarThumbnail.GetComponent<RectTransform>().sizeDelta = new Vector2(infoSprite.rect.width, infoSprite.rect.height);

        SingletonBase<DialogManager>.Instance.QueueDialog(this);
    }

    #endregion

    #region Overwritten Functions

    protected override IEnumerator ShowRoutine() {//coroutine that plays dialogue-in animation
		if (!gameObject.activeInHierarchy)
		{
			gameObject.SetActive(true);
		}

		//close button shouldnt be visible or clickable until animations are over
		_closeButton.gameObject.SetActive(false);
		_closeButton.interactable = false;

		//find animated elements
		AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
		int completedAnimations = 0; 
		//we count the number of animations to find out when all are complete, so we can turn on the clickable close button

		//deactivate animated elements so they are invisible
		for (int j = 0; j < animatedElements.Length; j++)
		{
			animatedElements[j].gameObject.SetActive(false);
		}

		//animate in the dialog engine
		if (_inAnimation != null)
		{//animate scale ins, etc
			yield return StartCoroutine(_inAnimation.AnimationRoutine(GetComponentInChildren<DialogElement>().transform));
		}

		int i = 0;

		//animate the animated elements in the queue
		for (i = 0; i < animatedElements.Length; i++)
		{
			// Element i starts after i * 0.05 seconds, so ten elements start between 0 and 0.45 s.
			// The shared counter reaching animatedElements.Length marks the last completion.
			StartCoroutine(animatedElements[i].GetInAnimation(i * 0.05f, null, null, () => {completedAnimations++; if (completedAnimations >= animatedElements.Length) { _closeButton.gameObject.SetActive(true); _closeButton.interactable = true;}})); //stagger play time
		}
	}

    #endregion

}
