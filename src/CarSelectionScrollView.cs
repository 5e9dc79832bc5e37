/*
 * Builds and drives one player's car picker: a scrolling list whose index 0 is a random entry and
 * whose other indices map to the sorted unlockable cars. CreateList sorts the cars and sets the
 * item count; the base view then asks ObjectAtIndex for items, which are built once and cached
 * until Refresh destroys them all. ItemSelected writes the choice into the match settings, updates
 * that player's portrait and name label, and for an unowned car wires the price button to a buy or
 * out-of-coins popup. A successful purchase refreshes the list and scrolls back to the bought car.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Utils;

/// <summary>
/// The behavior for a simple scroll view of objects.
/// </summary>
public class CarSelectionScrollView : ScrollViewBehavior, ScrollViewBehavior.Listener
{
    private const bool HIDE_ACHIEVEMENT_CARS = false;
    public GameObject scrollViewItemPrefab;
    public GameObject p1Portrait;
    public GameObject p2Portrait;
    public GameObject highlightImageObj;
    /// <summary>
    /// 1 selects blue sprites, p1Portrait and matchSettings.p1Car; any other value selects red
    /// sprites, p2Portrait and p2Car.
    /// </summary>
    public int playerIndex = 1;
    
    /// <summary>
    /// Is the view currently pointed at an item that the player has not yet unlocked?
    /// </summary>
    public bool UnlockedItemSelected { get { return _unlockedItemSelected; } private set { _unlockedItemSelected = value; } }
    
    // Private Variables
    private MenuHandler _menuhandler;
    /// <summary>
    /// Sorting order given to the thumbnails and to the random entry's SpriteRenderer.
    /// </summary>
    public int sortOrderAddition = 5;
    private bool _unlockedItemSelected = true;
    /// <summary>
    /// Sorted cars; view index i shows _cars[i - 1], because index 0 is the random entry.
    /// </summary>
    private List<CarBehavior> _cars = new List<CarBehavior>();
    /// <summary>
    /// Keyed by view index. Entries outlive scrolling out of view, because ObjectHidden does
    /// nothing, and are destroyed only by Refresh.
    /// </summary>
    private Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();

    /// <summary>
    /// Runs again after every Refresh, so the order always reflects the player's current ownership.
    /// </summary>
    public override void CreateList()
    {
        if (_menuhandler == null)
        {
            _menuhandler = FindObjectOfType<MenuHandler>();
        }

        _cars.Clear();

        // first add all the unlockable cars
        GameManager gman = SingletonBase<GameManager>.Instance;

        foreach (CarBehavior car in StaticDataObjects.Cars)
        {
            // Only cars with NA as their unlock route are left out of the list.
            if (car.unlockedBy == UnlockedBy.None) { continue; }
            _cars.Add(car);
        }

        // ordering
        _cars.Sort((x, y) => {
            bool xUnlocked = gman.PlayerData.openCarIds.Contains(x.id);
            bool yUnlocked = gman.PlayerData.openCarIds.Contains(y.id);

            // unlocked and has been achieved
            if (xUnlocked && !yUnlocked)
                return -1;

            // the other way around
            else if (!xUnlocked && yUnlocked)
                return 1;

            // by theme

            else
            {
                int xTheme = (int)x.theme;
                int yTheme = (int)y.theme;

                if (xTheme != yTheme)
                    return xTheme - yTheme;

                return (x.id.CompareTo(y.id));
            }

        });

        // One extra slot for the random entry at index 0, so 5 cars give 6 items.
        itemCount = _cars.Count + 1;
        // Routes selections from the base view to ItemSelected.
        listener = this;
        CurrentItem = 0;
    }

    /// <summary>
    /// Returns the cached item, or null on a cache miss unless loadIfNotInCache is set, in which
    /// case it builds and caches the item.
    /// </summary>
    public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
    {
        GameObject obj;

		try
        {
            obj = _itemCache[index];

            CarSelectionScrollViewItem svi = obj.GetComponent<CarSelectionScrollViewItem>();

		    // check it isn't purchased
		    if (svi.isLocked && SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(svi.objectId))
		    {   
	            svi.infobuttonObj.SetActive(false);
		        svi.nameObj.SetActive(true);
			            
			    // un-fade it
			    Image img = svi.imageObj.GetComponent<Image>();
		        img.color = Color.white;
				
                    
                // item cache is already updated
		    }
		}
		
		catch (System.Collections.Generic.KeyNotFoundException)
		{
			obj = null;
		}

        
        if (obj == null && loadIfNotInCache)
        {
            // Index 0 passes a null car, which produces the random entry.
            obj = CreateCarScrollViewItem(playerIndex == 1, index == 0 ? null : _cars[index - 1]);
            _itemCache[index] = obj;
        }

        return obj;
    }

    public override void ObjectHidden(GameObject item)
    {
        // Normally, we would destroy the item here, but we are caching the stage item objects
    }

    /// <summary>
    /// Creates the car scroll view item.
    /// </summary>
    /// <returns>The car scroll view item.</returns>
    /// <param name="isBlue">If set to <c>true</c> is blue.</param>
    /// <param name="car">Car.</param>
    GameObject CreateCarScrollViewItem(bool isBlue, CarBehavior car)
    {
        // Sprite keys are the car's nameKey plus "_blue_built" or "_red_built".
        StringBuilder sb = new StringBuilder();
        string name = string.Empty;
        List<Sprite> sprites = new List<Sprite>();
        bool locked = false;

        // if the item is empty the use the random char
        if (car == null)
        {
            // The random entry collects the built sprite of every owned car from the full
            // StaticDataObjects.Cars array, so it can carry several sprites.
            string fileName = "_blue_built";

            if (!isBlue) fileName = "_red_built";

            for (int i = 0; i < StaticDataObjects.Cars.Length; i++)
            {
                if (SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(StaticDataObjects.Cars[i].id))
                {
                    sprites.Add(SingletonBase<AssetManager>.Instance.GetSprite(StaticDataObjects.Cars[i].nameKey + fileName, false));
                }
            }
            name = SingletonBase<LocalizationManager>.Instance.GetString("random");

        }
		else
		{
			sb.Append(car.nameKey);
	        name = SingletonBase<LocalizationManager>.Instance.GetString(car.localizationKey);
	        // chars files 
	        if (isBlue)
	        {
	            sb.Append("_blue_built");
	            
	        }
	        else
	        {
	            sb.Append("_red_built");
	            
	        }
	        Sprite spr = SingletonBase<AssetManager>.Instance.GetSprite(sb.ToString(), false);
	        sprites.Add(spr);

	        bool isOwned = SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(car.id);

	        // Only unowned cars unlocked by achievement get locked set, and that value is passed
	        // on as the hasButton argument.
	        if (!isOwned && car.unlockedBy == UnlockedBy.Achievement)
	        {
                        locked = true;
	        }

            // Id 90 is never flagged, whatever its ownership or unlock route.
            if (car.id == 90)
	        {
	            locked = false;
	        }
			
        }

        // The random entry gets objectId 0, which later code uses to tell it apart from real cars.
        return CreateScrollViewItem(name, sprites.ToArray(), locked, car == null ? 0 : car.id, isBlue);
    }
    
    
    /// <summary>
    /// Creates the scroll view item.
    /// </summary>
    /// <returns>The scroll view item.</returns>
    /// <param name="name">Name.</param>
    /// <param name="sprites">Sprites.</param>
    /// <param name="hasButton">If set to <c>true</c> has button.</param>
    /// <param name="objectId">Object identifier.</param>
    /// <param name="isBlue">If set to <c>true</c> is blue.</param>
    GameObject CreateScrollViewItem(string name, Sprite[] sprites, bool hasButton, int objectId, bool isBlue)
    {
        // Instantiates the prefab and, for real cars only, attaches a thumbnail from GameManager,
        // passing whether the car is unowned.
        GameObject obj = Instantiate(scrollViewItemPrefab);

        GameObject thumb = null;
        if (objectId > 0)
            thumb = SingletonBase<GameManager>.Instance.GetThumbnail(objectId, isBlue, -1, null, !SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(objectId), null, string.Empty, true, "UI", sortOrderAddition);

        if (thumb != null)
        {
            // Reparented under the item, with z set to 0 and scale reset, so it sits flat at the
            // item's own scale.
            thumb.transform.parent = obj.transform;
            Vector3 localPos = thumb.transform.localPosition;
            localPos.z = 0f;
            thumb.transform.localPosition = localPos;
            thumb.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        
        CarSelectionScrollViewItem item = obj.GetComponent<CarSelectionScrollViewItem>();
        // Shows several sprites only when there is more than one, which only the random entry can
        // have. The lock flag is true for any unowned real car.
        item.CreateScrollViewItem(name, sprites, hasButton, sprites.Length > 1, objectId != 0 && !SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(objectId), Utils.ItemType.Car, isBlue: isBlue, id: objectId);
        item.objectId = objectId;

        
        // Real cars hide their Image because the thumbnail shows the car. The random entry keeps
        // its image and gets the same sorting order as the thumbnails.
        if (objectId != 0 && item.imageObj != null)
        {
            Image spriteImage = item.imageObj.GetComponent<Image>();

            if (spriteImage != null)
            {
                spriteImage.enabled = false;
            }
        }
        else if (item.imageObj != null && item.imageObj.GetComponent<SpriteRenderer>() != null)
        {
            item.imageObj.GetComponent<SpriteRenderer>().sortingOrder = sortOrderAddition;
        }

        
        return obj;
    }
    
    
    
    
    /// <summary>
    /// Called when an item in the view is selected
    /// </summary>
    /// <param name="item">the item that was selected</param>
    public void ItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        CarSelectionScrollViewItem sItem = item.GetComponent<CarSelectionScrollViewItem>();

        // Portrait paths follow the pattern "character_portrait_" + id + "_blue" or "_red", so the
        // random entry loads id 0.
        if (playerIndex == 1)
        {
            SingletonBase<GameManager>.Instance.matchSettings.p1Car = sItem.objectId;
            
            Image img = p1Portrait.GetComponent<Image>();
            Sprite spr = Resources.Load<Sprite>("Character Portraits/character_portrait_" + sItem.objectId + "_blue");
            img.sprite = spr;

            // fade out
            if (sItem.isLocked && sItem.objectId != 0)
            {
                // A locked real car is shown as a black silhouette.
                img.color = Color.black;
            }
            else
            {
                img.color = Color.white;
            }
        }
        else
        {
            SingletonBase<GameManager>.Instance.matchSettings.p2Car = sItem.objectId;
            
            Image img = p2Portrait.GetComponent<Image>();
            Sprite spr = Resources.Load<Sprite>("Character Portraits/character_portrait_" + sItem.objectId + "_red");
            img.sprite = spr;
            // fade out
            if (sItem.isLocked && sItem.objectId != 0)
            {
                img.color = Color.black;
            }
            else
            {
                img.color = Color.white;
            }
        }
        
        
        // The random entry always counts as unlocked.
        this.UnlockedItemSelected = sItem.objectId == 0 || SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(sItem.objectId);
        
        // update the name label
        currentItemName.text = sItem.name;

        // if the object has been purchased then...  
        if (UnlockedItemSelected)
        {
            // hide the button
            currentItemName.transform.GetChild(0).GetComponent<EmergeButtonScript>().Hide();

            // through in a capital as well
            string name = currentItemName.text;
            // Capitalises only the first character, so "random" becomes "Random".
            string firstChar = name.Substring(0, 1);
            firstChar = firstChar.ToUpperInvariant();
            name = name.Remove(0, 1);

            currentItemName.text = firstChar + name;
        }
        else
        {
            // otherwise show it
            bool canbebought = true;
            currentItemName.transform.GetChild(0).GetComponent<EmergeButtonScript>().Show();
            currentItemName.text = string.Empty;

            // set the price to the value in the static data files
            if (DriveAheadStoreAssets.CHARACTERPRIZES.ContainsKey(sItem.objectId))
            {
                currentItemName.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = DriveAheadStoreAssets.CHARACTERPRIZES[sItem.objectId].ToString();
            }
            else
            {
                currentItemName.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "No Price Found";
                canbebought = false;
            }

            // remove all the listeners first
            currentItemName.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();

            // set the behaviour
            currentItemName.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                if (canbebought == true)
                {
                    // Scrolling stays disabled while a popup is open. Each popup's close path
                    // turns it back on.
                    this.touchEnabled = false;
                    this.CancelAllTouches();

                    Popup pop = _menuhandler.GetPopup(Popups.DirectBuy);

                    Popup.BtnDelegate ui, up;

                    // work out the sprite
                    Image img = sItem.imageObj.GetComponent<Image>();
                    // Real cars have a disabled Image; otherwise the sprite comes from a
                    // SpriteRenderer.
                    Sprite spr = null;

                    if (img != null)
                    {
                        spr = img.sprite;
                    }
                    else
                    {
                        spr = sItem.imageObj.GetComponent<SpriteRenderer>().sprite;
                    }

                    // work out the first btn
                    if (SingletonBase<GameManager>.Instance.PlayerData.coins >= DriveAheadStoreAssets.CHARACTERPRIZES[sItem.objectId])
                    {
                        pop.Init(SingletonBase<LocalizationManager>.Instance.GetFormattedString("use_x_coins_to_buy_y", DriveAheadStoreAssets.CHARACTERPRIZES[sItem.objectId].ToString(), sItem.name), string.Empty, DriveAheadStoreAssets.CHARACTERPRIZES[sItem.objectId].ToString(), sItem.name, string.Empty, spr, default(Vector2), ui = delegate ()
                        {
                            this.touchEnabled = true;
                            pop.Hide();

                        }, up = delegate ()
                        {
                            // On success, Refresh rebuilds the list and resets CurrentItem to 0.
                            // The bought car now sorts among the owned cars, so the loop loads
                            // items in order until it finds its id, and then scrolls there.
                            bool buyCharacter = SingletonBase<GameManager>.Instance.BuyCharacter(sItem.objectId);

                            if (buyCharacter == true)
                            {
                                _unlockedItemSelected = true;
                                sItem.isLocked = false;

                                this.Refresh();

                                int index = 0;
                                for (int i = 0; i < this.ItemCount; i++)
                                {
                                    GameObject obj = this.ObjectAtIndex(i, true);
                                    CarSelectionScrollViewItem bItem = obj.GetComponent<CarSelectionScrollViewItem>();

                                    if (bItem.objectId == sItem.objectId)
                                    {
                                        break;
                                    }

                                    index++;
                                }

                                this.GoToItem(index, true);
                            }

                            // The open buy popup is turned into the result dialog: new title,
                            // check-mark button with both child labels hidden, and a single
                            // listener that closes it and re-enables touch.
                            pop.titleObj.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("new_character");
                            pop.SetButtonImage(pop.button2Obj, SingletonBase<AssetManager>.Instance.GetSprite("CheckButtonSmallUp", false), SingletonBase<AssetManager>.Instance.GetSprite("CheckButtonSmallDown", false));
                            pop.button2Obj.transform.GetChild(0).gameObject.SetActive(false);
                            pop.button2Obj.transform.GetChild(1).gameObject.SetActive(false);

                            pop.button2Obj.GetComponent<Button>().onClick.RemoveAllListeners();
                            pop.GetComponent<Animator>().SetTrigger("Show");
                            pop.uiParticleEffect.SetActive(true);

                            pop.button2Obj.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                pop.Hide();
                                this.touchEnabled = true;
                            });

                        }, -1f);

                        _menuhandler.ShowPopup(pop, true);
                        // Set after ShowPopup so the popup draws above the scroll items.
                        pop.GetComponent<Canvas> ().sortingOrder = 2500;
                    }
                    else
                    {
                        pop = _menuhandler.GetPopup(Popups.OutOfCoins);
                        pop.Init(SingletonBase<LocalizationManager>.Instance.GetString("not_enough_coins"), SingletonBase<LocalizationManager>.Instance.GetString("get_more_coins_to_buy_new_content"), string.Empty, string.Empty, string.Empty, null, default(Vector2), ui = delegate ()
                        {
                            this.touchEnabled = true;
                            pop.Hide();

                        }, up = delegate ()
                        {
                            this.touchEnabled = true;
                            pop.Hide();
                            // The second button closes the popup and moves on to the IAP shop
                            // screen.
                            _menuhandler.TransitionToNextScreen(Menus.IAPShop);
                        }, -1f);

                        _menuhandler.ShowPopup(pop, true);
                        pop.GetComponent<Canvas> ().sortingOrder = 2500;
                    }
                }
            });
        }

        // Plays on every selection, including the one made by OnEnable.
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("char_swap", 0.4f, 1f, 0f, true);
    }
    
    
    /// <summary>
    /// Reapplies the current selection each time the view is enabled, so the portrait, match
    /// setting and label match CurrentItem. It builds that item if it is not cached.
    /// </summary>
    void OnEnable()
    {
        ItemSelected(ObjectAtIndex(CurrentItem, true), this);
    }
    
    
    
    public override void ScrollUpdate()
    {
        base.ScrollUpdate();
    }





    /// <summary>
    /// The highlight helpers do nothing when no highlight object is assigned.
    /// </summary>
    void Highlight()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.SetActive(true);
        }
    }

    void ResetAnimation()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.GetComponent<Animator>().SetTrigger("Reset");
        }
    }

    void UnHighlight()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.SetActive(false);
        }
    }


    /// <summary>
    /// Refresh this instance.
    /// 
    /// This is called when an item is bought.
    /// </summary>
	public void Refresh()
    {
        // The cache values are copied to an array before the dictionary is cleared, so the objects
        // can still be destroyed afterwards. CreateList then re-sorts the cars using the current
        // ownership.
        base.Refresh();

        // empty the cache
        this.CurrentItem = 0;

        GameObject[] arr = new GameObject[_itemCache.Count];

        int i = 0;
        foreach (GameObject obj in this._itemCache.Values)
        {
            arr[i] = obj;
            i++;
        }
        _itemCache.Clear();

        for (int j = arr.Length - 1; j >= 0; j--)
        {
            Destroy(arr[j]);
        }

        arr = null;

        CreateList();
    }

    /// <summary>
    /// Ignores id and rebuilds the whole list.
    /// </summary>
    public void UnlockCar(int id)
    {
        this.Refresh();
    }
}
