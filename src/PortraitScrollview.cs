/*
 * Builds a carousel of playable characters and reacts to whichever one the player lands on.
 * CreateList collects every car whose unlock type is not None and sorts it: unlocked cars first,
 * then by theme, then by id. ObjectAtIndex then creates carousel items on demand from that sorted
 * list and caches them by position. The class registers itself as its own listener, so
 * ItemSelected receives every selection. It then either shows the upgrade panel for an owned
 * character or starts the coin purchase flow for a locked one. CreateList must run first, because
 * it fills _cars and finds the MenuHandler that ItemSelected and the purchase popups depend on.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PortraitScrollView : ScrollViewBehavior, ScrollViewBehavior.Listener
{
    private const bool HIDE_ACHIEVEMENT_CARS = false;

    /// <summary>
    /// Instantiated once per carousel entry; the prefab must carry a CarSelectionScrollViewItem,
    /// since every lookup here calls GetComponent for it without a null check.
    /// </summary>
    public GameObject scrollViewItemPrefab;

    /// <summary>
    /// Shows the selected character's localized name, or the "locked" string when the selection is
    /// not owned.
    /// </summary>
    public Text characterName;
    /// <summary>
    /// Must have an EmergeButtonScript, a Button and a child Text, which receives the coin price.
    /// </summary>
    public GameObject DirectBuy;

    public bool UnlockedItemSelected
    {
        get { return _unlockedItemSelected; }
        private set { _unlockedItemSelected = value; }
    }
    
    private bool _unlockedItemSelected = true;

    private MenuHandler _menuhandler;
    /// <summary>
    /// Cars in display order; a carousel index is a position in this list.
    /// </summary>
    private List<CarBehavior> _cars = new List<CarBehavior>();
    /// <summary>
    /// Keyed by carousel index, not by car id, and filled lazily by ObjectAtIndex.
    /// </summary>
    private Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();

    public GameObject highlightImageObj;

    /// <summary>
    /// Only the value 1 makes new items blue.
    /// </summary>
    public int playerIndex = 1;

    public override void CreateList()
    {
        if (_menuhandler == null)
        {
            _menuhandler = FindObjectOfType<MenuHandler>();
        }
        
        GameManager gman = GameManager.Instance;

        foreach (CarBehavior d in StaticDataObjects.Cars)
        {
            // Cars with UnlockedBy.None never appear in the carousel.
            if (d.unlockedBy == Utils.UnlockedBy.None)
            {
                continue;
            }
            _cars.Add(d);        
        }
        // Example: an unlocked car with id 5 and theme 2 sorts before a locked car with id 1 and
        // theme 0. Two unlocked cars with the same theme are ordered by ascending id.
        _cars.Sort(
        (x, y) =>
        {
            // Sort by item unlocked, then theme, then id
            bool xUnlocked = gman.PlayerData.openCarIds.Contains(x.id);
            bool yUnlocked = gman.PlayerData.openCarIds.Contains(y.id);
            
            if(xUnlocked && !yUnlocked)
            {
                return -1;
            }
            else if(!xUnlocked && yUnlocked)
            {
                return 1;
            }
            else
            {
                // A negative difference places x first, so lower theme values come earlier.
                int order = (int)x.theme - (int) y.theme;
                if(order != 0)
                {
                    return order;
                }
                else
                {
                    return x.id.CompareTo(y.id);
                }
            }
        });
        // The base scroll view pages through this many items.
        itemCount = _cars.Count;

        // Registering as listener makes the base class route selections to ItemSelected.
        listener = this;
        // Index 0 is an owned character whenever the player owns any listed car, because owned
        // cars sort first.
        CurrentItem = 0;
    }

    public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
    {
        GameObject item;
        // A missing cache entry throws KeyNotFoundException, which the catch below turns into
        // null.
        try
        {
            item = _itemCache[index];

            CarSelectionScrollViewItem idk = item.GetComponent<CarSelectionScrollViewItem>();
            // Brings the look of a cached item up to date once its character is owned: hides the
            // info button and clears the tint. Refresh is what clears the isLocked flag itself.
            if (GameManager.Instance.PlayerData.openCarIds.Contains(idk.objectId))
            {
                idk.infobuttonObj.SetActive(false);
                idk.imageObj.GetComponent<Image>().color = Color.white;
            }
        }
        catch (System.Collections.Generic.KeyNotFoundException)
        {
            item = null;
        }

        // Creation happens only when the caller asks for it; otherwise an uncached index returns
        // null.
        if (item == null && loadIfNotInCache)
        {
            item = CreateCarScrollViewItem(playerIndex == 1, _cars[index]);
            _itemCache[index] = item;
        }

        return item;
    }

    public override void ObjectHidden(GameObject item)
    {
    }
    
    private GameObject CreateCarScrollViewItem(bool isBlue, CarBehavior car)
    {
        string name = string.Empty;
        List<Sprite> originalSprites = new List<Sprite>();
        bool hasButton = false;
        name = LocalizationManager.Instance.GetString(car.localizationKey);
        // The portrait path comes from the car id, e.g. id 3 loads "Character
        // Portraits/character_portrait_3_blue".
        originalSprites.Add(Resources.Load<Sprite>("Character Portraits/character_portrait_" + car.id + "_blue"));

        bool isLocked = !GameManager.Instance.PlayerData.openCarIds.Contains(car.id);
        return CreateScrollViewItem(name, originalSprites.ToArray(), hasButton, (car == null) ? 0 : car.id, isBlue);
    }

    private GameObject CreateScrollViewItem(string name, Sprite[] sprites, bool hasButton, int objectId, bool isBlue)
    {
        GameObject newItem = Instantiate<GameObject>(scrollViewItemPrefab);
        CarSelectionScrollViewItem item = newItem.GetComponent<CarSelectionScrollViewItem>();
        // An item counts as locked when its id is nonzero and the player does not own it. The
        // multi-sprite flag is set only when more than one sprite is passed.
        item.CreateScrollViewItem(name, sprites, hasButton, (sprites.Length > 1), (objectId != 0) && (!GameManager.Instance.PlayerData.openCarIds.Contains(objectId)), Utils.ItemType.Car, isBlue, -1);
        item.objectId = objectId;
        // The built-in name label is hidden; the shared characterName text shows the name instead.
        item.nameObj.SetActive(false);
        return newItem;
    }

    /// <summary>
    /// Called by the base scroll view whenever the carousel settles on an item.
    /// </summary>
    public void ItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        CarSelectionScrollViewItem sItem = item.GetComponent<CarSelectionScrollViewItem>();
        characterName.text = sItem.name;
        // For a locked character, the upgrade panel is hidden and the direct-buy button appears
        // with that character's price.
        if (sItem.isLocked )
        {
            _menuhandler.GetMenu(Utils.Menus.CharacterUpgrade).GetComponent<CharacterUpgradeMenu>().CharacterData.GetComponent<ShowHideUpgrade>().Hide();

            bool canbebought = true;
            DirectBuy.GetComponent<EmergeButtonScript>().Show();
            characterName.text = LocalizationManager.Instance.GetString("locked");

            if (DriveAheadStoreAssets.CHARACTERPRIZES.ContainsKey(sItem.objectId))
            {
                DirectBuy.GetComponentInChildren<Text>().text = DriveAheadStoreAssets.CHARACTERPRIZES[sItem.objectId].ToString();
            }
            else
            {
                DirectBuy.GetComponentInChildren<Text>().text = "No Price Found";
                // Without a price entry, the button shows a fallback label and clicking it does
                // nothing.
                canbebought = false;
            }

            // Old listeners are cleared so the button only ever buys the currently selected
            // character.
            DirectBuy.GetComponent<Button>().onClick.RemoveAllListeners();
            DirectBuy.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (canbebought)
                {
                    // Carousel input stays off while a popup is open; every close path below turns
                    // it back on.
                    touchEnabled = false;
                    CancelAllTouches();

                    Popup pop = _menuhandler.GetPopup(Utils.Popups.DirectBuy);
                    // Example: with 500 coins and a price of 750, the out-of-coins popup opens
                    // instead.
                    if (GameManager.Instance.PlayerData.coins >= DriveAheadStoreAssets.CHARACTERPRIZES[sItem.objectId])
                    {
                        pop.Init(
                            LocalizationManager.Instance.GetFormattedString("use_x_coins_to_buy_y", new string[] { DriveAheadStoreAssets.CHARACTERPRIZES[sItem.objectId].ToString(), sItem.name }), 
                            string.Empty,
                            DriveAheadStoreAssets.CHARACTERPRIZES[sItem.objectId].ToString(),
                            sItem.name,
                            string.Empty,
                            sItem.imageObj.GetComponent<Image>().sprite,
                            Vector2.zero,
                            () =>
                            {
                                touchEnabled = true;
                                pop.Hide();
                            },
                            () =>
                            {
                                bool buywasSucess = GameManager.Instance.BuyCharacter(sItem.objectId);
                                if (buywasSucess)
                                {
                                    // Refresh resets the carousel and unlocks cached items; the
                                    // loop then finds the bought character's new position.
                                    Refresh();
                                    int i = 0;
                                    for (i = 0; i < ItemCount; i++)
                                    {
                                        // Passing true creates any uncached items up to the match,
                                        // so every index searched gets an instance.
                                        GameObject currItem = ObjectAtIndex(i, true);
                                        CarSelectionScrollViewItem currSItem = currItem.GetComponent<CarSelectionScrollViewItem>();
                                        if (currSItem.objectId == sItem.objectId)
                                        {
                                            break;
                                        }
                                    }
                                    GoToItem(i, true);
                                }
                                // The same popup is reused as the "new character" view: new title,
                                // check-button sprites, the button's first two children hidden,
                                // its old handlers removed, and its Show animation and particles
                                // replayed.
                                pop.titleObj.GetComponent<Text>().text = LocalizationManager.Instance.GetString("new_character");
                                pop.SetButtonImage(pop.button2Obj, AssetManager.Instance.GetSprite("CheckButtonSmallUp", false), AssetManager.Instance.GetSprite("CheckButtonSmallDown", false));
                                pop.button2Obj.transform.GetChild(0).gameObject.SetActive(false);
                                pop.button2Obj.transform.GetChild(1).gameObject.SetActive(false);
                                pop.button2Obj.GetComponent<Button>().onClick.RemoveAllListeners();
                                pop.GetComponent<Animator>().SetTrigger("Show");

                                pop.uiParticleEffect.SetActive(true);

                                // Input comes back only when this check button is pressed.
                                pop.button2Obj.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    pop.Hide();
                                    touchEnabled = true;
                                });
                            },
                            -1f);
                        _menuhandler.ShowPopup(pop);
                    }
                    else
                    {
                        pop = _menuhandler.GetPopup(Utils.Popups.OutOfCoins);
                        pop.Init(
                            LocalizationManager.Instance.GetString("not_enough_coins"),
                            LocalizationManager.Instance.GetString("get_more_coins_to_buy_new_content"),
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            null,
                            Vector2.zero,
                            () =>
                            {
                                touchEnabled = true;
                                pop.Hide();
                            },
                            () =>
                            {
                                touchEnabled = true;
                                pop.Hide();
                                // When the player confirms, the popup routes them to the IAP shop.
                                _menuhandler.TransitionToNextScreen(Utils.Menus.IAPShop);
                            },
                            -1f);
                       
                        _menuhandler.ShowPopup(pop);
                    }

                }
            });
            
        }
        else
        {      
            // An owned character shows the upgrade panel and hides the buy button.
            _menuhandler.GetMenu(Utils.Menus.CharacterUpgrade).GetComponent<CharacterUpgradeMenu>().CharacterData.GetComponent<ShowHideUpgrade>().Show();
            DirectBuy.GetComponent<EmergeButtonScript>().Hide();
        }
        // The active character follows every selection, locked or not.
        GameManager.Instance.activeCharacter = sItem.objectId;
        AudioManager.Instance.FXPlayOneShot("char_swap", 0.4f, 1f, 0f, true);
    }

    void OnEnable()
    {
    }

    public override void ScrollUpdate()
    {
        base.ScrollUpdate();
    }

    private void Highlight()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.SetActive(true);
        }
    }

    private void ResetAnimation()
    {
        if (highlightImageObj != null)
        {

            highlightImageObj.GetComponent<Animator>().SetTrigger("Reset");
        }
    }

    private void UnHighlight()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the carousel to the first item, then clears the locked flag on cached items the
    /// player now owns and writes their name into their label. ObjectAtIndex fixes the rest of
    /// their appearance.
    /// </summary>
    public void Refresh()
    {
        base.Refresh();
        CurrentItem = 0;

        foreach (GameObject item in _itemCache.Values)
        {
            if (item.GetComponent<CarSelectionScrollViewItem>().isLocked && GameManager.Instance.PlayerData.openCarIds.Contains(item.GetComponent<CarSelectionScrollViewItem>().objectId))
            {
                item.GetComponent<CarSelectionScrollViewItem>().isLocked = false;
                item.GetComponent<CarSelectionScrollViewItem>().nameObj.GetComponent<Text>().text = item.GetComponent<CarSelectionScrollViewItem>().name;

            }
        }
    }
}
