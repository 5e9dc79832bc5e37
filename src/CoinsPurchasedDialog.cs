/*
 * Confirms a coin purchase. Show writes the amount as "+N", picks an image from two parallel
 * serialized lists (sprites and coin thresholds) and queues the dialog. The overload also stores a
 * callback that both the close button and the back button run. ShowRoutine hides the animated
 * elements, plays the dialog's in animation, then staggers each element's in animation and enables
 * the close button once every one has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinsPurchasedDialog : Dialog<CoinsPurchasedDialog> {
	[SerializeField]
	protected Text coinText;

	[SerializeField]
	protected Image coinImage;

	[SerializeField]
	private List<Sprite> coinAmountSprites;

	[SerializeField]
	private List<int> spriteCoinAmount;

	[SerializeField]
	private Button _closeButton;

	private CoinsPurchasedDialog.ClickCloseDelegate OnClickClose;

	public CoinsPurchasedDialog()
	{
	}

	public void OnClickedClose()
	{
		if (this.OnClickClose != null)
		{
			this.OnClickClose();
		}
	}

	public override void CloseDialogWithBackButton()
	{
		if (this.OnClickClose != null)
		{
			this.OnClickClose();
		}
	}

	public UnityEngine.Sprite GetSpriteForCoins(int coinAmount)
	{
		// Both lists must exist, be non-empty and have equal length; otherwise the method returns
		// null and Show keeps the current image.
		if (this.spriteCoinAmount != null && this.coinAmountSprites != null && this.spriteCoinAmount.Count == this.coinAmountSprites.Count && this.coinAmountSprites.Count > 0)
		{
			Sprite item = this.coinAmountSprites[this.coinAmountSprites.Count - 1];
			// The first threshold that is at least coinAmount chooses the sprite at the same
			// index. With thresholds 100, 500, 1000, an amount of 300 gets the second sprite and
			// 1000 gets the third. An amount of 5000 passes every threshold and falls back to the
			// last sprite.
			for (int i = 0; i < this.spriteCoinAmount.Count; i++)
			{
				if (coinAmount <= this.spriteCoinAmount[i])
				{
					return this.coinAmountSprites[i];
				}
			}
			return item;
		}
		return null;
	}

	public void Show(int coinAmount)
	{
		this.coinText.text = "+" + coinAmount.ToString();
		UnityEngine.Sprite spriteForCoins = this.GetSpriteForCoins(coinAmount);
		if (spriteForCoins != null)
		{
			this.coinImage.sprite = spriteForCoins;
		}
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	public void Show(int coinAmount, CoinsPurchasedDialog.ClickCloseDelegate doAfterClick)
	{
		this.OnClickClose = doAfterClick;
		this.Show(coinAmount);
	}

	protected override IEnumerator ShowRoutine()
	{
		// No includeInactive argument is passed, so only elements that are active now are found,
		// hidden and later animated.
		AnimatedElement[] animatedElements = base.GetComponentsInChildren<AnimatedElement>();
		for (int i = 0; i < animatedElements.Length; i++)
		{
			animatedElements[i].gameObject.SetActive(false);
		}
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
		}
		if (this._inAnimation != null)
		{
			yield return base.StartCoroutine(this._inAnimation.AnimationRoutine(base.GetComponentInChildren<DialogElement>().transform, 0f, null, null, null));
		}
		int completedAnimations = 0;
		for (int j = 0; j < animatedElements.Length; j++)
		{
			// Element j starts j*0.15 s late. The close button turns interactable when the counter
			// reaches the element count.
			base.StartCoroutine(animatedElements[j].GetInAnimation(j * 0.15f, null, null, () => {
				completedAnimations++;
				if (completedAnimations >= animatedElements.Length)
				{
					this._closeButton.interactable = true;
				}
			}));
		}
		yield return null;
	}

	public delegate void ClickCloseDelegate();
}
