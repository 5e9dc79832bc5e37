/*
 * Runs a slot-style prize draw. A click on the machine button charges 100 coins or uses a free
 * spin, picks a random prize from ContentProvider and starts the Play coroutine. Play scrolls a
 * strip of sprite renderers in three phases (wind-up, loop, wind-down), then shows the prize in
 * the middle renderer and calls End, which awards it and saves. A per-frame WaitForInput coroutine
 * keeps the button sprites and enabled state in step with the animate flag and the player's coins.
 * The animate and endAnimation flags are shared between the click handlers, Stop and Play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrizeMachineUI : MonoBehaviour
{
    /// <summary>
    /// Moved only along local y by MoveObject; it wraps between -MaxmimumOffset and
    /// +MaxmimumOffset, and Play snaps it back to zero at the end.
    /// </summary>
    [SerializeField]
    private Transform ObjectToMove;

    /// <summary>
    /// Each curve is sampled with normalized time (elapsed / phase time) and multiplied by its
    /// scale; the result is a per-frame y displacement, not a position.
    /// </summary>
    [SerializeField]
    private AnimationCurve WindUp;
    [SerializeField]
    private AnimationCurve Loop;
    [SerializeField]
    private AnimationCurve WindDown;

    /// <summary>
    /// Pool for the four side renderers. RandomizeAllImages draws four distinct indices from it, so
    /// it needs at least four entries or that loop never ends.
    /// </summary>
    [SerializeField]
    private List<Sprite> ListOfRandomImages;
    [SerializeField]
    private List<Sprite> GiftSprite;
    private Sprite[] ShownSprites = new Sprite[7];
    /// <summary>
    /// Indices 1, 2, 4 and 5 get random sprites. Index 3 is the prize slot and is never randomized.
    /// OnEnable copies index 0 into index 3.
    /// </summary>
    [SerializeField]
    private List<SpriteRenderer> Renderers;

    /// <summary>
    /// Wrap threshold for MoveObject. Play's final snap check uses a literal 50 rather than this
    /// field.
    /// </summary>
    [SerializeField]
    private float MaxmimumOffset = 50f;

    [SerializeField]
    private float WindUpTime = 1f;
    [SerializeField]
    private float WindUpScale = 1f;

    [SerializeField]
    private float LoopTime = 1f;
    [SerializeField]
    private float LoopScale = 1f;

    [SerializeField]
    private float WindDownTime = 1f;
    [SerializeField]
    private float WindDownScale = 1f;

    private int currentIndex = 3;
    private int middleIndex = 3; // ( 7 / 2) rounded down

    private enum PrizeMachineAnimationState
    {
        Start,
        Loop,
        End,
    }
    /// <summary>
    /// Advanced by Play only; the click handlers read the animate flag instead.
    /// </summary>
    private PrizeMachineAnimationState currentState;

    /// <summary>
    /// True from the start of Play until after End has run. It blocks a second spin, turns on the
    /// background tap area and selects the pressed button sprites.
    /// </summary>
    private bool animate;
    /// <summary>
    /// Set by Stop, either from a background tap or when the loop phase reaches LoopTime. Play's
    /// loop phase reads it to enter the wind-down phase.
    /// </summary>
    private bool endAnimation;
    public enum PrizeMachineStateChanged{
        Started,
        Ended,
    }
    public delegate void OnStateChangedDelegate(PrizeMachineStateChanged state);
    /// <summary>
    /// Invoked with Started after a spin begins and with Ended from End. Because OnDisable calls
    /// End, Ended also fires when the object is disabled while idle.
    /// </summary>
    public OnStateChangedDelegate stateChangedDelegate;

    [SerializeField]
    private Sprite PrizeWonSprite;

    [SerializeField]
    private Sprite ButtonUnavailableSprite;
    [SerializeField]
    private Sprite ButtonDownSprite;
    [SerializeField]
    private Sprite ButtonUpSprite;
    [SerializeField]
    private Sprite ButtonFreeDownSprite;
    [SerializeField]
    private Sprite ButtonFreeUpSprite;


    [SerializeField]
    private UnityEngine.UI.Button PrizeMachineButton;
    [SerializeField]
    private UnityEngine.UI.Button BackgroundButton;
    private UnityEngine.UI.Image PrizeMachineButtonImage;
    private UnityEngine.UI.Image PrizeMachineBackgroundButtonImage;

    /// <summary>
    /// Non-null only between WinAPrize and End. End awards the prize only while it is set and then
    /// clears it, so the prize is given once.
    /// </summary>
    private PrizeMachineObject PrizeWonObject;

    /// <summary>
    /// The skin thumbnail from the previous spin. It is destroyed on the next strip wrap or in
    /// Stop, so two thumbnails never stay under the prize slot.
    /// </summary>
    private GameObject OldPrizeWon;
    /// <summary>
    /// Set only for skin-part prizes. For other prizes it stays null, and Play shows PrizeWonSprite
    /// instead.
    /// </summary>
    private GameObject NewPrizeWon;
    /// <summary>
    /// Unity calls OnEnable before the first Start. This flag keeps OnEnable from starting a second
    /// WaitForInput before Init has cached the button images.
    /// </summary>
    private bool isInit;
    private Coroutine waitForInputRoutine;

    /// <summary>
    /// Local count set through SetFreeSpins. While it is positive, a spin costs no coins, End does
    /// not touch pendingCoins, and the "free" button sprites are used.
    /// </summary>
    private int freeSpins = 0;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Caches the two button images that WaitForInput writes to every frame, so the coroutine must
    /// start after these assignments.
    /// </summary>
    void Init()
    {
        RandomizeAllImages();

        PrizeMachineButtonImage = PrizeMachineButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
        PrizeMachineBackgroundButtonImage = BackgroundButton.GetComponent<UnityEngine.UI.Image>();

        waitForInputRoutine = StartCoroutine(WaitForInput());

        // During the first-time flow, the spin button is highlighted. WinAPrize clears the
        // highlight when a spin starts.
        if (GameManager.Instance.PlayerData.gamePhase == (int)FTFPhase.PrizeMachine)
        {
            FirstTimeFlowHighlighter.Instance.ResetHighlight();
            FirstTimeFlowHighlighter.Instance.Highlight(PrizeMachineButton.gameObject, new Vector2(-1, 0), 35);
        }
        isInit = true;
    }

    // The middle gift-photo is the prize that we're going to show at the end of the animation
    // Therefore, avoid that in the randomization
    private void RandomizeAllImages()
    {
        // Get 4 random indices
        HashSet<int> resultKeys = new HashSet<int>();
        // A HashSet ignores repeated draws, so the loop runs until four different indices have
        // been picked.
        while (resultKeys.Count < 4) {
            int index = UnityEngine.Random.Range(0, ListOfRandomImages.Count);
            resultKeys.Add(index);
        }


        List<int> keys = new List<int>();
        foreach(int key in resultKeys){
            keys.Add(key);
        }

        // Random index 0 = Renderers[1]

        // Random index 1 = Renderers[2]
        // Random index 2 = Renderers[4]
        
        // Random Index 3 = Renderers[5]

        Renderers[1].sprite = ListOfRandomImages[keys[0]];

        Renderers[2].sprite = ListOfRandomImages[keys[1]];
        Renderers[4].sprite = ListOfRandomImages[keys[2]];

        Renderers[5].sprite = ListOfRandomImages[keys[3]];
    }


    /// <summary>
    /// Finishes a spin. If a prize is pending, it settles the cost, gives the prize, advances the
    /// first-time phase if needed and saves, then reports Ended.
    /// </summary>
    void End()
    {
        if (GameManager.Instance != null)
        {

            if (PrizeWonObject != null)
            {
                // WinAPrize moved 100 coins into pendingCoins for a paid spin, and here they are
                // removed from pending once the prize is granted. A free spin only lowers the
                // local counter.
                if(freeSpins > 0) {
                    freeSpins--;
                } else {
                    GameManager.Instance.PlayerData.pendingCoins -= 100;
                }

                ContentProvider.Instance.GivePrize(PrizeWonObject);
                

                // In the first-time flow, the phase advances exactly once, on the first completed
                // spin.
                if (GameManager.Instance.PlayerData.gamePhase == (int)FTFPhase.PrizeMachine)
                {
                    GameManager.Instance.PlayerData.gamePhase++;

                    AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);

                    GameManager.Instance.SaveGame();
                }

                GameManager.Instance.SaveGameNow();
            }

            this.PrizeWonObject = null;

        }

        if (this.stateChangedDelegate != null)
        {
            this.stateChangedDelegate(PrizeMachineStateChanged.Ended);
        }
    }

    /// <summary>
    /// When the object is shown again, polling restarts, the middle slot is reset to renderer 0's
    /// sprite and the strip is recentred.
    /// </summary>
    void OnEnable()
    {
        if (isInit)
        {
            waitForInputRoutine = StartCoroutine(WaitForInput());
            Renderers[3].sprite = Renderers[0].sprite;
            this.ObjectToMove.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Stop clears the old thumbnail and ends the loop phase. End then awards any prize that was
    /// picked but not yet given.
    /// </summary>
    void OnDisable()
    {
        this.animate = false;
        Stop();
        End();

        if (waitForInputRoutine != null)
        {
            StopCoroutine(waitForInputRoutine);
            waitForInputRoutine = null;
        }
    }

    /// <summary>
    /// Polls every frame. It sets the pressed sprite, the background tap area and the button's
    /// enabled state and sprite from animate, freeSpins and coins.
    /// </summary>
    IEnumerator WaitForInput()
    {
        while (true)
        {
            // Setup button down sprite
            UnityEngine.UI.SpriteState ss = PrizeMachineButton.spriteState;

            if(freeSpins > 0) {
                ss.pressedSprite = ButtonFreeDownSprite;
            } else {
                ss.pressedSprite = ButtonDownSprite;
            }
            PrizeMachineButton.spriteState = ss;

            // Enable collider on background
            if (animate)
            {
                PrizeMachineBackgroundButtonImage.enabled = true;
            }
            else
            {
                PrizeMachineBackgroundButtonImage.enabled = false;
            }

            // For the prizemachine button
            // Handle button sprites/availability
            // Enable colider on button
            if (HasCoinsToUse())
            {
                if (animate)
                {
                    PrizeMachineButton.enabled = true;

                    if(freeSpins > 0) {
                        PrizeMachineButtonImage.sprite = ButtonFreeDownSprite;
                    } else {
                        PrizeMachineButtonImage.sprite = ButtonDownSprite;
                    }
                }
                else
                {
                    PrizeMachineButton.enabled = true;
                    PrizeMachineButton.interactable = true;
                    
                    if(freeSpins > 0) {
                        PrizeMachineButtonImage.sprite = ButtonFreeUpSprite;
                    } else {
                        PrizeMachineButtonImage.sprite = ButtonUpSprite;
                    }
                }
            }
            else // Else, disable button
            {
                PrizeMachineButton.enabled = false;

                PrizeMachineButtonImage.sprite = ButtonUnavailableSprite;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Free spins take priority. Otherwise a spin needs at least 100 coins; for example, 99 coins
    /// and no free spins gives false.
    /// </summary>
    bool HasCoinsToUse()
    {
        if(freeSpins > 0) {
            return true;
        }
        return (GameManager.Instance.PlayerData.coins >= 100);
    }

    public void SetFreeSpins(int amount) {
        freeSpins = amount;
    }

    /// <summary>
    /// Ends the loop phase and, if a previous thumbnail is still alive, destroys it and shows
    /// renderer 3 again.
    /// </summary>
    public void Stop()
    {
        if (this.OldPrizeWon != null)
        {
            Destroy(OldPrizeWon);

            if (NewPrizeWon != null)
            {
                Renderers[3].enabled = true;
            }

            OldPrizeWon = null;
        }

        this.endAnimation = true;

        Debug.Log("Stop");

    }

    public void OnClickBackgroundButton()
    {
        if (this.animate)
        {
            Stop();
        }
    }

    /// <summary>
    /// Ignored while a spin is running, so repeated clicks cannot start overlapping Play
    /// coroutines.
    /// </summary>
    public void OnClickPrizeMachineButton()
    {
        if (!this.animate)
        {
            WinAPrize();

            if (this.stateChangedDelegate != null)
            {
                this.stateChangedDelegate(PrizeMachineStateChanged.Started);
            }
        }
    }

    /// <summary>
    /// Adds a displacement and wraps past the top. With MaxmimumOffset 50, y 48 plus 5 gives 53,
    /// which is over 50, so y becomes -50. Each wrap also re-randomizes the side images and
    /// destroys the old thumbnail.
    /// </summary>
    private void MoveObject(float amount)
    {
        Vector3 pos = this.ObjectToMove.localPosition;
        pos.y += amount;

        if (pos.y > MaxmimumOffset)
        {
            pos.y = -MaxmimumOffset;

            if (this.OldPrizeWon != null)
            {
                // Delete that gameobject

                Destroy(OldPrizeWon);

                OldPrizeWon = null;

                if (NewPrizeWon != null)
                {
                    Renderers[3].enabled = true;
                }
            }

            RandomizeAllImages();
        }

        this.ObjectToMove.localPosition = pos;
    }

    /// <summary>
    /// Charges for the spin, chooses the prize, prepares its visual and starts Play. It does
    /// nothing when HasCoinsToUse is false.
    /// </summary>
    private void WinAPrize()
    {
        if (HasCoinsToUse())
        {
            // A paid spin moves 100 coins from coins into pendingCoins. A free spin lowers the
            // saved PlayerData.freeSpins count, while End lowers the local counter.
            if(freeSpins <= 0) {
                // Modify money
                GameManager.Instance.PlayerData.coins -= 100;
                GameManager.Instance.PlayerData.pendingCoins += 100;
            } else {
                GameManager.Instance.PlayerData.freeSpins--;
            }


            // Remember gameobject so that we're able to delete it later
            this.OldPrizeWon = this.NewPrizeWon;

            this.PrizeWonObject = ContentProvider.Instance.GetRandomPrize();

            GetPrizeUIComponent(PrizeWonObject);

            StartCoroutine(Play());

            if (GameManager.Instance.PlayerData.gamePhase == (int)FTFPhase.PrizeMachine)
            {
                FirstTimeFlowHighlighter.Instance.ResetHighlight();
            }
        }
    }

    /// <summary>
    /// Sets PrizeWonSprite for sprite prizes, or builds NewPrizeWon for skin parts. Play later
    /// shows whichever one exists.
    /// </summary>
    void GetPrizeUIComponent(PrizeMachineObject prize)
    {
        NewPrizeWon = null;

        switch (prize.PrizeType)
        {
            case PrizeMachineObject.PrizeMachinePrizeType.List:
            {
                break;
            }
            case PrizeMachineObject.PrizeMachinePrizeType.Coin:
            {
                PrizeMachineItemCoins asCoins = prize as PrizeMachineItemCoins;

                // Only 50 and 75 have sprites. Any other coin amount keeps the PrizeWonSprite from
                // the previous spin.
                if (asCoins.CoinAmount == 50)
                {
                    PrizeWonSprite = AssetManager.Instance.GetSprite("coins50", false);
                }
                else if (asCoins.CoinAmount == 75)
                {
                    PrizeWonSprite = AssetManager.Instance.GetSprite("coins75", false);
                }
                
				CoinCountUpdater.CoinsAddedFrom (transform.position);
            
                break;
            }
            case PrizeMachineObject.PrizeMachinePrizeType.Character:
            {
                PrizeMachineItemCharacter asCharacter = prize as PrizeMachineItemCharacter;
                // The resource path is built from the character enum's integer value.
                PrizeWonSprite = Resources.Load<Sprite>("Character Portraits/character_portrait_" + ((int)asCharacter.Character).ToString() + "_blue");

                break;
            }
            case PrizeMachineObject.PrizeMachinePrizeType.Arena:
            {
                PrizeMachineItemArena asArena = prize as PrizeMachineItemArena;
                PrizeWonSprite = AssetManager.Instance.GetSprite("level" + ((int)asArena.Arena).ToString(), false);

                break;
            }
            case PrizeMachineObject.PrizeMachinePrizeType.UpgradePoint:
            {
                PrizeMachineItemUpgradePoint asUpgradePoint = prize as PrizeMachineItemUpgradePoint;
                PrizeWonSprite = AssetManager.Instance.GetSprite("upgradepoint" + asUpgradePoint.UpgradePointAmount.ToString() + "_" +  ((int)asUpgradePoint.Character).ToString(), false);

                break;
            }
            case PrizeMachineObject.PrizeMachinePrizeType.SkinPart:
            {
                PrizeMachineItemSkinPart asSkinPart = prize as PrizeMachineItemSkinPart;

                List<SkinGroups> skinsToShow = new List<SkinGroups>();

                // Lists every skin group except the won one; it is passed to GetThumbnail together
                // with the skin ID.
                foreach (SkinGroups s in System.Enum.GetValues(typeof(SkinGroups)))
                {
                    if(s != asSkinPart.SkinGroup) {
                        skinsToShow.Add(s);
                    }
                }
                
                NewPrizeWon = GameManager.Instance.GetThumbnail((int)asSkinPart.Character, true, -1, skinsToShow, true, null, asSkinPart.SkinID, true, "UI",5);

                // Kept hidden until Play's end phase parents it under renderer 3.
                NewPrizeWon.SetActive(false);

                break;
            }



            // An unrecognized prize type throws here, after WinAPrize has already charged for the
            // spin.
            default: throw new ArgumentOutOfRangeException();
        }

    }

    /// <summary>
    /// Runs one spin: wind-up for WindUpTime, loop until endAnimation is set, then wind-down and
    /// snap. It calls End before clearing animate.
    /// </summary>
    IEnumerator Play()
    {
        float prizeMachineTime = 0;

        currentState = PrizeMachineUI.PrizeMachineAnimationState.Start;

        endAnimation = false;
        animate = true;

        // Ends after WindUpTime seconds even if state stays Start, because of the break below.
        while (currentState == PrizeMachineUI.PrizeMachineAnimationState.Start)
        {
            this.MoveObject(WindUpScale * this.WindUp.Evaluate(prizeMachineTime / WindUpTime));

            prizeMachineTime += Time.deltaTime;

            if (prizeMachineTime >= WindUpTime)
            {
                break;
            }

            yield return null;
        }

        currentState = PrizeMachineUI.PrizeMachineAnimationState.Loop;

        prizeMachineTime = 0;

        while (currentState == PrizeMachineUI.PrizeMachineAnimationState.Loop)
        {

            // When stopped, the prize is placed in the middle slot. A thumbnail is parented at
            // renderer 3's origin with the renderer hidden; otherwise renderer 3 shows
            // PrizeWonSprite.
            if (this.endAnimation)
            {
                currentState = PrizeMachineUI.PrizeMachineAnimationState.End;

                if (this.NewPrizeWon != null)
                {
                    this.NewPrizeWon.SetActive(true);
                    this.Renderers[3].enabled = false;

                    this.NewPrizeWon.transform.SetParent(Renderers[3].transform);
                    this.NewPrizeWon.transform.localPosition = Vector3.zero;

                }
                else
                {
                    this.Renderers[3].enabled = true;
                    this.Renderers[3].sprite = this.PrizeWonSprite;
                }

                break;
            }
            else
            {
                this.MoveObject(LoopScale * this.Loop.Evaluate(prizeMachineTime / LoopTime));

                prizeMachineTime += Time.deltaTime;

                // If nobody taps, the loop stops itself after LoopTime seconds by calling Stop,
                // which sets endAnimation for the next frame.
                if (prizeMachineTime >= LoopTime)
                {
                    prizeMachineTime = 0f;
                    this.Stop();
                }
            }

            yield return null;

        }


        // Replace middle photo with gift photo
        ShownSprites[middleIndex] = PrizeWonSprite;

        prizeMachineTime = 0;

        // Follows the wind-down curve for WindDownTime. After that it keeps moving at the curve's
        // final value until y is strictly inside (-50, 50), then breaks.
        while (currentState == PrizeMachineUI.PrizeMachineAnimationState.End)
        {
            if (prizeMachineTime < WindDownTime)
            {
                this.MoveObject(WindDownScale * this.WindDown.Evaluate(prizeMachineTime / WindDownTime));
                prizeMachineTime += Time.deltaTime;
            }
            else
            {

                // Once we're within a specific area
                // Stop scrolling and snap to the desired position
                if (this.ObjectToMove.localPosition.y < 50f && this.ObjectToMove.localPosition.y > -50)
                {
                    break;
                }
                else
                {
                     this.MoveObject(WindDownScale * this.WindDown.Evaluate(1));
                }
            }

            yield return null;
        }


        // Now, if the object wasn't in a good place, let's place it there. 
        // Instead of doing it on the while loop above

        this.ObjectToMove.localPosition = Vector3.zero;


        // End runs while animate is still true, so WaitForInput cannot re-enable spinning before
        // the prize is awarded.
        this.End();


        this.animate = false;
    }
}
