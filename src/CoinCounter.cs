/*
 * Drives the coin-button area of the HUD. Two button images share one enabled/disabled sprite
 * pair, and a glow and an exclamation bubble act as a marker. Start hides the marker once
 * "starter_pack_promo" is in the player's seen guide items. SetButtonEnabled switches sprites,
 * marker and clickability together, and OnClickIap opens the shop through the parent MenuHandler.
 */
using UnityEngine;

public class CoinCounter : MonoBehaviour {

    public Sprite disabledCoinButton;
    public Sprite enabledCoinButton;
	public GameObject Button;
	public GameObject Button2;
	public GameObject glow;
	public GameObject exclamationMarkBubble;
	// Use this for initialization
	void Start ()
	{
		if(SingletonBase<GameManager>.Instance.PlayerData.seenGuideItems.Contains("starter_pack_promo"))
		{
			glow.SetActive(false);
			exclamationMarkBubble.SetActive(false);
		}
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void OnClickIap()
	{
		// Clicks do nothing before game phase 5.
		if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase >= 5  )
		{
			// open the shop menu
	        MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
	        if (menuHandler != null)
	        {
				// When the shop is already the current menu, the sound and transition are skipped,
				// but the marker is still cleared.
				if(menuHandler.GetCurrentMenu() != menuHandler.GetMenu(Utils.Menus.IAPShop))
				{
					SingletonBase<AudioManager>.Instance.FXPlayOneShot("menu_shop_button", 0.5f, 1.0f, 0f, true);
					menuHandler.TransitionToNextScreen(Utils.Menus.IAPShop);
				}
				glow.SetActive(false);
				exclamationMarkBubble.SetActive(false);
	        }
		}
	}
	
	// sets the button to 'enabled' state
	public void SetButtonEnabled(bool enabled)
	{
		if (enabled)
		{
			Button.GetComponent<UnityEngine.UI.Image>().sprite = enabledCoinButton;
			Button2.GetComponent<UnityEngine.UI.Image>().sprite = enabledCoinButton;
			glow.SetActive(true);
			exclamationMarkBubble.SetActive(true);
		}
		else
		{
			Button.GetComponent<UnityEngine.UI.Image>().sprite = disabledCoinButton;
			Button2.GetComponent<UnityEngine.UI.Image>().sprite = disabledCoinButton;
			glow.SetActive(false);
			exclamationMarkBubble.SetActive(false);
		}
		// The clickable Button is the first child of each image object, not the object that holds
		// the sprite.
		Button.transform.GetChild(0).GetComponent<UnityEngine.UI.Button>().interactable = enabled;
        Button2.transform.GetChild(0).GetComponent<UnityEngine.UI.Button>().interactable = enabled;
	}
}
