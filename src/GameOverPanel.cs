/*
 * Shows the player's coin count each time the panel is enabled, and on disable hides the shine and
 * button panel and parks the panel below its parent. Back and retry pass through to the nearest
 * parent GameUI, except in FootballKoth mode while any challenge award is still pending. Replay
 * goes to the BaseScene found by name. UseButtonLayout moves the five buttons to the child
 * positions of one of three layout objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
    private static int adCounter = 2;

    public GameObject NoTicketsPrefab;
    public GameObject PopUpPrefab;
    public GameObject WarningPopupPrefab;

    private Text coinCountLabel;


    public GameObject buttonSetupObj;
    public GameObject buttonBackObj;
    public GameObject buttonBackMissionCompleteObj;
    public GameObject coinCountObj;
    public GameObject buttonPanelObj;
    public GameObject shineObj;

    public GameObject skipButton;
    public GameObject retryButton;
    public GameObject watchReplayButton;

    public GameObject ButtonLayout1;
    public GameObject ButtonLayout2;
    public GameObject ButtonLayout3;


    public Text infoText;

    private Popup AdSkipPop;
    private Popup NoTicketsPop;
    public Popup activePopup;


    void Awake()
    {
        // Unity runs Awake before the first OnEnable, so this label is ready when OnEnable writes
        // the coin count to it.
        coinCountLabel = coinCountObj.GetComponent<Text>();

        shineObj.SetActive(false);
        buttonPanelObj.SetActive(false);
    }

    void Update()
    {
        // Keeps the back button's Animator flag Pulse set on every frame, for as long as this
        // component is enabled.
        buttonBackObj.GetComponent<Animator>().SetBool("Pulse", true);
    }

    void OnEnable()
    {
        // Read fresh on each showing, so the label matches the coins at that moment rather than at
        // load.
        coinCountLabel.text = GameManager.Instance.PlayerData.coins.ToString();
        infoText.text = string.Empty;
    }

    void OnDisable()
    {
        shineObj.SetActive(false);
        buttonPanelObj.SetActive(false);

        RectTransform rt = buttonPanelObj.GetComponent<RectTransform>();

        // Anchors from y -1 to 0 at full width put the panel one full parent height below its
        // parent, and it stays there until it is next moved.
        rt.anchorMin = new Vector2(0, -1);
        rt.anchorMax = new Vector2(1, 0);
    }

   

    // Click handlers

    public void OnClickBack()
    {
        // Don't allow the player to exit the game if we have pending reward to give!
        if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth)
        {
            // Any one of the three pending award flags blocks leaving; outside FootballKoth these
            // flags are never checked.
            if (GameManager.Instance.kothChallengeManager.AwardCoins ||
                GameManager.Instance.kothChallengeManager.AwardTickets ||
                GameManager.Instance.kothChallengeManager.AwardUpgradePoints)
            {
                return;
            }
        }

        // The nearest GameUI up the hierarchy does the actual leaving.
        this.GetComponentInParent<GameUI>().OnClickBack();
    }

    public void OnClickWatchReplay()
    {
        Debug.Log("watch replay clicked");

        // The scene manager object is looked up by name on every click and must exist with a
        // BaseScene component.
        BaseScene baseScene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        baseScene.PlayReplay();
    }

    public void OnClickRetry()
    {
        // Don't allow the player to retry the game if we have pending reward to give!
        if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballKoth)
        {
            // Same guard as in OnClickBack: the click does nothing while any award is pending.
            if (GameManager.Instance.kothChallengeManager.AwardCoins ||
                GameManager.Instance.kothChallengeManager.AwardTickets ||
                GameManager.Instance.kothChallengeManager.AwardUpgradePoints)
            {
                return;
            }
        }

        this.GetComponentInParent<GameUI>().OnClickRetry();
    }

    public void UseButtonLayout(int n)
    {
        // Stays null for any n other than 1, 2 or 3, which then only logs a message.
        GameObject ButtonLayout = null;

        if (n == 1)
            ButtonLayout = ButtonLayout1;
        else if (n == 2)
            ButtonLayout = ButtonLayout2;
        else if (n == 3)
            ButtonLayout = ButtonLayout3;

        if (ButtonLayout != null)
        {
            // A layout's children 0 to 4 give, in order, the positions for setup, skip, retry,
            // back and replay, so each layout needs at least five children.
            buttonSetupObj.transform.position = ButtonLayout.transform.GetChild(0).position;
            skipButton.transform.position = ButtonLayout.transform.GetChild(1).position;
            retryButton.transform.position = ButtonLayout.transform.GetChild(2).position;
            buttonBackObj.transform.position = ButtonLayout.transform.GetChild(3).position;
            watchReplayButton.transform.position = ButtonLayout.transform.GetChild(4).position;
        }
        else
        {
            Debug.Log("No button layout for " + n);
        }

    }
}
