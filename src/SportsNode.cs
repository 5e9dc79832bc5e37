/*
 * A progression-tree node. It keeps a logical status (Locked, Unlockable, Unlocked, Done) and a
 * separate uiState recording what is currently displayed. Assigning Status or calling SetUI swaps
 * the visible state object and tints it, while Advance changes only the status field. The Now*
 * methods compare status with uiState, play a scaling animation when status is exactly one step
 * ahead, and then refresh the UI. Reward nodes use a different child layout for colouring and skip
 * straight from unlockable to unlocked.
 */
using Serializer;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class SportsNode : GameObjectNode
{
	[Header("SportsNode Settings")]
	[SerializeField]
	private int nodeID = -1;
	[SerializeField]
	private TreeNodeDataObject.NodeType nodeType = TreeNodeDataObject.NodeType.MissionNode;
	[SerializeField]
	private int dataId = -1;
	[SerializeField]
    private TreeNodeDataObject.NodeStateEnum status = TreeNodeDataObject.NodeStateEnum.Locked;
	/// <summary>
	/// The state last drawn by SetUI. The Now* methods use the gap between this and status to
	/// decide whether to play a transition.
	/// </summary>
	private TreeNodeDataObject.NodeStateEnum uiState = TreeNodeDataObject.NodeStateEnum.Locked;
	[SerializeField]
	private int nodeCost = 2; 

	[SerializeField]
	private Color nodeColor;
	[SerializeField]
	private Color nodeColorLocked;

	[SerializeField]
	private GameObject locked;
	[SerializeField]
	private GameObject unlockable;
	[SerializeField]
	private GameObject unlocked;
	[SerializeField]
	private GameObject finished;
	[SerializeField]
	private GameObject highlight;
	[SerializeField]
	private GameObject colorRing;
    [SerializeField]
    private GameObject justUnlockedAnimationObject;
    [SerializeField]
    private GameObject justUnlockableAnimationObject;
    [SerializeField]
    private GameObject justFinishedAnimationObject;

    [SerializeField]
	private List<SportsNodeRequirement> requirements = new List<SportsNodeRequirement>();
	[SerializeField]
	private List<SportsNodeReward> rewards = new List<SportsNodeReward>();


    [SerializeField]
    private AnimationCurve NowUnlockableAnimationCurve;
    [SerializeField]
    private AnimationCurve DidNotUnlockAnimationCurve;

    public TreeNodeDataObject.NodeType NType { get{ return this.nodeType; } }
	public int NodeID { get{ return this.nodeID; } }
	public int NodeCost { get{ return this.nodeCost; } }
	public GameObject ColorRing { get { return this.colorRing; } }
	public int DataId { get{ return this.dataId; } }
	/// <summary>
	/// The setter always redraws through SetUI, unlike writes to the status field, which leave the
	/// UI untouched.
	/// </summary>
	public TreeNodeDataObject.NodeStateEnum Status { 
		get{ return this.status; } 
		set { 
			this.status = value;
			SetUI(value);
		} 
	}

	public GameObject Locked { get {return this.locked; } }
	public GameObject Unlockable { get {return this.unlockable; } }
	public GameObject Unlocked { get {return this.unlocked; } }
	public GameObject Finished { get {return this.finished; } }
	public GameObject Highlight { get {return this.highlight; } }

	public GameObject JustFinishedAnimationObject {  get { return this.justFinishedAnimationObject; } }
    public GameObject JustUnlockableAnimationObject { get { return this.justUnlockableAnimationObject; } }
    public GameObject JustUnlockedAnimationObject { get { return this.justUnlockedAnimationObject; } }

    public List<SportsNodeRequirement> Requirements { get{ return this.requirements; } }
	public List<SportsNodeReward> Rewards { get{ return this.rewards; } }

	void Start()
	{
        // Sets the canvas reached through every child image to sorting order 3 on the UI sorting
        // layer.
        Image[] images = GetComponentsInChildren<Image>();

        for(int i = 0; i < images.Length; i++) {
            images[i].canvas.sortingOrder = 3;
            images[i].canvas.sortingLayerID = SortingLayer.NameToID("UI"); 
        }


		// Any child named DailyTrialLocation is removed at startup.
		Transform t = this.transform.Find ("DailyTrialLocation");
		if (t != null)
        {
			Destroy (t.gameObject);
		}

	}

	void OnDisable()
    {
        this.JustFinishedAnimationObject.SetActive(false);
    }

	public delegate void NodeAnimationDone();
    /// <summary>
    /// Acts only when status is Done but Unlocked is still shown. animDone is called for every
    /// event the animator reports, not only FinishAnimating.
    /// </summary>
    public void NowFinished(NodeAnimationDone animDone = null)
    {
        if (this.status == TreeNodeDataObject.NodeStateEnum.Done && this.uiState == TreeNodeDataObject.NodeStateEnum.Unlocked)
		{
			DDBasicAnimations.SimpleTransformScaling(this.gameObject.transform, 1f, NowUnlockableAnimationCurve,
					delegate(DDAnimator.AnimationEventType type)
					{
						if (type == DDAnimator.AnimationEventType.FinishAnimating)
						{
							Debug.Log ("Animation Finished Yay!");
						}
                        if(animDone != null)
                        {
                            animDone();
                        }
                    }
				);
            
			this.SetUI(this.status);
            // Reward nodes also turn on their finished-celebration object, which OnDisable turns
            // off again.
            if (this.nodeType == TreeNodeDataObject.NodeType.RewardNode)
            {
                this.justFinishedAnimationObject.SetActive(true);
            }
		}
    }

    public void NowUnlocked()
    {
        // Animates only the Unlockable-to-Unlocked display step; any other combination does
        // nothing.
        if (this.status == TreeNodeDataObject.NodeStateEnum.Unlocked && this.uiState == TreeNodeDataObject.NodeStateEnum.Unlockable)
		{
			DDBasicAnimations.SimpleTransformScaling(this.gameObject.transform, 1f, NowUnlockableAnimationCurve,
				delegate(DDAnimator.AnimationEventType type)
				{
					if (type == DDAnimator.AnimationEventType.FinishAnimating)
					{
						Debug.Log ("Animation Finished Yay!");
					}
				}
			);

			this.SetUI(this.status);
		}
	}

	public void NowUnlockable()
	{
        // Animates only the Locked-to-Unlockable display step. Otherwise it plays the
        // did-not-unlock curve and leaves the UI unchanged.
        if (this.status == TreeNodeDataObject.NodeStateEnum.Unlockable && uiState == TreeNodeDataObject.NodeStateEnum.Locked)
		{
			DDBasicAnimations.SimpleTransformScaling(this.gameObject.transform, 1f, NowUnlockableAnimationCurve,
					delegate(DDAnimator.AnimationEventType type)
					{
						if (type == DDAnimator.AnimationEventType.FinishAnimating)
						{
							Debug.Log ("Animation Finished Yay!");
						}
					}
				);
            
			this.SetUI(this.status);
		}else {
            DDBasicAnimations.SimpleTransformScaling(this.gameObject.transform, 1f, DidNotUnlockAnimationCurve,
                    delegate (DDAnimator.AnimationEventType type)
                    {
                        if (type == DDAnimator.AnimationEventType.FinishAnimating)
                        {
                            Debug.Log("Animation Finished Yay!");
                        }
                    }
                );
        }
        if(this.nodeType == TreeNodeDataObject.NodeType.RewardNode)
        {
            if (this.status == TreeNodeDataObject.NodeStateEnum.Unlockable)
            {
                // Only the status field changes, so NowUnlocked can play the transition and redraw.
                this.status = TreeNodeDataObject.NodeStateEnum.Unlocked;
            }
            this.NowUnlocked();
        }

    }

	/// <summary>
	/// Hides all four state objects, shows and tints the one for the given status, and records it
	/// in uiState.
	/// </summary>
	private void SetUI(TreeNodeDataObject.NodeStateEnum givenStatus)
	{
		this.Locked.SetActive (false);
		this.Unlocked.SetActive (false);
		this.Finished.SetActive (false);
		this.Unlockable.SetActive (false);

		if (this.nodeType == TreeNodeDataObject.NodeType.MissionNode) {
			this.SetupColors (givenStatus);
		} else {
			this.SetupColorsReward(givenStatus);
		}

		this.uiState = givenStatus;
	}

	private void SetupColors(TreeNodeDataObject.NodeStateEnum givenStatus)
	{
		if (givenStatus == TreeNodeDataObject.NodeStateEnum.Done)
		{
			this.Finished.SetActive (true);
			this.Finished.GetComponent<Image> ().color = this.nodeColor;
			this.colorRing.GetComponent<Image> ().color = this.nodeColor;
		}
		else if (givenStatus == TreeNodeDataObject.NodeStateEnum.Unlocked)
		{
			this.Unlocked.SetActive (true);
			this.Unlocked.GetComponent<Image> ().color = this.nodeColor;
			this.colorRing.GetComponent<Image> ().color = this.nodeColor;
		}
		else if (givenStatus == TreeNodeDataObject.NodeStateEnum.Unlockable)
		{
			this.Unlockable.SetActive (true);
			this.Unlockable.GetComponent<Image> ().color = this.nodeColor;
			this.colorRing.GetComponent<Image> ().color = this.nodeColor;
		}
		else {
			this.Locked.SetActive (true);
			this.locked.GetComponent<Image> ().color = this.nodeColorLocked;
			this.colorRing.GetComponent<Image> ().color = this.nodeColorLocked;
		}
	}

    

	private void SetupColorsReward(TreeNodeDataObject.NodeStateEnum givenStatus)
	{
		// Reward nodes tint child 1 of the state object and child 0 of the colour ring. That ring
		// child is shown for every state except Locked.
		this.colorRing.transform.GetChild(0).gameObject.SetActive (true);
		if (givenStatus == TreeNodeDataObject.NodeStateEnum.Done)
		{
			this.Finished.SetActive (true);

			this.Finished.transform.GetChild(1).GetComponent<Image>().color = this.nodeColor;
			this.colorRing.transform.GetChild(0).GetComponent<Image>().color = this.nodeColor;
		}
		else if (givenStatus == TreeNodeDataObject.NodeStateEnum.Unlocked)
		{
            this.Unlocked.SetActive (true);

			this.Unlocked.transform.GetChild(1).GetComponent<Image>().color = this.nodeColor;
			this.colorRing.transform.GetChild(0).GetComponent<Image>().color = this.nodeColor;
		}
		else if (givenStatus == TreeNodeDataObject.NodeStateEnum.Unlockable)
		{
            this.Unlockable.SetActive (true);

			this.Unlockable.transform.GetChild(1).GetComponent<Image>().color = this.nodeColor;
			this.colorRing.transform.GetChild(0).GetComponent<Image>().color = this.nodeColor;
		}
		else
        {
            this.Locked.SetActive (true);

			this.Locked.transform.GetChild(1).GetComponent<Image>().color = this.nodeColorLocked;
			this.colorRing.transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Moves status forward one step per call: Unlocked becomes Done, and Unlockable becomes
	/// Unlocked. The checks run in order, so a node that just changed is not caught by a later
	/// check in the same call. Only the field changes, so the UI is redrawn only when force is
	/// true.
	/// </summary>
	public void Advance(bool force = false)
	{
		if (this.status == TreeNodeDataObject.NodeStateEnum.Done)
		{
			return;
		}

		if (this.Status == TreeNodeDataObject.NodeStateEnum.Unlocked)
		{
			this.status = TreeNodeDataObject.NodeStateEnum.Done;
		}

		if (this.Status == TreeNodeDataObject.NodeStateEnum.Unlockable)
		{
			this.status = TreeNodeDataObject.NodeStateEnum.Unlocked;
		}
			

		if (this.status == TreeNodeDataObject.NodeStateEnum.Locked)
		{
			bool unlock = true;
			foreach (SportsNode node in this.PreviousNodes) 
			{
				if (node.status == TreeNodeDataObject.NodeStateEnum.Done)
				{
					unlock = false;
					break;
				}
			}
            // With force, a locked node becomes Unlockable whatever its previous nodes' states.
            if (!unlock || force)
			{
				this.status = TreeNodeDataObject.NodeStateEnum.Unlockable;
			}
		}

		if (force)
		{
			// Assigning to itself goes through the setter, so SetUI redraws the node with the new
			// status.
			this.Status = this.Status;
		}
	}

	public void SetHighlight(bool onOff)
	{
	}

	public void SetColor(Color col)
	{
		// Only the field changes; the new colour shows on the next SetUI.
		nodeColor = col;
	}

	public void SelectNotAllowed() {
		DDBasicAnimations.SimpleTransformScaling(transform, 0.5f, this.DidNotUnlockAnimationCurve);
	}
}

[System.Serializable]
public class SportsNodeRequirement
{
	[SerializeField]
	private string Name = "ExampleRequirement";
	public bool IsSatisfied()
	{
		return false;
	}
}
