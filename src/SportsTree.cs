/*
 * Runs a pannable, zoomable mission tree whose progress is stored in the GameManager's PlayerData
 * dictionaries: node, mission and reward states, plus the last selected node per tree. Show
 * rebuilds each node's visual state from the saved one, finishes any mission reported as played,
 * draws static edges, wires the node buttons and pans to the last selected node, where a
 * just-finished node gets its outgoing edges animated. Clicking a node pans and zooms toward it
 * and opens a mission popup whose play and unlock actions are rebuilt for that node; reward nodes
 * are claimed instead. Every step is gated by the first-time-flow counter gamePhase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Traversals start from root and follow NextNodes. PreviousNodes must be filled, for example
/// through InitPrevNodes, before CanGetReward and TryToFinishMission run, because both read it.
/// </summary>
public class SportsTree : MonoBehaviour
{
    [Header("Data Settings")]
    [SerializeField]
    private Utils.SpecialEventType eType;
    [SerializeField]
    private Utils.SportsType sType;
    [SerializeField]
    private SportsNode rootTemplate;
    [SerializeField]
    private SportsNode rewardNodeTemplate;
    /// <summary>
    /// Entry node of the graph that every recursive walk here starts from. The two templates above
    /// are only exposed through properties.
    /// </summary>
    [SerializeField]
    private SportsNode root;

    [Header("Draw Settings")]
    [SerializeField]
    private ScrollRect scrollRect;
    /// <summary>
    /// Acts as a template: each background edge is a clone parented next to it. A parent with more
    /// than one child therefore means the edges were already drawn, which Show checks.
    /// </summary>
    [SerializeField]
    private LineRenderer EdgeRendererBackground;
    /// <summary>
    /// Template for coloured edges, both the static ones leaving Done nodes and the animated ones
    /// grown by AnimateLine.
    /// </summary>
    [SerializeField]
    private LineRenderer EdgeRendererColored;
    [SerializeField]
    private AnimationCurve MissionPopupAppearCurve;
    /// <summary>
    /// A copy is instantiated for each animated line, follows the growing tip, and is destroyed
    /// when the line completes.
    /// </summary>
    [SerializeField]
    private GameObject WeldingSpotObject;
    /// <summary>
    /// Its x position, converted into the parent's space, is where a selected node ends up
    /// horizontally after OnClickNode pans to it.
    /// </summary>
    [SerializeField]
    private Transform nodeZoomLocation;
    [SerializeField]
    private Sprite Header;

    [Header("Interaction")]
    [SerializeField]
    private GameObject missionPopup;
    [SerializeField]
    private GameObject missionTooltip;
    [SerializeField]
    private GameObject nextMissionButton;
    [SerializeField]
    private GameObject playButton;
    [SerializeField]
    private GameObject unlockButton;
    [SerializeField]
    private Text unlockCost;
    /// <summary>
    /// Enabled only while the mission popup is open, so a background click can close it.
    /// </summary>
    [SerializeField]
    private Button backgroundButton;

    /// <summary>
    /// True while a CenterToTarget loop is running and has not yet reported reaching its target.
    /// </summary>
    private bool movingToSomewhere;
    private ProgressionBackground background;
    /// <summary>
    /// Number of AnimateLine coroutines still running from the last DrawEdgesForFinished call.
    /// Vertical scrolling is restored when it drops to zero.
    /// </summary>
    private int startedLineAnimations;
    /// <summary>
    /// Each CenterToTarget increments this and keeps its own copy. An older loop whose copy no
    /// longer matches stops and reports cancellation, so only the newest pan moves the content.
    /// </summary>
    private int coroutineNumber;
    /// <summary>
    /// Node whose popup is open or opening, or null when nothing is selected. ShowButtons and the
    /// background-click handlers read it.
    /// </summary>
    private SportsNode SelectedNode;
    /// <summary>
    /// Last scale requested from Zooming. It starts at 0, so the first request always runs, and a
    /// newer request makes an older Zooming loop stop.
    /// </summary>
    private float ZoomTarget;
    /// <summary>
    /// Bounds of the node positions in world space, filled by CalculateSize and UpdateSizes.
    /// </summary>
    private float maxX;
    private float minX;
    private float maxY;
    private float minY;
    /// <summary>
    /// Holds the car selection popup while it is open; it is cleared on close or on a confirmed
    /// start.
    /// </summary>
    private Popup carselectionpopup;

    [SerializeField]
    private EdgeDrawStyle EdgeDrawMode = EdgeDrawStyle.Direct;
    [SerializeField]
    private Color MissionPopupColor = Color.white;

    private int nodeThatWasFinished = -1;
    /// <summary>
    /// Last gamePhase that CheckFTF acted on. The value -1 forces it to act on its first pass.
    /// </summary>
    private int treeGamePhase = -1;

    /// <summary>
    /// Button actions report success as a bool, but the listeners that SetupButtons adds discard
    /// the result.
    /// </summary>
    public delegate bool ButtonDelegate();

    /// <summary>
    /// Invoked by AnimateLine once the line has reached its end.
    /// </summary>
    public delegate void LineReachedNode();

    /// <summary>
    /// Chooses how DrawBackgroundEdges and DrawUnlockedEdges draw edges; none draws nothing.
    /// </summary>
    private enum EdgeDrawStyle
    {
        none = 0,
        Direct = 1,
        Diagonal = 2
    }

    public Utils.SpecialEventType EType
    {
        get { return eType; }
    }

    public Utils.SportsType SType
    {
        get { return sType; }
    }

    public SportsNode RewardNodeTemplate
    {
        get { return rewardNodeTemplate; }
    }

    public SportsNode RootTemplate
    {
        get { return rootTemplate; }
    }

    public SportsNode Root
    {
        get { return root; }
    }

    public ScrollRect ScrollRect
    {
        get { return scrollRect; }
        set { scrollRect = value; }
    }

    public Transform NodeZoomLocation
    {
        get { return nodeZoomLocation; }
        set { nodeZoomLocation = value; }
    }

    public GameObject MissionPopup
    {
        get { return missionPopup; }
        set { missionPopup = value; }
    }

    public GameObject MissionTooltip
    {
        get { return missionTooltip; }
        set { missionTooltip = value; }
    }

    public GameObject NextMissionButton
    {
        get { return nextMissionButton; }
        set { nextMissionButton = value; }
    }

    public GameObject PlayButton
    {
        get { return playButton; }
        set { playButton = value; }
    }

    public GameObject UnlockButton
    {
        get { return unlockButton; }
        set { unlockButton = value; }
    }

    public Text UnlockCost
    {
        get { return unlockCost; }
        set { unlockCost = value; }
    }

    public Button BackgroundButton
    {
        get { return backgroundButton; }
        set { backgroundButton = value; }
    }

    public bool MovingToSomewhere
    {
        get { return movingToSomewhere; }
    }

    public Popup Carselectionpopup
    {
        get { return carselectionpopup; }
        set { carselectionpopup = value; }
    }

    /// <summary>
    /// Closes an open mission popup without animation so the tree reopens in a neutral state.
    /// SelectedNode is non-null whenever the popup is active, because OnClickNode assigns it before
    /// the popup can show.
    /// </summary>
    private void OnDisable()
    {
        if (missionPopup.activeInHierarchy)
        {
            SetMissionPopupActive(false);
            backgroundButton.enabled = false;
            SelectedNode.SetHighlight(false);
            scrollRect.vertical = true;
            // ShowButtons(false) runs while the node is still selected. The final
            // ShowButtons(true), after the node is cleared, hides all three buttons.
            ShowButtons(false);
            SelectedNode = null;
            ShowButtons(true);
        }
        // A normalized vertical value of 0 is the bottom and a horizontal value of 0.5 is the
        // centre.
        scrollRect.verticalNormalizedPosition = 0f;
        scrollRect.horizontalNormalizedPosition = 0.5f;
    }

    /// <summary>
    /// Called each time the tree is opened. bg is the backdrop and is initialised against the
    /// parent's ScrollRect. Vertical scrolling stays off until the initial pan's callback turns it
    /// back on.
    /// </summary>
    public void Show(ProgressionBackground bg)
    {
        scrollRect.vertical = false;
        // Makes this object the content that the ScrollRect moves.
        scrollRect.content = gameObject.GetComponent<RectTransform>();
        transform.localPosition = new Vector3(0f, 0f, 0f);
        scrollRect.verticalNormalizedPosition = 0f;
        background = bg;
        background.InitProgressionBackground(transform.parent.GetComponent<ScrollRect>());
        // Must run before edge drawing. It can finish played missions through TryToFinishMission,
        // which persists Done states and sets finishedNode, and DrawUnlockedEdges reads both.
        InitializeNodes(Root);
        // When the template is the only child, this is the first Show; later calls keep the clones
        // already drawn.
        if (EdgeRendererBackground.transform.parent.childCount <= 1)
        {
            DrawBackgroundEdges();
        }
        SingletonBase<GameManager>.Instance.SaveGame();
        // TryToFinishMission filled this list during InitializeNodes only so those nodes stay
        // visually Locked until their edge animation arrives. Clearing it here limits its effect
        // to the pass that just ran.
        SingletonBase<GameManager>.Instance.unlockableNodes.Clear();
        if (EdgeRendererColored.transform.parent.childCount <= 1)
        {
            DrawUnlockedEdges();
        }
        // Rebinds every node button. SetupButtonsForNodes removes old listeners first, so repeated
        // Show calls do not stack handlers.
        SetupButtonsForNodes(Root);
        backgroundButton.enabled = false;
        nextMissionButton.GetComponent<Button>().onClick.AddListener(() => OnNextMissionClicked());
        // Pans to the last selected node, or to root by default. CenterSelf forwards both finished
        // and cancelled events, so this callback always runs. It animates the just-finished node's
        // edges, restores scrolling and clears finishedNode so the animation does not repeat on
        // the next Show.
        CenterSelf(GetLastSelectedNode(), () =>
        {
            if (SingletonBase<GameManager>.Instance.finishedNode >= 0)
            {
                CheckForRecentlyFinishedNode(SingletonBase<GameManager>.Instance.finishedNode, Root);
            }
            scrollRect.vertical = true;
            SingletonBase<GameManager>.Instance.finishedNode = -1;
            return false;
        });
        // Polls gamePhase every frame until it reaches 6 and applies tutorial steps as the phase
        // changes.
        StartCoroutine(CheckFTF());
        // Initial tutorial highlight by phase: below 3 on root, at 5 on the first Unlockable node
        // (or root if none), at 6 on the last selected node. SetMissionPopupActive(false) applies
        // the same mapping.
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 3)
        {
            SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
            SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(root.gameObject, new Vector2(-1f, 0f), 10f);
        }
        else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
        {
            SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
            SportsNode firstUnlockable = GetFirstUnlockable(root);
            if (firstUnlockable != null)
            {
                SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(firstUnlockable.gameObject, new Vector2(-1f, 0f), 10f);
            }
            else
            {
                SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(root.gameObject, new Vector2(-1f, 0f), 10f);
            }
        }
        else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 6)
        {
            SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
            // The LastSelectedNode entry for activeTree exists here because GetLastSelectedNode,
            // called for CenterSelf above, adds it when missing.
            SportsNode lastSelected = FindNode(root, SingletonBase<GameManager>.Instance.PlayerData.LastSelectedNode[SingletonBase<GameManager>.Instance.activeTree], false);
            SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(lastSelected.gameObject, new Vector2(-1f, 0f), 10f);
        }
    }

    /// <summary>
    /// Fills each node's PreviousNodes by walking NextNodes from node. The Contains check stops a
    /// node with several parents, or repeated calls, from collecting duplicates. A node reachable
    /// along several paths is revisited once per path.
    /// </summary>
    public void InitPrevNodes(SportsNode node)
    {
        foreach (SportsNode next in node.NextNodes)
        {
            if (!next.PreviousNodes.Contains(node))
            {
                next.PreviousNodes.Add(node);
            }
            InitPrevNodes(next);
        }
    }

    /// <summary>
    /// Depth-first preorder search from node, returning the first match or null. When isMission is
    /// true it compares DataId; otherwise it compares NodeID. The two branches differ only in that
    /// comparison.
    /// </summary>
    private SportsNode FindNode(SportsNode node, int nodeID, bool isMission = false)
    {
        if (isMission)
        {
            if (node.DataId == nodeID)
            {
                return node;
            }
            foreach (SportsNode next in node.NextNodes)
            {
                SportsNode found = FindNode(next, nodeID, true);
                if (found != null)
                {
                    return found;
                }
            }
        }
        else
        {
            if (node.NodeID == nodeID)
            {
                return node;
            }
            foreach (SportsNode next in node.NextNodes)
            {
                SportsNode found = FindNode(next, nodeID, false);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Pans to the node with nodeID at zoom 0.75, or to Root if no node matches. The offset's x
    /// equals the node's own x, so x cancels out. For a node at local (200, 400), newP is (0,
    /// -337.5), which places the node at (0, -37.5) in the parent. delToCallAfter runs on both
    /// finished and cancelled events, and its result is ignored.
    /// </summary>
    public void CenterSelf(int nodeID, ButtonDelegate delToCallAfter = null)
    {
        SportsNode target = FindNode(Root, nodeID, false);
        if (target == null)
        {
            target = Root;
        }
        StartCoroutine(CenterToTarget(target.transform.localPosition, new Vector3(target.transform.localPosition.x, -50f, 0f), 0.75f, type =>
        {
            if (delToCallAfter != null)
            {
                delToCallAfter();
            }
        }));
    }

    /// <summary>
    /// Handles a node press in order: the tutorial gate, reward claiming, a debug shortcut for
    /// re-clicking the selected node, then selection, panning, and building the popup and its
    /// button actions.
    /// </summary>
    public void OnClickNode(SportsNode NodeThatWasClicked)
    {
        bool allowed = true;
        // Gate by phase: 1–4 allow only root; 5 allows only the first Unlockable node, or root if
        // there is none; 0, 6 and negative phases fall through to the last-selected-node check;
        // 7–8 allow nothing; 9 and up allow any node. For example, in phase 3 clicking a child of
        // root calls SelectNotAllowed.
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase >= 1 && SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 5)
        {
            if (NodeThatWasClicked.NodeID != root.NodeID)
            {
                allowed = false;
            }
        }
        else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
        {
            SportsNode firstUnlockable = GetFirstUnlockable(root);
            if (firstUnlockable != null)
            {
                if (firstUnlockable.NodeID != NodeThatWasClicked.NodeID)
                {
                    allowed = false;
                }
            }
            else if (NodeThatWasClicked.NodeID != root.NodeID)
            {
                allowed = false;
            }
        }
        else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 7)
        {
            if (FindNode(root, SingletonBase<GameManager>.Instance.PlayerData.LastSelectedNode[SingletonBase<GameManager>.Instance.activeTree], false).NodeID != NodeThatWasClicked.NodeID)
            {
                allowed = false;
            }
        }
        else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 9)
        {
            allowed = false;
        }

        if (!allowed)
        {
            NodeThatWasClicked.SelectNotAllowed();
            return;
        }

        // Reward nodes never open the popup. They are claimed when CanGetReward allows it;
        // otherwise the click does nothing.
        if (GetNodeType(NodeThatWasClicked) == Serializer.TreeNodeDataObject.NodeType.RewardNode)
        {
            if (CanGetReward(NodeThatWasClicked))
            {
                // If another node is selected, its popup is closed and the view zooms out first;
                // the claim runs only after that pan finishes.
                if (SelectedNode != null)
                {
                    OnClickBackgroundWithDel(() =>
                    {
                        ClaimReward(NodeThatWasClicked);
                        return true;
                    });
                }
                else
                {
                    // With nothing selected, the view pans to the reward at zoom 1 and claims only
                    // on AnimationFinished, so a cancelled pan claims nothing.
                    StartCoroutine(CenterToTarget(NodeThatWasClicked.transform.localPosition, new Vector3(NodeThatWasClicked.transform.localPosition.x, -50f, 0f), 1f, type =>
                    {
                        if (type == DDAnimator.AnimationEventType.AnimationFinished)
                        {
                            ClaimReward(NodeThatWasClicked);
                        }
                    }));
                }
            }
            return;
        }

        // Re-clicking the selected node does nothing in release builds. Debug builds treat it as a
        // completed play of an Unlocked mission: the mission is marked Played, TryToFinishMission
        // persists Done and promotes the next nodes, and the visual status is kept Unlocked so
        // NodeIsDone passes its guard and animates the edges.
        if (SelectedNode == NodeThatWasClicked)
        {
            if (Debug.isDebugBuild)
            {
                Serializer.TreeNodeDataObject.NodeStateEnum state = GetNodeState(NodeThatWasClicked);
                if (state == Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked)
                {
                    SetMissionState(NodeThatWasClicked.DataId, Serializer.MissionDataObject.MissionStateEnum.Played);
                    TryToFinishMission(NodeThatWasClicked.DataId);
                    NodeThatWasClicked.Status = Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked;
                    DrawEdgesForFinished(EdgeRendererColored, NodeThatWasClicked);
                    NodeIsDone(NodeThatWasClicked);
                }
            }
            return;
        }

        if (SelectedNode != null)
        {
            SelectedNode.SetHighlight(false);
        }
        // Switches the highlight before the pan so the new node is marked at once.
        SelectedNode = NodeThatWasClicked;
        SelectedNode.SetHighlight(true);
        // The popup and all action buttons stay hidden during the pan and are shown once it
        // finishes.
        SetMissionPopupActive(false);
        ShowButtons(true);
        // At zoom 1 the offset x is nodeZoomLocation's x in the parent's space, so the node lands
        // at that x with y 0 in the parent.
        StartCoroutine(CenterToTarget(NodeThatWasClicked.transform.localPosition, new Vector3(transform.parent.InverseTransformPoint(nodeZoomLocation.position).x, 0f, 0f), 1f, type =>
        {
            if (type == DDAnimator.AnimationEventType.AnimationFinished)
            {
                // When the pan finishes, the popup is shown, the background button is enabled to
                // close it, the buttons matching the node's status appear, and the popup scales in
                // before PopupIsShown runs.
                SetMissionPopupActive(true);
                backgroundButton.enabled = true;
                ShowButtons(false);
                DDBasicAnimations.SimpleTransformScaling(missionPopup.transform, 0.25f, null, scaleEvent => PopupIsShown(NodeThatWasClicked));
            }
        }));

        // The delegates below capture NodeThatWasClicked. They are bound to the buttons by
        // SetupButtons at the end of this method and only run on a later button press.
        int missionId = NodeThatWasClicked.DataId;
        ButtonDelegate playDelegate = null;
        ButtonDelegate unlockDelegate = null;
        Serializer.TreeNodeDataObject.NodeStateEnum nodeState = GetNodeState(NodeThatWasClicked);
        // Locked nodes get neither delegate, so SetupButtons leaves both buttons without
        // listeners.
        if (nodeState != Serializer.TreeNodeDataObject.NodeStateEnum.Locked)
        {
            if (nodeState == Serializer.TreeNodeDataObject.NodeStateEnum.Unlockable)
            {
                // Spends NodeCost tickets. On success the node advances visually, Unlocked is
                // persisted and it becomes the last selected node.
                unlockDelegate = () =>
                {
                    if (SingletonBase<TicketManager>.Instance.UseTickets(NodeThatWasClicked.NodeCost))
                    {
                        NodeThatWasClicked.Advance(false);
                        NodeThatWasClicked.NowUnlocked();
                        ShowButtons(false);
                        SetLastSelectedNode(NodeThatWasClicked);
                        SetNodeState(NodeThatWasClicked, Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked);
                        // Tutorial step: unlocking during phase 5 moves to phase 6 and points the
                        // highlight at the play button.
                        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
                        {
                            SingletonBase<GameManager>.Instance.PlayerData.gamePhase++;
                            SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
                            SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                            SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(playButton);
                        }
                        SingletonBase<GameManager>.Instance.SaveGame();
                        return true;
                    }

                    // Reached when UseTickets fails. Opens the in-app purchase popup offering a
                    // ticket refill. Its first callback only closes the popup; the second also
                    // records the purchase start. Opening the popup is logged as well, and the
                    // delegate returns false.
                    MenuHandler menuHandler = Object.FindObjectOfType<MenuHandler>();
                    Popup pop = menuHandler.GetPopup(Utils.Popups.Iap);
                    string title = SingletonBase<LocalizationManager>.Instance.GetString("iap_ticket_refill");
                    string description = SingletonBase<LocalizationManager>.Instance.GetString("iap_ticket_refill_desc");
                    SKUEnum sku = SKUEnum.sku_refresh_tickets;
                    string price = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(sku.ToString());
                    pop.Init(title, description, price, string.Empty, string.Empty, null, default(Vector2), () =>
                    {
                        pop.Hide();
                    }, () =>
                    {
                        pop.Hide();
                        DDSportsEventManager.AddSportsEvent(DDSportsEvents.BuyItem, new string[] { SKUEnum.sku_refresh_tickets.ToString(), "SportsTree" });
                        SingletonBase<AnalyticsManager>.Instance.LogEventProduct("SportsTree", AnalyticsManager.ProductStateEnum.PurchaseStarted, SKUEnum.sku_refresh_tickets.ToString());
                    }, -1f);
                    menuHandler.ShowPopup(pop, false);
                    SingletonBase<AnalyticsManager>.Instance.LogEventProduct("SportsTree", AnalyticsManager.ProductStateEnum.PurchaseOpened, SKUEnum.sku_refresh_tickets.ToString());
                    return false;
                };
            }
            // A play delegate is built for every non-Locked node, including Unlockable ones, whose
            // play button ShowButtons keeps hidden.
            playDelegate = () =>
            {
                // Loads the mission to look for a CarsForP1 setting. If one exists, the mission
                // fixes the car and no car choice is offered.
                SportsMissionTemplate missionToPlay = SingletonBase<NewSportsMissionManager>.Instance.LoadMission(NodeThatWasClicked.DataId);
                bool hasFixedCar = false;
                foreach (SportsMissionSetting setting in missionToPlay.MissionSettings)
                {
                    if (setting.GetMissionSettingType == SportsMissionSettingType.CarsForP1)
                    {
                        hasFixedCar = true;
                        break;
                    }
                }
                if (hasFixedCar)
                {
                    // In all three start paths, starting from phase 6 with a visually Unlocked
                    // node advances to phase 7, logs the step and saves.
                    if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 6 && NodeThatWasClicked.Status == Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked)
                    {
                        SingletonBase<GameManager>.Instance.PlayerData.gamePhase += 1;
                        SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
                        SingletonBase<GameManager>.Instance.SaveGame();
                    }
                    // Start sequence shared by all paths: set the game mode, load the Game scene,
                    // set activeScene, and remember the node and the mission id.
                    SingletonBase<GameManager>.Instance.matchSettings.gameMode = Utils.GameMode.FootballMission;
                    SingletonBase<SceneController>.Instance.LoadScene("Game");
                    SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
                    SetLastSelectedNode(NodeThatWasClicked);
                    SingletonBase<GameManager>.Instance.missionThatWasPlayed = NodeThatWasClicked.DataId;
                    return true;
                }
                // A player with exactly one open car starts at once with p1Car set to 0.
                if (SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Count == 1)
                {
                    if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 6 && NodeThatWasClicked.Status == Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked)
                    {
                        SingletonBase<GameManager>.Instance.PlayerData.gamePhase += 1;
                        SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
                        SingletonBase<GameManager>.Instance.SaveGame();
                    }
                    SingletonBase<GameManager>.Instance.matchSettings.gameMode = Utils.GameMode.FootballMission;
                    SingletonBase<SceneController>.Instance.LoadScene("Game");
                    SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
                    SingletonBase<GameManager>.Instance.matchSettings.p1Car = 0;
                    SetLastSelectedNode(NodeThatWasClicked);
                    SingletonBase<GameManager>.Instance.missionThatWasPlayed = NodeThatWasClicked.DataId;
                    return true;
                }
                // Otherwise the car selection popup opens. onConfirm starts only if the chosen
                // p1Car is in openCarIds or is 0; any other choice does nothing and the popup
                // stays open.
                MenuHandler menuHandler = Object.FindObjectOfType<MenuHandler>();
                carselectionpopup = menuHandler.GetPopup(Utils.Popups.CharacterSelect);
                Popup.BtnDelegate onClose = () =>
                {
                    carselectionpopup.Hide();
                    carselectionpopup = null;
                };
                Popup.BtnDelegate onConfirm = () =>
                {
                    if (SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(SingletonBase<GameManager>.Instance.matchSettings.p1Car) || SingletonBase<GameManager>.Instance.matchSettings.p1Car == 0)
                    {
                        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 6 && NodeThatWasClicked.Status == Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked)
                        {
                            SingletonBase<GameManager>.Instance.PlayerData.gamePhase++;
                            SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
                            SingletonBase<GameManager>.Instance.SaveGame();
                        }
                        carselectionpopup = null;
                        SingletonBase<GameManager>.Instance.matchSettings.gameMode = Utils.GameMode.FootballMission;
                        SingletonBase<SceneController>.Instance.LoadScene("Game");
                        SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
                        SetLastSelectedNode(NodeThatWasClicked);
                        SingletonBase<GameManager>.Instance.missionThatWasPlayed = NodeThatWasClicked.DataId;
                    }
                };
                carselectionpopup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), onClose, onConfirm, -1f);
                menuHandler.ShowPopup(carselectionpopup, false);
                return true;
            };
        }

        SportsMissionTemplate mission = SingletonBase<NewSportsMissionManager>.Instance.GetMission(missionId);
        unlockCost.text = NodeThatWasClicked.NodeCost.ToString();
        string missionName = SingletonBase<LocalizationManager>.Instance.GetString(mission.MissionName);
        // Debug builds prefix the title with the node id, as in "12 : name".
        string popupTitle = Debug.isDebugBuild ? NodeThatWasClicked.NodeID.ToString() + " : " + missionName : missionName;
        missionPopup.GetComponent<NewProgressionMissionPopup>().Initialize(MissionPopupColor, null, popupTitle, SingletonBase<LocalizationManager>.Instance.GetString(mission.MissionDescrption), null, Header, NodeThatWasClicked.NodeCost, NodeThatWasClicked.DataId);
        // SetupButtons also makes both buttons interactable again, undoing the play button being
        // disabled by PopupIsShown during phase 5.
        SetupButtons(playDelegate, unlockDelegate);
        // Clears any tutorial highlight; PopupIsShown sets a new one once the popup has opened.
        SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
        // Vertical scrolling stays off while a node is selected; it comes back when the popup
        // closes and the zoom-out finishes.
        scrollRect.vertical = false;
    }

    /// <summary>
    /// Runs after the popup has scaled in. Phase 1 moves to 2, and the phase-2 check then
    /// highlights play in the same call.
    /// </summary>
    private void PopupIsShown(SportsNode NodeThatWasClicked)
    {
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 1)
        {
            SingletonBase<GameManager>.Instance.PlayerData.gamePhase++;
            SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
            SingletonBase<GameManager>.Instance.SaveGame();
        }
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 2)
        {
            SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(playButton);
        }
        // In phase 5, an Unlockable node points the highlight at unlock. Any other node gets its
        // play button disabled, so the player has to unlock before playing.
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5 && NodeThatWasClicked.Status == Serializer.TreeNodeDataObject.NodeStateEnum.Unlockable)
        {
            SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
            SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(unlockButton);
        }
        else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
        {
            playButton.GetComponent<Button>().interactable = false;
        }
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 6 && NodeThatWasClicked.Status == Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked)
        {
            SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
            SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(playButton);
        }
    }

    /// <summary>
    /// Persists Claimed and Done before the animation, so a second click already fails
    /// CanGetReward. Rewards are granted and their popups shown only inside the NowFinished
    /// callback.
    /// </summary>
    private void ClaimReward(SportsNode node)
    {
        SetRewardState(node.DataId, Serializer.RewardDataObject.RewardStateEnum.Claimed);
        SetNodeState(node, Serializer.TreeNodeDataObject.NodeStateEnum.Done);
        node.Advance(false);
        node.NowFinished(() =>
        {
            foreach (SportsNodeReward reward in node.Rewards)
            {
                RewardPlayerWith(reward, node);
            }
            ShowRewardedPopup(node.Rewards);
        });
    }

    /// <summary>
    /// Shows one popup per reward. Only coin rewards show a dialog, and closing it fires a
    /// Feel_Good sports event.
    /// </summary>
    private void ShowRewardedPopup(List<SportsNodeReward> rewards)
    {
        foreach (SportsNodeReward reward in rewards)
        {
            switch (reward.RType)
            {
                case SportsNodeReward.RewardType.Coins:
                    CoinsPurchasedDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<CoinsPurchasedDialog>();
                    dialog.Show(reward.Amount, () =>
                    {
                        DDSportsEventManager.AddSportsEvent(DDSportsEvents.Feel_Good, null);
                    });
                    break;
                case SportsNodeReward.RewardType.Tickets:
                    Debug.Log("Ticket reward popup not implemented", null);
                    break;
                case SportsNodeReward.RewardType.UpgradePoints:
                    Debug.Log("UpgradePoints reward popup not implemented", null);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds the reward amount to the saved coin or ticket counter and plays the matching counter
    /// effect from the node's position. UpgradePoints change nothing.
    /// </summary>
    private void RewardPlayerWith(SportsNodeReward reward, SportsNode node)
    {
        switch (reward.RType)
        {
            case SportsNodeReward.RewardType.Coins:
                SingletonBase<GameManager>.Instance.PlayerData.coins += reward.Amount;
                CoinCountUpdater.CoinsAddedFrom(node.transform.position);
                break;
            case SportsNodeReward.RewardType.Tickets:
                SingletonBase<GameManager>.Instance.PlayerData.tickets += reward.Amount;
                TicketCountUpdater.TicketsAddedFrom(node.transform.position);
                break;
            case SportsNodeReward.RewardType.UpgradePoints:
                break;
        }
    }

    /// <summary>
    /// Creates an Unclaimed record and saves it on first read, so an unknown id reads as Unclaimed.
    /// </summary>
    private Serializer.RewardDataObject.RewardStateEnum GetRewardState(int id)
    {
        if (!SingletonBase<GameManager>.Instance.PlayerData.RewardStates.ContainsKey(id))
        {
            SingletonBase<GameManager>.Instance.PlayerData.RewardStates.Add(id, new Serializer.RewardDataObject(Serializer.RewardDataObject.RewardStateEnum.Unclaimed));
            SingletonBase<GameManager>.Instance.SaveGame();
        }
        return SingletonBase<GameManager>.Instance.PlayerData.RewardStates[id].RewardState;
    }

    /// <summary>
    /// Creates the record if it is missing, then overwrites its state and saves.
    /// </summary>
    private void SetRewardState(int id, Serializer.RewardDataObject.RewardStateEnum state)
    {
        if (!SingletonBase<GameManager>.Instance.PlayerData.RewardStates.ContainsKey(id))
        {
            SingletonBase<GameManager>.Instance.PlayerData.RewardStates.Add(id, new Serializer.RewardDataObject(Serializer.RewardDataObject.RewardStateEnum.Unclaimed));
        }
        SingletonBase<GameManager>.Instance.PlayerData.RewardStates[id].RewardState = state;
        SingletonBase<GameManager>.Instance.SaveGame();
    }

    /// <summary>
    /// Visually finishes a node. The guard lets it run only while the visual status is Unlocked,
    /// which InitializeNodes and the debug path set just before. Locked next nodes advance one
    /// visual step now; NowUnlockable is called on each when its animated line arrives.
    /// </summary>
    private void NodeIsDone(SportsNode NodeThatFinished)
    {
        if (NodeThatFinished.Status != Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked)
        {
            return;
        }
        Debug.Log("Node is now finished", null);
        NodeThatFinished.Advance(false);
        NodeThatFinished.NowFinished(null);
        foreach (SportsNode next in NodeThatFinished.NextNodes)
        {
            if (next.Status == Serializer.TreeNodeDataObject.NodeStateEnum.Locked)
            {
                next.Advance(false);
            }
        }
        DrawEdgesForFinished(EdgeRendererColored, NodeThatFinished);
        // Closes any open popup for the node and zooms out of it; the popup is then hidden again
        // and the background button disabled.
        OnClickBackground();
        SetMissionPopupActive(false);
        backgroundButton.enabled = false;
        SingletonBase<GameManager>.Instance.SaveGame();
    }

    /// <summary>
    /// True only for an unclaimed reward node whose previous nodes are all persisted as Done. With
    /// two parents, one Done and one Unlocked, it returns false. An empty PreviousNodes list counts
    /// as all done.
    /// </summary>
    private bool CanGetReward(SportsNode node)
    {
        if (GetNodeType(node) == Serializer.TreeNodeDataObject.NodeType.RewardNode && GetRewardState(node.DataId) != Serializer.RewardDataObject.RewardStateEnum.Claimed)
        {
            bool allPreviousDone = true;
            foreach (SportsNode previous in node.PreviousNodes)
            {
                if (GetNodeState(previous) != Serializer.TreeNodeDataObject.NodeStateEnum.Done)
                {
                    allPreviousDone = false;
                    break;
                }
            }
            return allPreviousDone;
        }
        return false;
    }

    /// <summary>
    /// Draws every edge of the tree in the background colour, whatever the node states are.
    /// </summary>
    private void DrawBackgroundEdges()
    {
        switch (EdgeDrawMode)
        {
            case EdgeDrawStyle.none:
                return;
            case EdgeDrawStyle.Direct:
                DrawDirectEdgesForTree(EdgeRendererBackground, Root);
                break;
        }
    }

    /// <summary>
    /// Draws coloured edges only for the part of the tree already finished.
    /// </summary>
    private void DrawUnlockedEdges()
    {
        switch (EdgeDrawMode)
        {
            case EdgeDrawStyle.none:
                return;
            case EdgeDrawStyle.Direct:
                DrawDirectEdgesForUnlocked(EdgeRendererColored, Root);
                break;
        }
    }

    /// <summary>
    /// Grows one animated line from start to each next node, all in parallel. The counter is set to
    /// the number of lines, so the last one to finish restores vertical scrolling. With no next
    /// nodes nothing runs and scrolling is not restored here.
    /// </summary>
    private void DrawEdgesForFinished(LineRenderer edgeRenderer, SportsNode start)
    {
        startedLineAnimations = start.NextNodes.Count;
        foreach (SportsNode node in start.NextNodes)
        {
            LineRenderer line = Instantiate(edgeRenderer.gameObject).GetComponent<LineRenderer>();
            line.transform.SetParent(edgeRenderer.transform.parent, false);
            StartCoroutine(AnimateLine(line, start, node, () =>
            {
                node.NowUnlockable();
                startedLineAnimations--;
                if (startedLineAnimations == 0)
                {
                    scrollRect.vertical = true;
                }
            }));
            line.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Draws static coloured edges leaving every Done node, descending only through those edges. It
    /// stops at nodes that are not Done and at finishedNode, whose edges are animated later. Each
    /// end is trimmed by 25 units, so two nodes 100 units apart get a 50-unit line.
    /// </summary>
    private void DrawDirectEdgesForUnlocked(LineRenderer edgeRenderer, SportsNode start)
    {
        start.Status = start.Status;
        if (GetNodeState(start) != Serializer.TreeNodeDataObject.NodeStateEnum.Done || start.NodeID == SingletonBase<GameManager>.Instance.finishedNode)
        {
            return;
        }
        foreach (SportsNode next in start.NextNodes)
        {
            LineRenderer line = Instantiate(edgeRenderer.gameObject).GetComponent<LineRenderer>();
            line.transform.SetParent(edgeRenderer.transform.parent, false);
            Vector3[] positions = new Vector3[2];
            Vector3 difference = start.transform.position - next.transform.position;
            Vector3 direction = -difference.normalized;
            positions[0] = line.transform.InverseTransformPoint(start.transform.position);
            positions[1] = line.transform.InverseTransformPoint(next.transform.position);
            positions[0] += direction * 25f;
            positions[1] -= direction * 25f;
            line.SetPositions(positions);
            line.gameObject.SetActive(true);
            DrawDirectEdgesForUnlocked(edgeRenderer, next);
        }
    }

    /// <summary>
    /// Draws an untrimmed line between the two node centres. end must be non-null despite its
    /// default value.
    /// </summary>
    private void DrawDirectEdge(LineRenderer edgeRenderer, SportsNode start, SportsNode end = null)
    {
        LineRenderer line = Instantiate(edgeRenderer.gameObject).GetComponent<LineRenderer>();
        line.transform.SetParent(edgeRenderer.transform.parent, false);
        Vector3[] positions = new Vector3[2];
        positions[0] = line.transform.InverseTransformPoint(start.transform.position);
        positions[1] = line.transform.InverseTransformPoint(end.transform.position);
        line.gameObject.SetActive(true);
        line.SetPositions(positions);
    }

    /// <summary>
    /// Draws every edge with 25-unit trims at both ends. A node reachable through several parents
    /// has its outgoing edges drawn once per path.
    /// </summary>
    private void DrawDirectEdgesForTree(LineRenderer edgeRenderer, SportsNode start)
    {
        foreach (SportsNode next in start.NextNodes)
        {
            LineRenderer line = Instantiate(edgeRenderer.gameObject).GetComponent<LineRenderer>();
            line.transform.SetParent(edgeRenderer.transform.parent, false);
            Vector3[] positions = new Vector3[2];
            Vector3 difference = start.transform.position - next.transform.position;
            Vector3 direction = -difference.normalized;
            positions[0] = line.transform.InverseTransformPoint(start.transform.position);
            positions[1] = line.transform.InverseTransformPoint(next.transform.position);
            positions[0] += direction * 25f;
            positions[1] -= direction * 25f;
            line.SetPositions(positions);
            line.gameObject.SetActive(true);
            DrawDirectEdgesForTree(edgeRenderer, next);
        }
    }

    private void DrawToPoints(List<Vector3> points)
    {
    }

    /// <summary>
    /// The parameter shadows the root field. RemoveAllListeners keeps repeated calls from stacking
    /// handlers, and each lambda captures its own node.
    /// </summary>
    private void SetupButtonsForNodes(SportsNode root)
    {
        root.GetComponent<Button>().onClick.RemoveAllListeners();
        root.GetComponent<Button>().onClick.AddListener(() => OnClickNode(root));
        foreach (SportsNode next in root.NextNodes)
        {
            SetupButtonsForNodes(next);
        }
    }

    /// <summary>
    /// Grows lr from start toward end by 6 units per frame after trimming 30 units from each end,
    /// with a welding spot following the tip. A trimmed length of 300 gives stepCount 50, so the
    /// loop runs 51 frames and the tip moves 306 units. The spot is destroyed before del runs.
    /// </summary>
    private IEnumerator AnimateLine(LineRenderer lr, SportsNode start, SportsNode end, LineReachedNode del = null)
    {
        Vector3 difference = end.transform.position - start.transform.position;
        Vector3 step = difference.normalized;
        Vector3[] positions = new Vector3[2];
        Vector3 from = start.transform.position;
        Vector3 to = end.transform.position;
        from = lr.transform.InverseTransformPoint(from);
        to = lr.transform.InverseTransformPoint(to);
        from += step * 30f;
        to -= step * 30f;
        step *= 6f;
        float distance = Vector3.Distance(from, to);
        int stepCount = (int)(distance / step.magnitude);
        GameObject weldingSpot = Instantiate(WeldingSpotObject);
        weldingSpot.SetActive(true);
        positions[0] = from;
        positions[1] = from;
        for (int i = 0; i <= stepCount; i++)
        {
            positions[1] += step;
            lr.SetPositions(positions);
            weldingSpot.transform.position = lr.transform.TransformPoint(positions[1]);
            yield return null;
        }
        Destroy(weldingSpot);
        if (del != null)
        {
            del();
        }
    }

    /// <summary>
    /// Moves the content so that target, scaled by zoom, sits at offset, also scaled: newP =
    /// -target·zoom + offset·zoom. It reports AnimationFinished as soon as the speed drops to 10 or
    /// below, and also on overshoot or a stall, then keeps settling until within 0.1 units. Only
    /// the newest call snaps to newP; a superseded one reports AnimationCancelled.
    /// </summary>
    private IEnumerator CenterToTarget(Vector3 target, Vector3 offset, float zoom, DDAnimator.DDAnimationEvent targetReached)
    {
        target *= zoom;
        offset *= zoom;
        coroutineNumber++;
        int id = coroutineNumber;
        Vector3 camSpeed = Vector3.zero;
        Vector3 newP = -target + offset;
        float oldDistance = Vector3.Distance(transform.localPosition, newP);
        float currentDistance = Vector3.Distance(transform.localPosition, newP);
        bool reachedTarget = false;
        float checkDistance = 1f;
        Vector3 absoluteOld = transform.localPosition;
        Vector3 absoluteNew = Vector3.zero;
        float minDiff = 0.5f;
        // Zooming runs in parallel and returns at once if the scale target is unchanged.
        StartCoroutine(Zooming(zoom));
        while (currentDistance >= 0.1f && coroutineNumber == id)
        {
            movingToSomewhere = !reachedTarget;
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, newP, ref camSpeed, 0.25f);
            // Early finish while still easing in, so popups and claims start before the content
            // fully settles.
            if (!reachedTarget && camSpeed.magnitude <= 10f)
            {
                if (targetReached != null)
                {
                    targetReached(DDAnimator.AnimationEventType.AnimationFinished);
                }
                reachedTarget = true;
            }
            // Distance growing past the previous frame's value means the move overshot, so it
            // reports and stops.
            if (oldDistance < Vector3.Distance(transform.localPosition, newP))
            {
                if (targetReached != null)
                {
                    targetReached(DDAnimator.AnimationEventType.AnimationFinished);
                }
                reachedTarget = true;
                break;
            }
            // Stall check about once per second: movement under 0.5 units since the last check
            // counts as reached.
            checkDistance -= Time.deltaTime;
            yield return null;
            oldDistance = currentDistance;
            currentDistance = Vector3.Distance(transform.localPosition, newP);
            if (checkDistance <= 0f)
            {
                checkDistance = 1f;
                absoluteNew = transform.localPosition;
                if (Vector3.Distance(absoluteOld, absoluteNew) < minDiff)
                {
                    if (targetReached != null)
                    {
                        targetReached(DDAnimator.AnimationEventType.AnimationFinished);
                    }
                    reachedTarget = true;
                    break;
                }
                absoluteOld = absoluteNew;
            }
        }
        // Only the still-current move applies the exact final position and clears
        // movingToSomewhere.
        if (coroutineNumber == id)
        {
            transform.localPosition = newP;
            movingToSomewhere = false;
        }
        else if (targetReached != null)
        {
            targetReached(DDAnimator.AnimationEventType.AnimationCancelled);
        }
    }

    /// <summary>
    /// Eases localScale toward ztarget with SmoothDamp and stops when the speed falls below 0.01 or
    /// a newer call changes ZoomTarget. A repeated target returns at once, so two CenterSelf calls
    /// at 0.75 zoom only once. The final snap happens only if this call is still current.
    /// </summary>
    private IEnumerator Zooming(float ztarget)
    {
        if (ZoomTarget == ztarget)
        {
            yield break;
        }
        ZoomTarget = ztarget;
        Vector3 zoomSpeed = Vector3.zero;
        Vector3 targetScale = new Vector3(ztarget, ztarget, ztarget);
        while (ZoomTarget == ztarget && transform.localScale.x != ztarget)
        {
            transform.localScale = Vector3.SmoothDamp(transform.localScale, targetScale, ref zoomSpeed, 0.25f);
            if (zoomSpeed.magnitude < 0.01f)
            {
                break;
            }
            yield return null;
        }
        if (ZoomTarget == ztarget)
        {
            transform.localScale = targetScale;
        }
        yield return null;
    }

    /// <summary>
    /// Polls every frame while gamePhase is below 6 and acts once per phase change, using
    /// treeGamePhase. Phase 0 is raised to 1 immediately, and the following check highlights root
    /// in the same pass. Phase 5 highlights the first Unlockable node, or root, and pans to it.
    /// Phase changes made elsewhere are picked up on the next frame.
    /// </summary>
    private IEnumerator CheckFTF()
    {
        while (SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 6)
        {
            if (treeGamePhase != SingletonBase<GameManager>.Instance.PlayerData.gamePhase)
            {
                if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 0)
                {
                    SingletonBase<GameManager>.Instance.PlayerData.gamePhase++;
                    SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
                    SingletonBase<GameManager>.Instance.SaveGame();
                }
                if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 1)
                {
                    SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                    SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(root.gameObject, new Vector2(-1f, 0f), 10f);
                }
                if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
                {
                    SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                    SportsNode firstUnlockable = GetFirstUnlockable(root);
                    if (firstUnlockable != null)
                    {
                        SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(firstUnlockable.gameObject);
                        CenterSelf(firstUnlockable.NodeID, null);
                    }
                    else
                    {
                        SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(root.gameObject);
                        CenterSelf(root.NodeID, null);
                    }
                }
                treeGamePhase = SingletonBase<GameManager>.Instance.PlayerData.gamePhase;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Like OnClickBackground, but runs del only after the zoom-out finishes; a cancelled pan drops
    /// del. Clearing SelectedNode right away is fine because the pan has already read its position.
    /// </summary>
    private void OnClickBackgroundWithDel(ButtonDelegate del)
    {
        if (missionPopup.activeInHierarchy)
        {
            SetMissionPopupActive(false);
            backgroundButton.enabled = false;
            SelectedNode.SetHighlight(false);
            StartCoroutine(CenterToTarget(SelectedNode.transform.localPosition, new Vector3(SelectedNode.transform.localPosition.x, -50f, 0f), 0.75f, type =>
            {
                if (type == DDAnimator.AnimationEventType.AnimationFinished)
                {
                    scrollRect.vertical = true;
                    ShowButtons(false);
                    del();
                }
            }));
            SelectedNode = null;
            ShowButtons(true);
        }
    }

    /// <summary>
    /// Closes the popup, removes the highlight and zooms back out on the node at 0.75.
    /// ShowButtons(true) hides all buttons at once; when the pan finishes, scrolling returns and
    /// ShowButtons(false) with no selection shows only the next-mission button.
    /// </summary>
    public void OnClickBackground()
    {
        if (missionPopup.activeInHierarchy)
        {
            SetMissionPopupActive(false);
            backgroundButton.enabled = false;
            SelectedNode.SetHighlight(false);
            StartCoroutine(CenterToTarget(SelectedNode.transform.localPosition, new Vector3(SelectedNode.transform.localPosition.x, -50f, 0f), 0.75f, type =>
            {
                if (type == DDAnimator.AnimationEventType.AnimationFinished)
                {
                    scrollRect.vertical = true;
                    ShowButtons(false);
                }
            }));
            SelectedNode = null;
            ShowButtons(true);
        }
    }

    public void OnClickEvent()
    {
        Debug.Log("OnClickEvent Sent", null);
        OnClickBackground();
    }

    /// <summary>
    /// Sizes the content to the bounding box of the node positions plus a 400-unit margin. For x
    /// from -300 to 500 and y from 0 to 1200, sizeDelta becomes 1200 by 1600.
    /// </summary>
    private void CalculateSize()
    {
        maxX = Root.transform.position.x;
        minX = Root.transform.position.x;
        maxY = Root.transform.position.y;
        minY = Root.transform.position.y;
        UpdateSizes(Root);
        float width = maxX - minX + 400f;
        float height = maxY - minY + 400f;
        GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    private void UpdateSizes(SportsNode node)
    {
        if (node.transform.position.x > maxX)
        {
            maxX = node.transform.position.x;
        }
        if (node.transform.position.x < minX)
        {
            minX = node.transform.position.x;
        }
        if (node.transform.position.y > maxY)
        {
            maxY = node.transform.position.y;
        }
        if (node.transform.position.y < minY)
        {
            minY = node.transform.position.y;
        }
        foreach (SportsNode next in node.NextNodes)
        {
            UpdateSizes(next);
        }
    }

    private void OnNextMissionClicked()
    {
        Debug.Log("Select Next Mission in line", null);
    }

    /// <summary>
    /// Clears old listeners and restores interactable on both buttons. A null delegate leaves its
    /// button without a listener.
    /// </summary>
    private void SetupButtons(ButtonDelegate play = null, ButtonDelegate unlock = null)
    {
        playButton.GetComponent<Button>().onClick.RemoveAllListeners();
        unlockButton.GetComponent<Button>().onClick.RemoveAllListeners();
        playButton.GetComponent<Button>().interactable = true;
        unlockButton.GetComponent<Button>().interactable = true;
        if (play != null)
        {
            playButton.GetComponent<Button>().onClick.AddListener(() => play());
        }
        if (unlock != null)
        {
            unlockButton.GetComponent<Button>().onClick.AddListener(() => unlock());
        }
    }

    /// <summary>
    /// With hideAll true every button is hidden. Otherwise: no selection shows only next-mission,
    /// Locked shows nothing, Unlockable shows unlock, and any other status shows play.
    /// </summary>
    private void ShowButtons(bool hideAll = false)
    {
        if (hideAll)
        {
            playButton.SetActive(false);
            unlockButton.SetActive(false);
            nextMissionButton.SetActive(false);
        }
        else if (SelectedNode == null)
        {
            playButton.SetActive(false);
            unlockButton.SetActive(false);
            nextMissionButton.SetActive(true);
        }
        else if (SelectedNode.Status == Serializer.TreeNodeDataObject.NodeStateEnum.Locked)
        {
            playButton.SetActive(false);
            unlockButton.SetActive(false);
            nextMissionButton.SetActive(false);
        }
        else if (SelectedNode.Status == Serializer.TreeNodeDataObject.NodeStateEnum.Unlockable)
        {
            playButton.SetActive(false);
            unlockButton.SetActive(true);
            nextMissionButton.SetActive(false);
        }
        else
        {
            playButton.SetActive(true);
            unlockButton.SetActive(false);
            nextMissionButton.SetActive(false);
        }
    }

    /// <summary>
    /// Sets each node's visual Status from its persisted state in preorder, so nodes that a
    /// parent's TryToFinishMission adds to unlockableNodes are seen later in the same pass.
    /// finishedNode is shown as Unlocked so NodeIsDone can animate it, and nodes in unlockableNodes
    /// stay Locked until their line arrives.
    /// </summary>
    private void InitializeNodes(SportsNode node)
    {
        Serializer.TreeNodeDataObject.NodeStateEnum state = Serializer.TreeNodeDataObject.NodeStateEnum.Locked;
        state = GetNodeState(node);
        if (node.NodeID == SingletonBase<GameManager>.Instance.finishedNode)
        {
            node.Status = Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked;
        }
        else if (state == Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked)
        {
            if (GetMissionState(node.DataId) == Serializer.MissionDataObject.MissionStateEnum.Played)
            {
                // Finishes a mission played since the last visit: Done is persisted and
                // finishedNode set, while the visual status stays Unlocked for the finish
                // animation.
                if (TryToFinishMission(node.DataId))
                {
                    node.Status = Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked;
                    SingletonBase<GameManager>.Instance.SaveGame();
                }
            }
            else
            {
                node.Status = Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked;
            }
        }
        else if (SingletonBase<GameManager>.Instance.unlockableNodes.Contains(node.NodeID))
        {
            node.Status = Serializer.TreeNodeDataObject.NodeStateEnum.Locked;
        }
        else
        {
            node.Status = state;
        }
        foreach (SportsNode next in node.NextNodes)
        {
            InitializeNodes(next);
        }
    }

    /// <summary>
    /// Depth-first search by NodeID that calls NodeIsDone only when the match is persisted as Done.
    /// It stops at the first match.
    /// </summary>
    private bool CheckForRecentlyFinishedNode(int nodeID, SportsNode node)
    {
        if (node.NodeID == nodeID)
        {
            if (GetNodeState(node) == Serializer.TreeNodeDataObject.NodeStateEnum.Done)
            {
                NodeIsDone(node);
                return true;
            }
        }
        else
        {
            foreach (SportsNode next in node.NextNodes)
            {
                if (CheckForRecentlyFinishedNode(nodeID, next))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Creates an Unplayed record if missing, then overwrites its state and saves.
    /// </summary>
    private void SetMissionState(int id, Serializer.MissionDataObject.MissionStateEnum state)
    {
        if (!SingletonBase<GameManager>.Instance.PlayerData.MissionStates.ContainsKey(id))
        {
            SingletonBase<GameManager>.Instance.PlayerData.MissionStates.Add(id, new Serializer.MissionDataObject(Serializer.MissionDataObject.MissionStateEnum.Unplayed));
        }
        SingletonBase<GameManager>.Instance.PlayerData.MissionStates[id].MissionState = state;
        SingletonBase<GameManager>.Instance.SaveGame();
    }

    /// <summary>
    /// Logs the change with the new and the old state only when they differ. Reward nodes are never
    /// stored as Unlockable; that request becomes Unlocked, so a promoted reward is immediately
    /// claimable. The log uses the requested state, before that mapping.
    /// </summary>
    private void SetNodeState(SportsNode node, Serializer.TreeNodeDataObject.NodeStateEnum state)
    {
        if (GetNodeState(node) != state)
        {
            SingletonBase<AnalyticsManager>.Instance.LogEventNodeStateChanged(state, GetNodeState(node), SingletonBase<GameManager>.Instance.PlayerData.NodeStates[node.NodeID]);
        }
        if (GetNodeType(node) == Serializer.TreeNodeDataObject.NodeType.RewardNode && state == Serializer.TreeNodeDataObject.NodeStateEnum.Unlockable)
        {
            state = Serializer.TreeNodeDataObject.NodeStateEnum.Unlocked;
        }
        SingletonBase<GameManager>.Instance.PlayerData.NodeStates[node.NodeID].NState = state;
        SingletonBase<GameManager>.Instance.SaveGame();
    }

    /// <summary>
    /// Creates an Unplayed record and saves it on first read.
    /// </summary>
    private Serializer.MissionDataObject.MissionStateEnum GetMissionState(int id)
    {
        if (!SingletonBase<GameManager>.Instance.PlayerData.MissionStates.ContainsKey(id))
        {
            SingletonBase<GameManager>.Instance.PlayerData.MissionStates.Add(id, new Serializer.MissionDataObject(Serializer.MissionDataObject.MissionStateEnum.Unplayed));
            SingletonBase<GameManager>.Instance.SaveGame();
        }
        return SingletonBase<GameManager>.Instance.PlayerData.MissionStates[id].MissionState;
    }

    /// <summary>
    /// On first read, seeds the persisted record from the node's current scene values, so an unseen
    /// node reads back whatever Status it was given in the scene.
    /// </summary>
    private Serializer.TreeNodeDataObject.NodeStateEnum GetNodeState(SportsNode node)
    {
        if (!SingletonBase<GameManager>.Instance.PlayerData.NodeStates.ContainsKey(node.NodeID))
        {
            SingletonBase<GameManager>.Instance.PlayerData.NodeStates.Add(node.NodeID, new Serializer.TreeNodeDataObject(node.NodeID, node.NType, node.Status, node.DataId));
            SingletonBase<GameManager>.Instance.SaveGame();
        }
        return SingletonBase<GameManager>.Instance.PlayerData.NodeStates[node.NodeID].NState;
    }

    /// <summary>
    /// Defaults to root for the active tree and saves that default.
    /// </summary>
    private int GetLastSelectedNode()
    {
        if (!SingletonBase<GameManager>.Instance.PlayerData.LastSelectedNode.ContainsKey(SingletonBase<GameManager>.Instance.activeTree))
        {
            SingletonBase<GameManager>.Instance.PlayerData.LastSelectedNode.Add(SingletonBase<GameManager>.Instance.activeTree, root.NodeID);
            SingletonBase<GameManager>.Instance.SaveGame();
        }
        return SingletonBase<GameManager>.Instance.PlayerData.LastSelectedNode[SingletonBase<GameManager>.Instance.activeTree];
    }

    private void SetLastSelectedNode(SportsNode node)
    {
        // Not saved here; it persists through the next SaveGame call by the caller or elsewhere.
        SingletonBase<GameManager>.Instance.PlayerData.LastSelectedNode[SingletonBase<GameManager>.Instance.activeTree] = node.NodeID;
    }

    /// <summary>
    /// Reads the type from the persisted record, seeding it from node.NType on first access.
    /// </summary>
    private Serializer.TreeNodeDataObject.NodeType GetNodeType(SportsNode node)
    {
        if (!SingletonBase<GameManager>.Instance.PlayerData.NodeStates.ContainsKey(node.NodeID))
        {
            SingletonBase<GameManager>.Instance.PlayerData.NodeStates.Add(node.NodeID, new Serializer.TreeNodeDataObject(node.NodeID, node.NType, node.Status, node.DataId));
            SingletonBase<GameManager>.Instance.SaveGame();
        }
        return SingletonBase<GameManager>.Instance.PlayerData.NodeStates[node.NodeID].NType;
    }

    /// <summary>
    /// Returns true when the mission is Played and then persists it as Done. finishedNode is set
    /// only on the first change to Done, so replaying a finished mission does not animate again.
    /// Locked next nodes with any Done previous node, which includes this one when PreviousNodes is
    /// filled, become Unlockable (rewards become Unlocked) and are listed in unlockableNodes.
    /// </summary>
    public bool TryToFinishMission(int missionID)
    {
        if (missionID < 0)
        {
            return false;
        }
        if (GetMissionState(missionID) != Serializer.MissionDataObject.MissionStateEnum.Played)
        {
            // A mission that is not Played clears finishedNode so no stale finish animation runs.
            SingletonBase<GameManager>.Instance.finishedNode = -1;
            return false;
        }
        SportsNode missionNode = FindNode(root, missionID, true);
        if (GetNodeState(missionNode) != Serializer.TreeNodeDataObject.NodeStateEnum.Done)
        {
            SingletonBase<GameManager>.Instance.finishedNode = missionNode.NodeID;
        }
        SetNodeState(missionNode, Serializer.TreeNodeDataObject.NodeStateEnum.Done);
        foreach (SportsNode next in missionNode.NextNodes)
        {
            if (GetNodeState(next) == Serializer.TreeNodeDataObject.NodeStateEnum.Locked)
            {
                bool anyPreviousDone = false;
                foreach (SportsNode previous in next.PreviousNodes)
                {
                    if (GetNodeState(previous) == Serializer.TreeNodeDataObject.NodeStateEnum.Done)
                    {
                        anyPreviousDone = true;
                        break;
                    }
                }
                if (anyPreviousDone)
                {
                    SetNodeState(next, Serializer.TreeNodeDataObject.NodeStateEnum.Unlockable);
                    SingletonBase<GameManager>.Instance.unlockableNodes.Add(next.NodeID);
                }
            }
        }
        SingletonBase<GameManager>.Instance.missionThatWasPlayed = -1;
        return true;
    }

    public void CenterToRoot()
    {
        CenterSelf(root.NodeID, null);
    }

    /// <summary>
    /// Preorder search by visual Status that returns the first Unlockable node, or null if there is
    /// none.
    /// </summary>
    private SportsNode GetFirstUnlockable(SportsNode nodeToTest)
    {
        if (nodeToTest.Status == Serializer.TreeNodeDataObject.NodeStateEnum.Unlockable)
        {
            return nodeToTest;
        }
        foreach (SportsNode next in nodeToTest.NextNodes)
        {
            SportsNode found = GetFirstUnlockable(next);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false when no popup is assigned instead of throwing.
    /// </summary>
    public bool PopupOpen()
    {
        if (missionPopup != null)
        {
            return missionPopup.activeInHierarchy;
        }
        return false;
    }

    /// <summary>
    /// Hiding the popup restores the tutorial highlight for the current phase, using the same
    /// mapping as Show: below 3 root, 5 the first Unlockable node or root, 6 the last selected
    /// node.
    /// </summary>
    private void SetMissionPopupActive(bool active)
    {
        missionPopup.SetActive(active);
        if (!active)
        {
            if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 3)
            {
                SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(root.gameObject, new Vector2(-1f, 0f), 10f);
            }
            else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
            {
                SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                SportsNode firstUnlockable = GetFirstUnlockable(root);
                if (firstUnlockable != null)
                {
                    SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(firstUnlockable.gameObject, new Vector2(-1f, 0f), 10f);
                }
                else
                {
                    SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(root.gameObject, new Vector2(-1f, 0f), 10f);
                }
            }
            else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 6)
            {
                SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight();
                SportsNode lastSelected = FindNode(root, SingletonBase<GameManager>.Instance.PlayerData.LastSelectedNode[SingletonBase<GameManager>.Instance.activeTree], false);
                SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(lastSelected.gameObject, new Vector2(-1f, 0f), 10f);
            }
        }
    }

    /// <summary>
    /// Bulk-marks the whole reachable tree: missions become Done and Played, and reward nodes are
    /// requested as Unlockable, which SetNodeState stores as Unlocked so they are claimable. It
    /// saves on every node and repeats for nodes reachable along several paths. Visual Status is
    /// left unchanged until InitializeNodes runs again.
    /// </summary>
    public void MarkAllMissionsDone(SportsNode node)
    {
        if (node.NType == Serializer.TreeNodeDataObject.NodeType.RewardNode)
        {
            SetNodeState(node, Serializer.TreeNodeDataObject.NodeStateEnum.Unlockable);
        }
        else
        {
            SetNodeState(node, Serializer.TreeNodeDataObject.NodeStateEnum.Done);
            SetMissionState(node.DataId, Serializer.MissionDataObject.MissionStateEnum.Played);
        }
        foreach (SportsNode next in node.NextNodes)
        {
            MarkAllMissionsDone(next);
        }
    }
}
