/*
 * Runs the scrolling shop list. Buttons are built from prefabs into scrollViewContent, and
 * contentRect's width is kept in step by adding or subtracting normalItemWidth (109) or
 * starterPackWidth (226) as items come and go. Each frame, the item near x 0 supplies the
 * description text. Bought packs are hidden as soon as player data shows the purchase, and the
 * social button pays a one-time coin reward. OnDisable destroys every built button, so each visit
 * starts from an empty list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System.Collections;
using Utils;
using NewIAPSetup;

public class IAPShopMenu : MonoBehaviour {
    public RectTransform scrollViewContent;
    public GameObject IapButtonPrefab;
    public GameObject IapButtonKingPrefab;

    public GameObject FacebookButton;
    public GameObject TicketButton;
    public GameObject GoldenHelmetButton;
    public GameObject StarterPackButton;
    public GameObject BasketballPackButton;
    public GameObject CharacterPackButton;
    public GameObject CharacterFoxButton;

    public RectTransform contentRect;
    public Text descriptionText;

    /// <summary>
    /// Minimum seconds between clicks that OnButtonClick accepts.
    /// </summary>
    private float _buttonCooldown = 1f;
    private float _lastButtonClickTime = 0f;
    
    private GameObject _fbButton;
    private Button adButton;
    private GameObject _starterPackButton;
    private GameObject _characterPack;
    private GameObject _characterFox;
    private GameObject _max20ticektButtons;

    private bool menuEntered = false;

    /// <summary>
    /// Each flag records that its item is in the list, so its width is subtracted exactly once when
    /// the purchase shows up in player data.
    /// </summary>
    private bool starterPackAddedToList = false;
    private bool basketballPackAddedToList = false;
    private bool characterPackAddedToList = false;
    private bool foxAddedToList = false;
    private bool max20ticketsadded = false;

    /// <summary>
    /// Width per list slot; a pack slot (226) is slightly wider than two normal slots (218).
    /// </summary>
    private float normalItemWidth = 109f;
    private float starterPackWidth = 226f;

    void Awake()
    {
        // Adds room for two normal items on top of the content's designed width.
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x + normalItemWidth * 2, contentRect.sizeDelta.y);
    }

    void OnEnable()
    {
		GameManager manager = SingletonBase<GameManager>.Instance;
        descriptionText.text = string.Empty;

        AnalyticsController.Event("Enter IAP Shop", new string[] { "Menu" });

        // -1 means the value is unset; the first shop visit turns it into 0 and saves.
        if(SingletonBase<GameManager>.Instance.PlayerData.useSmallStarterPack == -1)
		{
            SingletonBase<GameManager>.Instance.PlayerData.useSmallStarterPack = 0;
            SingletonBase<GameManager>.Instance.SaveGame();
		}

        // Every visit starts with the content at x 1500.
        contentRect.position = new Vector3(1500, contentRect.position.y, 0);

        menuEntered = true;
    }

    void OnDisable()
    {
        // Every child of scrollViewContent is collected and then destroyed; Destroy takes effect
        // at the end of the frame.
        Transform[] children = new Transform[scrollViewContent.childCount];

        for (int i = 0; i < scrollViewContent.childCount; i++)
        {
            children[i] = scrollViewContent.GetChild(i);
        }

        for (int i = 0; i < children.Length; i++)
        {
            Destroy(children[i].gameObject);
        }
    }

    void Update()
    {
        for (int i = 0; i < contentRect.childCount; ++i)
        {
           
            // An item within 50 units either side of x 0 counts as centred and sets the
            // description; all others are tinted white. Every child needs an IAPButtonHandler and
            // an Image.
            if (contentRect.GetChild(i).position.x < 50 && contentRect.GetChild(i).position.x > -50)
            {
                descriptionText.text = contentRect.GetChild(i).gameObject.GetComponent<IAPButtonHandler>().flavorText;
            }
            else
            {
                contentRect.GetChild(i).gameObject.GetComponent<Image>().color = Color.white;
            }
        }

        // Clearing the flag first keeps the width from shrinking again on the next frame, because
        // the bought flag stays true.
        if(SingletonBase<GameManager>.Instance.PlayerData.starterPackBought && starterPackAddedToList)
        {
            starterPackAddedToList = false;
            _starterPackButton.SetActive(false);
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x - starterPackWidth, contentRect.sizeDelta.y);
        }

        if (SingletonBase<GameManager>.Instance.PlayerData.basketballPackBought && basketballPackAddedToList)
        {
            basketballPackAddedToList = false;
            _starterPackButton.SetActive(false);
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x - starterPackWidth, contentRect.sizeDelta.y);
        }

        if (SingletonBase<GameManager>.Instance.PlayerData.characterPack1Bought && characterPackAddedToList)
        {
            
            characterPackAddedToList = false;
            _characterPack.SetActive(false);
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x - starterPackWidth, contentRect.sizeDelta.y);
        }


        if (SingletonBase<GameManager>.Instance.PlayerData.characterFoxBought && foxAddedToList)
        {
            foxAddedToList = false;
            _characterFox.SetActive(false);
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x - starterPackWidth, contentRect.sizeDelta.y);
        }

        // The 20-ticket item takes a normal slot, so only normalItemWidth is subtracted.
        if (SingletonBase<GameManager>.Instance.PlayerData.MaxTicketsBought20 && max20ticketsadded)
        {
            max20ticketsadded = false;
            _max20ticektButtons.SetActive(false);
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x - normalItemWidth, contentRect.sizeDelta.y);
        }
    }

    public void WatchAddClicked()
    {
		// After requesting the rewarded ad, the ad button stays clickable only if another ad is
		// ready, and the coin fly starts from the button's position.
		SingletonBase<AdsHelper>.Instance.ShowRewardedAd("coins", Utils.AdRewardType.Coins, "IAP Menu", 40, null, null, string.Empty, null);
        
        adButton.interactable = SingletonBase<AdsHelper>.Instance.IsAdReady();

        CoinCountUpdater.CoinsAddedFrom(adButton.transform.position);
    }

    public void LikeOnFBClicked()
    {
        // Opens the page in the installed Android app when its package is present, otherwise in
        // the browser.
        if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
        {
            Application.OpenURL("fb://facewebmodal/f?href=https://www.facebook.com/ExampleGamePage/");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
        }

        GameManager manager = SingletonBase<GameManager>.Instance;

        // The page opens on every click, but the coins are paid only once: the claimed flag is
        // saved together with the new balance.
        if (manager.PlayerData.fbLikeRewardReclaimed == true)
            return;

        manager.PlayerData.fbLikeRewardReclaimed = true;
        manager.PlayerData.coins += GlobalConstants.FBLikeRewardAmount;
        SingletonBase<GameManager>.Instance.GotIncomeFromSource(GlobalConstants.FBLikeRewardAmount, "FB like reward");
        manager.SaveGame();
        
        AnalyticsController.Event("Like On Facebook Clicked", new string[] { "Social" });
        
        // Removes the social button and its 109-unit slot from the content width.
        _fbButton.SetActive(false);
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x - normalItemWidth, contentRect.sizeDelta.y);

        Debug.Log("Facebook like complete.");
    }

    public void OnButtonClick(int buttonID)
    {
        float timeElapsed = Time.time;
        // Clicks within 1 second of the last accepted click are ignored; only accepted clicks move
        // _lastButtonClickTime.
        if ((timeElapsed - _lastButtonClickTime) > _buttonCooldown)
        {
            Debug.Log("Clicked " + buttonID);
            _lastButtonClickTime = timeElapsed;
        }
    }

    private GameObject MakeButton(int buttonID, string description, string btnText, GameObject buttonPrefab, string coinPileImageName, string coinTextImageName, string flavorText)
    {
        // The source prefab is activated before copying, and the copy is activated again.
        buttonPrefab.SetActive(true);
        GameObject buttonPref = GameObject.Instantiate(buttonPrefab);
        buttonPref.SetActive(true);
        // Children are optional except "Button", which is used without a null check below; the
        // root must carry IAPButtonHandler.
        if (buttonPref.transform.Find("Text") != null)
        {
            buttonPref.transform.Find("Text").GetComponent<Text>().text = description;
            buttonPref.transform.Find("Text").GetComponent<Text>().font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();
        }
        if (buttonPref.transform.Find("Button").Find("Text") != null)
        {
            buttonPref.transform.Find("Button").Find("Text").GetComponent<Text>().text = btnText;
            buttonPref.transform.Find("Button").Find("Text").GetComponent<Text>().font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();
        }
        if (buttonPref.transform.Find("CoinPile") != null)
        {
            buttonPref.transform.Find("CoinPile").GetComponent<Image>().sprite = SingletonBase<AssetManager>.Instance.GetSprite(coinPileImageName);
            // SetNativeSize runs one frame later through the coroutine, not immediately.
            StartCoroutine(SetNativeSize(buttonPref.transform.Find("CoinPile").GetComponent<Image>()));
        }
        if (buttonPref.transform.Find("CoinAmount") != null)
        {
            buttonPref.transform.Find("CoinAmount").GetComponent<Image>().sprite = SingletonBase<AssetManager>.Instance.GetSprite(coinTextImageName);
            StartCoroutine(SetNativeSize(buttonPref.transform.Find("CoinAmount").GetComponent<Image>()));
        }
        // The lambda captures buttonID, so each button reports its own ID.
        buttonPref.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => OnButtonClick(buttonID));
		// worldPositionStays false keeps the prefab's local layout under scrollViewContent.
		buttonPref.GetComponent<RectTransform>().SetParent(scrollViewContent, false);
        buttonPref.GetComponent<IAPButtonHandler>().flavorText = flavorText;
        return buttonPref;
    }

    IEnumerator SetNativeSize(Image img)
    {
        yield return null;
        img.SetNativeSize();
    }

    public void MakeButtonsInteractable(bool isInteractable)
    {
        // Only buttons on active objects are found, because GetComponentsInChildren skips inactive
        // ones by default.
        Button[] buttons = gameObject.GetComponentsInChildren<Button>();

        foreach (Button button in buttons)
            button.interactable = isInteractable;
    }

    /// <summary>
    /// Bound to a native function linked into the app under the "__Internal" name.
    /// </summary>
    [DllImport("__Internal")]
    public static extern bool CanOpenFbURL();

}
