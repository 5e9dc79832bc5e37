/*
 * Builds and drives the settings screen. Awake reads five on/off options from PlayerPrefs and
 * creates one button per option in id order. Each click goes through OnButtonClick to
 * ToggleSetting, which flips the stored value and swaps the button sprites; audio options also
 * mute or unmute right away. The screen also switches between the option list and the language
 * list, and changing language saves and reloads the Menu scene. Update refreshes the sign-out
 * button and the scroll hint every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using GooglePlayGames;

public class SettingsMenu : MenuScreenBase 
{
    /// <summary>
    /// Holds a PlayerPrefs key, a localization key, the stored value and an id. The id is both the
    /// click id and the button's position in _settingsButtons.
    /// </summary>
    private struct SettingsOption
    {
        public string PLAYER_PREFS_KEY;
        public string LOCALIZED_KEY;
        public int SETTING_VALUE;
        public int id;
        public SettingsOption(string key, string localizedKey, int defaultValue, int id)
        {
            this.id = id;
            this.PLAYER_PREFS_KEY = key;
            this.LOCALIZED_KEY = localizedKey;
            this.SETTING_VALUE = defaultValue;
        }
    }

    public RectTransform scrollViewContent;
    public GameObject scrollView;
    public GameObject settingItemPrefab;
    public GameObject languageMenu;
    public GameObject dataRequests;
    public GameObject backButton;
    public GameObject flagButton;
    public GameObject LogoutSocial;
    public GameObject versionText;
    public GameObject playfabIDText;
    public Text titleText;
    public LocalizedLabel languageText;
    public GameObject downArrow;

    /// <summary>
    /// Sprite pairs for enabled and disabled states: the normal sprite goes on the button's image,
    /// the pressed one into its SpriteState.
    /// </summary>
    [SerializeField]
    private Sprite _enabledUP;
    [SerializeField]
    private Sprite _enabledDown;
    [SerializeField]
    private Sprite _restoreUp;
    [SerializeField]
    private Sprite _restoreDown;
    [SerializeField]
    private Sprite _disabledUp;
    [SerializeField]
    private Sprite _disabledDown;

    private GameObject adButton;
    private ScrollRect sv;
    /// <summary>
    /// Whether the version and id texts are visible; starts hidden.
    /// </summary>
    private bool _showingInfoTexts;

    /// <summary>
    /// Button i belongs to option id i, because Awake creates them in order 0 to 4. ToggleSetting
    /// indexes this list by id.
    /// </summary>
    private List<GameObject> _settingsButtons = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        sv = scrollView.GetComponent<ScrollRect>();

        List<SettingsOption> buttonList = new List<SettingsOption>(4);
        // A missing PlayerPrefs key reads as 0, so an option that was never saved starts with
        // disabled sprites.
        buttonList.Add(new SettingsOption("MusicEnabled", "music", PlayerPrefs.GetInt("MusicEnabled"), 0));
        buttonList.Add(new SettingsOption("SoundFXEnabled", "sounds", PlayerPrefs.GetInt("SoundFXEnabled"), 1));
        buttonList.Add(new SettingsOption("ContinousMatchesEnabled", "continous_matches_free_play", PlayerPrefs.GetInt("ContinousMatchesEnabled"), 2));
        buttonList.Add(new SettingsOption("SpecialBallsEnabled", "special_balls_in_free_play", PlayerPrefs.GetInt("SpecialBallsEnabled"), 3));
        buttonList.Add(new SettingsOption("UseNotifications", "use_notifications", PlayerPrefs.GetInt("UseNotifications"), 4));
        // LOAD BUTTONS FROM SAVED PREFERENCES
        for (int i = 0; i < buttonList.Count; i++)
        {
            // Only a stored value of exactly 1 shows as enabled.
            if (buttonList[i].SETTING_VALUE == 1)
            {

                MakeButton(buttonList[i].id,
                    buttonList[i].LOCALIZED_KEY,
                    _enabledUP,
                    _enabledDown);
            }
            else
            {
                MakeButton(buttonList[i].id,
                    buttonList[i].LOCALIZED_KEY,
                    _disabledUp,
                    _disabledDown);
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Example: version "1.2" with build "7" shows "v 1.2.b7"; an empty build leaves "v 1.2".
        versionText.GetComponent<Text>().text = "v " + CurrentBundleVersion.version + (string.IsNullOrEmpty(CurrentBundleVersion.build) ? string.Empty : ".b" + CurrentBundleVersion.build);
        playfabIDText.GetComponent<Text>().text = "id: " + GameManager.Instance.PlayerData.playfabID;
        // The current language's enum name, lowercased, is used as the label's localization key.
        languageText.SetKey(LocalizationManager.Instance.GetCurrentLanguage().ToString().ToLower());

        if (GameManager.IsUserEUCitizen())
        {
            // EU users keep the data-request entry and have it moved to the end of its parent;
            // everyone else never sees it.
            dataRequests.transform.SetAsLastSibling();
        }
        else
        {
            dataRequests.SetActive(false);
        }
    }

    public override void DidEnterMenu()
    {
        base.DidEnterMenu();
        AnalyticsController.Event("Enter Settings", new[] {"Menu"});
    }

    public override void WillEnterMenu()
    {
        base.WillEnterMenu();
        // Update turns the button back on in the next frame whenever the user is signed in.
        LogoutSocial.SetActive(false);
    }

    /// <summary>
    /// Builds a settings row, registers it and wires its click to OnButtonClick with the captured
    /// id. The label is localized in the current font.
    /// </summary>
    private GameObject MakeButton(int buttonID, string description, Sprite normalSprite, Sprite pressedSprite)
    {
        GameObject buttonObj = Instantiate(settingItemPrefab);
        _settingsButtons.Add(buttonObj);
        
        SetButtonSprites(buttonObj, normalSprite, pressedSprite);
        
        Button button = buttonObj.transform.Find("Button").GetComponent<Button>();
        button.onClick.AddListener(() => OnButtonClick(buttonID));

        Text descriptionText = buttonObj.transform.Find("Text").GetComponent<Text>();
        descriptionText.text = LocalizationManager.Instance.GetString(description);
        descriptionText.font = LocalizationManager.Instance.GetCurrentFontFamily();

        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        buttonObj.GetComponent<RectTransform>().SetParent(scrollViewContent, false);

        return buttonObj;
    }

    private void SetButtonSprites(GameObject btnObj, Sprite normalSprite, Sprite pressedSprite)
    {
        Button button = btnObj.transform.Find("Button").GetComponent<Button>();
        Image image = button.transform.Find("Image").GetComponent<Image>();
        
        // SpriteState is a struct, so it is copied, edited and assigned back for the change to
        // take effect.
        SpriteState ss = button.spriteState;
        ss.pressedSprite = pressedSprite;
        button.spriteState = ss;
        
        image.sprite = normalSprite;
    }

    /// <summary>
    /// Swaps the option list for the language list and shows the back button instead of the flag
    /// button.
    /// </summary>
    public void ShowLanguageMenu()
    {
        scrollView.SetActive(false);
        languageMenu.SetActive(true);
        backButton.SetActive(true);
        flagButton.SetActive(false);
        titleText.text = LocalizationManager.Instance.GetString("language");
    }

    public void HideLanguageMenu()
    {
        scrollView.SetActive(true);
        languageMenu.SetActive(false);
        backButton.SetActive(false);
        flagButton.SetActive(true);
        titleText.text = LocalizationManager.Instance.GetString("settings");
    }

    public void ChangeLanguage(int languageIndex)
    {
        // Accepts indices 1 to 15 only; anything else logs an error and falls back to English.
        if(languageIndex < 1 || languageIndex > 15)
        {
            Debug.LogError("Unsupported language index given.");
            languageIndex = (int)LocalizationManager.Languages.EN;
        }
        GameManager.Instance.PlayerData.currentLanguage = languageIndex;
        GameManager.Instance.SaveGame();
        // The language loads by enum name, then the Menu scene reloads.
        LocalizationManager.Instance.LoadLanguage(((LocalizationManager.Languages)languageIndex).ToString());
        SceneController.Instance.LoadScene("Menu");
    }

    public void OnButtonClick(int buttonID)
    {
        Debug.Log("Clicked " + buttonID);
        switch(buttonID)
        {
            case 0 : //muteMusic
                ToggleSetting("MusicEnabled", buttonID);
                // The stored value is read back after toggling, so the audio state always matches
                // what was saved.
                int check0 = PlayerPrefs.GetInt("MusicEnabled");
                if (check0 == 1)
                {
                    AudioManager.Instance.UnMuteMusic();
                }
                else
                {
                    AudioManager.Instance.MuteMusic();
                }
                break;
            case 1 : //muteSoundFX
                ToggleSetting("SoundFXEnabled", buttonID);
                int check = PlayerPrefs.GetInt("SoundFXEnabled");
                if (check == 1)
                {
                    AudioManager.Instance.UnMuteFX();
                }
                else
                {
                    AudioManager.Instance.MuteFX();
                }
                break;
            case 2:// Continous Match Options
                ToggleSetting("ContinousMatchesEnabled", buttonID);
                break;
            case 3:// Special Balls Options
                ToggleSetting("SpecialBallsEnabled", buttonID);
                break;
            case 4:
                ToggleSetting("UseNotifications", buttonID);
                break;
            // Id 99 restores earlier purchases through the IAP manager.
            case 99: //restoreTransactions
                NewIAPSetup.IAPManager.Instance.RestoreTransactions();
                break;
            default:
                break;
        }
    }
    
    void SetDefaultToggleValue(string key, int defaultValue)
    {
        PlayerPrefs.SetInt(key, defaultValue);
    }

    /// <summary>
    /// Negates the stored value, so 1 becomes -1 and -1 becomes 1; only 1 counts as enabled. The id
    /// selects which row's sprites change.
    /// </summary>
    void ToggleSetting(string key, int buttonID)
    {
        int settingValue = PlayerPrefs.GetInt(key);
        settingValue = settingValue == 1 ? -1 : 1;
        PlayerPrefs.SetInt(key, settingValue);
        if (settingValue == 1)
        {
            SetButtonSprites(_settingsButtons[buttonID], _enabledUP, _enabledDown);
        }
        else
        {
            SetButtonSprites(_settingsButtons[buttonID], _disabledUp,  _disabledDown);
        }
    }

    /// <summary>
    /// Shows or hides the version and player id texts together.
    /// </summary>
    public void OnClickInfoButton()
    {
        if (_showingInfoTexts)
        {
            versionText.SetActive(false);
            playfabIDText.SetActive(false);
            _showingInfoTexts = false;
        }
        else
        {
            versionText.SetActive(true);
            playfabIDText.SetActive(true);
            _showingInfoTexts = true;
        }
    }

    public void Update()
    {
        // Polled every frame, so the sign-out button tracks the authentication state.
        if (Social.localUser.authenticated)
        {
            LogoutSocial.gameObject.SetActive(true);
        }

        else
        {
            LogoutSocial.gameObject.SetActive(false);
        }

        // A vertical normalized position of 0 is the bottom of a ScrollRect, so the arrow hides
        // within the last tenth of the scroll range.
        if (sv.normalizedPosition.y <= 0.1f)
        {
            downArrow.SetActive(false);
        }
        else
        {
            downArrow.SetActive(true);
        }
    }

    public void OnClickLogoutSocial()
    {
        LogoutSocial.SetActive(false);
        // Signs out of Play Games, then clears askLogin and saves it.
        PlayGamesPlatform.Instance.SignOut();
        GameManager.Instance.PlayerData.askLogin = false;
        GameManager.Instance.SaveGame();
    }

    public void OnClickDataRequests()
    {
        // Opens the data-request dialog from the dialog manager.
        DataRequestDialog requestDialog = DialogManager.Instance.GetDialog<DataRequestDialog>();
        requestDialog.Show();
    }

    public void OnClickPrivacy()
    {
        // Opens the privacy policy document in the device's browser.
        Application.OpenURL("http://www.publisher.example/pdf/privacy_policy.pdf");
    }
    
    public void OnClickDownArrow()
    {
        Vector2 normal = sv.normalizedPosition;
        // Each press scrolls down by 0.4 of the range, e.g. from 1.0 to 0.6.
        sv.normalizedPosition = new Vector2(normal.x, normal.y -= 0.4f);
    }
}
