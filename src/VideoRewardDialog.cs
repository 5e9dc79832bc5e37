/*
 * Reward dialog shown around a video ad. Show picks the coins-plus-energy layout when the player
 * is below both the ticket and energy caps, or the coins-only layout otherwise, then queues the
 * dialog. The show routine hides the item elements, runs the in-animation and reveals the items
 * one by one. The first close, by button or back key, runs the stored callback or closes the
 * dialog, then credits coins, plus a ticket and energy when the caps still allow it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class VideoRewardDialog : Dialog<VideoRewardDialog> {

    public delegate void ClickCloseDelegate();

    #region Inspector Variables

    [SerializeField]
    protected GameObject content;
    [SerializeField]
    protected GameObject contentGoldOnly;
    [SerializeField]
    protected Text coinText;
    [SerializeField]
    protected Text coinText2;
    [SerializeField]
    protected Image coinImage;
    [SerializeField]
    protected GameObject ticketImage;
    [SerializeField]
    protected Text energyText;
    [SerializeField]
    protected GameObject energyImage;
    [SerializeField]
    protected GameObject plusSign;
    [SerializeField]
    protected GameObject plusSign2;
    [SerializeField]
    private List<Sprite> coinAmountSprites;
    [SerializeField]
    private List<int> spriteCoinAmount; //coin amount that will change the respective sprite
    
    /// <summary>
    /// Set only by the three-argument Show. While it is null, closing falls back to
    /// DialogManager.CloseDialog.
    /// </summary>
    private ClickCloseDelegate OnClickClose;

    private int rewardCoinAmount;
    private int rewardEnergyAmount;
    private bool inputGivenAlready;

    #endregion

    #region Public Functions

    public void Show(int coinAmount, int energyAmount)
    {
        rewardCoinAmount = coinAmount;
        rewardEnergyAmount = energyAmount;
        // energyAmount is displayed only in this branch; the coins-only layout ignores it.
        if (WillGiveTickets()) { 
            coinText.text = "+" + coinAmount.ToString();
            energyText.text = "+" + energyAmount.ToString();
            content.gameObject.SetActive(true);
            contentGoldOnly.gameObject.SetActive(false);
        }
        else
        {
            content.gameObject.SetActive(false);
            contentGoldOnly.gameObject.SetActive(true);
            coinText2.text = "+" + coinAmount.ToString();
        }
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
    }

    public void Show(int coinAmount, int energyAmount, ClickCloseDelegate doAfterClick)
    {
        OnClickClose = doAfterClick;
        Show(coinAmount, energyAmount);
    }

    public override IEnumerator GetShowRoutine() {

		//hide these elements
		AnimatedDialogItemElement[] animatedDialogItemElements = GetComponentsInChildren<AnimatedDialogItemElement>();

		// Items are hidden before the dialog is activated, so they do not appear ahead of their
		// own animations.
		for (int i = 0; i < animatedDialogItemElements.Length; i++)
		{
			animatedDialogItemElements[i].gameObject.SetActive(false);
		}

		if (!gameObject.activeInHierarchy)
		{
			gameObject.SetActive(true);
		}

		//animate in the dialog engine
		if (_inAnimation != null)
		{//animate scale ins, etc
			yield return StartCoroutine(_inAnimation.AnimationRoutine(GetComponentInChildren<DialogElement>().transform));
		}

		//animate the animated elements in the queue
		for (int i = 0; i < animatedDialogItemElements.Length; i++)
		{
			animatedDialogItemElements[i].gameObject.SetActive(true);
			// Each item waits for the previous item's show routine to finish, so the reveals run
			// strictly in sequence.
			yield return StartCoroutine(animatedDialogItemElements[i].GetShowRoutine());
		}



		yield return null;
	}

    /// <summary>
    /// Returns the sprite of the first threshold at or above coinAmount, so thresholds should
    /// ascend. With thresholds [10, 50, 100], 30 gives sprite 1 and 500 gives the last sprite.
    /// Returns null when the lists are missing, empty or of different lengths.
    /// </summary>
    public Sprite GetSpriteForCoins(int coinAmount)
    {
        if (spriteCoinAmount != null && coinAmountSprites != null && spriteCoinAmount.Count == coinAmountSprites.Count && coinAmountSprites.Count > 0)
        {
            Sprite returnValue = coinAmountSprites[coinAmountSprites.Count - 1];
            for (int i = 0; i < spriteCoinAmount.Count; i++)
            {
                if (coinAmount <= spriteCoinAmount[i])
                {
                    return coinAmountSprites[i];
                }
            }
            return returnValue;
        }
        return null;
        
    }
    #endregion

    public void OnClickedClose()
    {
        if (inputGivenAlready)
            return;
        inputGivenAlready = true;
        if (OnClickClose != null)
        {
            OnClickClose();
        }
        else
        {
            SingletonBase<DialogManager>.Instance.CloseDialog();
        }

        // The coin fly-in starts from the coin image, converted from screen to world space through
        // the main camera. The coin amount given to Show is credited.
        CoinCountUpdater.CoinsAddedFrom(Camera.main.ScreenToWorldPoint(coinImage.transform.position));
        SingletonBase<GameManager>.Instance.PlayerData.coins += rewardCoinAmount;

        // WillGiveTickets is checked again at close: while it still holds, one ticket and the
        // energy amount given to Show, tagged "Interstitial", are paid.
        if (WillGiveTickets())
        {
            TicketCountUpdater.TicketsAddedFrom(Camera.main.ScreenToWorldPoint(ticketImage.transform.position));
            SingletonBase<GameManager>.Instance.PlayerData.tickets += 1;
            SingletonBase<ResourceManager>.Instance.GiveRawEnergy(rewardEnergyAmount, "Interstitial");
        }
    }

    /// <summary>
    /// True only when neither tickets nor energy are at their maximum; one capped resource is
    /// enough to switch to coins only.
    /// </summary>
    private bool WillGiveTickets()
    {
        return (!SingletonBase<TicketManager>.Instance.HasMaxTickets() && !SingletonBase<ResourceManager>.Instance.HasMaxEnergy());
    }

    public override void CloseDialogWithBackButton()
    {
        OnClickedClose();
    }

}
