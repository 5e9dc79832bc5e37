/*
 * Drives the arena picker, which shows a "random" entry at index 0 followed by the non-default
 * arenas. CreateList builds and sorts the arena list and sets the item count, and ObjectAtIndex
 * lazily creates and caches an item for each index. ItemSelected writes the chosen arena id into
 * the match settings and shows either the name or a buy button. After a purchase, Refresh rebuilds
 * the list and scrolls back to the bought arena. The theme icon follows the current selection, and
 * OnClickTheme cycles negative level values while the random entry is selected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds list of arenas to be scrolled, wheter it is with touch or scroll.
/// </summary>
public class ArenaScrollView : ScrollViewBehavior, ScrollViewBehavior.Listener 
{
    public SportThemeIconScript themeIconScript;
    public GameObject scrollViewItemPrefab;
    public GameObject highlightImageObj;
    public GameObject themeSelector;

    private GameMode _selectedGameMode;
    private MenuHandler _menuhandler;
    private const bool HIDE_ACHIEVEMENT_LEVELS = false;
    
    /// <summary>
    /// Arenas in display order; list index i maps to scroll index i + 1, because scroll index 0 is
    /// the random entry.
    /// </summary>
    private List<Arena> _arenas = new List<Arena>();
    /// <summary>
    /// Keyed by scroll index, not arena id, so it must be cleared whenever _arenas is rebuilt or
    /// re-sorted.
    /// </summary>
    private Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();
    /// <summary>
    /// True when the random entry or an owned arena is selected; ItemSelected and a successful
    /// purchase keep it current.
    /// </summary>
    private bool _unlockedItemSelected = true;
    /// <summary>
    /// Holds 0 or a negative value that OnClickTheme cycles through and stores as the match level.
    /// </summary>
    int RandomTheme;

    public ArenaScrollView()
    {
       
    }

    public bool UnlockedItemSelected
    {
        get { return _unlockedItemSelected; }
        private set { _unlockedItemSelected = value; }
    }

    /// <summary>
    /// Rebuilds the list from scratch, resets the selection to the random entry and resets the
    /// random theme.
    /// </summary>
    public override void CreateList()
    {
        if (_menuhandler == null)
        {
            _menuhandler = FindObjectOfType<MenuHandler>();
        }
        
        GameManager gman = GameManager.Instance;
        
        _arenas.Clear();
        _selectedGameMode = GameManager.Instance.matchSettings.gameMode;

        // Arenas marked AlwaysUnlocked are skipped and never appear in the picker.
        foreach (Arena arena in StaticDataObjects.Levels)
        {
            if (arena.unlockedBy == UnlockedBy.AlwaysUnlocked)
            {
                continue;
            }

            _arenas.Add(arena);
        }

        // Sorts owned arenas before locked ones, then higher theme values first, then ascending
        // id; for example, two owned arenas with themes 1 and 3 sort the theme-3 arena first,
        // because (1 - 3) * -1 = 2 is positive.
        _arenas.Sort(delegate(Arena x, Arena y)
        {
            bool xUnlocked = gman.PlayerData.openLevelIds.Contains(x.id);
            bool yUnlocked = gman.PlayerData.openLevelIds.Contains(y.id);
            if (xUnlocked && !yUnlocked)
                return -1;
            else if (!xUnlocked && yUnlocked)
                return 1;

            int lowest = (int)x.theme;
            int highest = (int)y.theme;
            if (lowest != highest)
            {
                return (lowest - highest) * -1;
            }

            return (x.id.CompareTo(y.id));
        }
        );

        // The extra item is the random entry at index 0.
        itemCount = _arenas.Count + 1;
        ItemCountChanged();

        // Registers this view to receive its own ItemSelected callbacks.
        listener = this;

        CurrentItem = 0;
        RandomTheme = 0;
        UpdateIcon(RandomTheme);
    }

    /// <summary>
    /// Returns the cached item for an index or, when loadIfNotInCache is set, builds one; index 0
    /// passes a null arena, which produces the random entry.
    /// </summary>
    public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
    {
        GameObject item;
        try
        {
            item = _itemCache[index];
            CarSelectionScrollViewItem css = item.GetComponent<CarSelectionScrollViewItem>();
            // A cached item that was created locked but whose arena is now owned gets updated in
            // place: the info button is hidden, the name is shown and the greyed image is reset to
            // white.
            if (css.isLocked && GameManager.Instance.PlayerData.openLevelIds.Contains(css.objectId))
            {
                css.infobuttonObj.SetActive(false);
                css.nameObj.SetActive(true);
                css.imageObj.GetComponent<Image>().color = Color.white;
            }
        }
        catch(KeyNotFoundException)
        {
            // A missing cache entry is treated as not yet created rather than as an error.
            item = null;
        }
        
        if (item == null && loadIfNotInCache)
        {
            item = CreateArenaScrollViewItem(index == 0 ? null : _arenas[index - 1]);
            _itemCache[index] = item;
        }

        return item;
    }

    public override void ObjectHidden(GameObject item)
    {
    }

    /// <summary>
    /// A null arena builds the random entry, which uses the sprites of every owned arena and object
    /// id 0; a real arena uses its single "level" + id sprite.
    /// </summary>
    private GameObject CreateArenaScrollViewItem(Arena arena)
    {
        StringBuilder sb = new StringBuilder();
        
        string name = String.Empty;
        List<Sprite> sprites = new List<Sprite>();
        bool hasButton = false;

        sb.Append("level");
        
        if (arena == null)
        {
            for (int i = 0; i < _arenas.Count; i++)
            {
                if (GameManager.Instance.PlayerData.openLevelIds.Contains(_arenas[i].id))
                {
                    // sb still holds only "level" here, so the concatenation yields "level"
                    // followed by the arena id.
                    sprites.Add(AssetManager.Instance.GetSprite(sb + _arenas[i].id.ToString()));    
                }
            }
            name = LocalizationManager.Instance.GetString("random");
        }
        else
        {
            sb.Append(arena.id);
            sprites.Add(AssetManager.Instance.GetSprite(sb.ToString()));
            
            name = LocalizationManager.Instance.GetString(arena.nameKey);
            
            bool locked = !GameManager.Instance.PlayerData.openLevelIds.Contains(arena.id);
            if (locked)
            {
                // Only locked arenas unlocked by an achievement get the extra item button.
                if (arena.unlockedBy == UnlockedBy.Achievement)
                {
                    hasButton = true;
                }
            }
        }

        return CreateScrollViewItem(name, sprites.ToArray(), hasButton, arena == null ? 0 : arena.id);
    }

    private GameObject CreateScrollViewItem(string name, Sprite[] sprites, bool hasButton, int objectId)
    {
        GameObject go = Instantiate(scrollViewItemPrefab);
        CarSelectionScrollViewItem csvi = go.GetComponent<CarSelectionScrollViewItem>();
        csvi.CreateScrollViewItem(
            name,//name
            sprites,//DO NOT TOUCH
             hasButton, //DO NOT TOUCH
             (sprites.Length > 1), //DO NOT TOUCH
            objectId == 0 ? false : (GameManager.Instance.PlayerData.openLevelIds.Contains(objectId) ? false : true),//DO NOT TOUCH
            ItemType.Level, //DO NOT TOUCH
            true, //DO NOT TOUCH
            -1//DO NOT TOUCH
            );
        csvi.objectId = objectId;

        //Hide trophy stats for now
        if (csvi.trophyImage != null && csvi.trophyLabel != null)
        {
            csvi.trophyImage.SetActive(false);
            csvi.trophyLabel.SetActive(false);
        }
        return go;
    }

    public void SetKothModeLevels(bool kothModeLevels)
    {
    }

    /// <summary>
    /// Handles a selection by storing the id as the match level (0 for random) and setting up the
    /// label or the buy button for a locked arena.
    /// </summary>
    public void ItemSelected(GameObject item, ScrollViewBehavior sender)
    {
        
        
        CarSelectionScrollViewItem sItem =
            item.GetComponent<CarSelectionScrollViewItem>();
        GameManager.Instance.matchSettings.level = sItem.objectId;
        // Any selection discards a random theme chosen through OnClickTheme.
        RandomTheme = 0;
        _unlockedItemSelected = sItem.objectId == 0 ||
            GameManager.Instance.PlayerData.openLevelIds.Contains(sItem.objectId);

        if (_unlockedItemSelected)
        {
            currentItemName.text = sItem.name;
        }
        else
        {
            currentItemName.text = LocalizationManager.Instance.GetString("locked");
        }
        UpdateIcon(sItem.objectId);
        // Upper-cases the first character of the label, so a localized name like "desert" is shown
        // as "Desert".
        string text = currentItemName.text;
        string firstLetter = text.Substring(0, 1);
        firstLetter = firstLetter.ToUpperInvariant();
        text = text.Remove(0, 1);
        currentItemName.text = firstLetter + text;
        if(_unlockedItemSelected)
        {
            currentItemName.transform.GetChild(0).GetComponent<EmergeButtonScript>().Hide();
        }
        else
        {
            bool canbebought = true;
            currentItemName.transform.GetChild(0).GetComponent<EmergeButtonScript>().Show();
            
            // For a locked arena the label text is cleared and the price is shown on the buy
            // button instead.
            currentItemName.text = String.Empty;
            if (DriveAheadStoreAssets.LEVELPRICES.ContainsKey(sItem.objectId))
            {
                currentItemName.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = DriveAheadStoreAssets.LEVELPRICES[sItem.objectId].ToString();
            }
            else
            {
                currentItemName.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "No Price Found";
                canbebought = false;
            }

            // The button is reused for every locked selection, so old listeners are removed first;
            // otherwise one tap would run the purchase flow for earlier selections too.
            currentItemName.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
            currentItemName.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate () {
                if (canbebought)
                {
                    // Scrolling is blocked while a popup is open, and every close path of both
                    // popups re-enables it.
                    touchEnabled = false;
                    CancelAllTouches();
                    var pop = _menuhandler.GetPopup(Popups.DirectBuy);
                    
                    // The coin check happens when the button is tapped, not at selection time, so
                    // coins earned in the meantime count.
                    if (GameManager.Instance.PlayerData.coins >= DriveAheadStoreAssets.LEVELPRICES[sItem.objectId])
                    {
                        pop.Init(LocalizationManager.Instance.GetFormattedString("use_x_coins_to_buy_y", DriveAheadStoreAssets.LEVELPRICES[sItem.objectId].ToString(), sItem.name), string.Empty, DriveAheadStoreAssets.LEVELPRICES[sItem.objectId].ToString(), sItem.name, string.Empty, sItem.imageObj.GetComponent<Image>().sprite, new Vector2(), delegate ()
                        {
                            touchEnabled = true;
                            pop.Hide();
                        }, delegate ()
                        {
                            // BuyLevel reports whether the arena was unlocked.
                            bool unlocked = GameManager.Instance.BuyLevel(sItem.objectId);

                            if (unlocked)
                            {
                                _unlockedItemSelected = true;
                                sItem.isLocked = false;
                                // Refresh re-sorts the list, so the bought arena may have moved;
                                // the loop below finds its new index.
                                Refresh();
                                int foundItem = 0;
                                // Creates items as needed while scanning; foundItem ends at the
                                // matching index, or at ItemCount if no match is found.
                                for (int i = 0; i < ItemCount; i++)
                                {
                                    GameObject itemObj = ObjectAtIndex(i, true);
                                    CarSelectionScrollViewItem curItem = itemObj.GetComponent<CarSelectionScrollViewItem>();
                                    if (curItem.objectId == sItem.objectId)
                                    {
                                        break;
                                    }
                                    foundItem++;
                                }
                                GoToItem(foundItem, true);

                            }
                            // Reuses the open buy popup as a "new arena" confirmation with a
                            // single check button that only closes it.
                            pop.titleObj.GetComponent<Text>().text = LocalizationManager.Instance.GetString("new_arena");
                            pop.SetButtonImage(pop.button2Obj, AssetManager.Instance.GetSprite("CheckButtonSmallUp"), AssetManager.Instance.GetSprite("CheckButtonSmallDown"));
                            pop.button2Obj.transform.GetChild(0).gameObject.SetActive(false);
                            pop.button2Obj.transform.GetChild(1).gameObject.SetActive(false);
                            pop.button2Obj.GetComponent<Button>().onClick.RemoveAllListeners();
                            pop.GetComponent<Animator>().SetTrigger("Show");
                            pop.uiParticleEffect.SetActive(true);
                            pop.button2Obj.GetComponent<Button>().onClick.AddListener(delegate ()
                            {
                                pop.Hide();
                                touchEnabled = true;
                            }
                            );

                        }

                    , -1);
                    _menuhandler.ShowPopup(pop);
                }
                else
                {
                    // With too few coins, the out-of-coins popup is shown instead, and its second
                    // button opens the in-app shop.
                    pop = _menuhandler.GetPopup(Popups.OutOfCoins);
                    pop.Init(LocalizationManager.Instance.GetString("not_enough_coins"), LocalizationManager.Instance.GetString("get_more_coins_to_buy_new_content"), string.Empty, string.Empty, string.Empty, null, new Vector2(), delegate ()
                    {
                        touchEnabled = true;
                        pop.Hide();
                    },
                    delegate ()
                    {
                        touchEnabled = true;
                        pop.Hide();
                        _menuhandler.TransitionToNextScreen(Menus.IAPShop);
                    }, -1);

                    _menuhandler.ShowPopup(pop);
                }
            }

            });
        }


        AudioManager.Instance.FXPlayOneShot("char_swap", 0.4f, 1f, 0f, true);
    }

    /// <summary>
    /// An id above 0 shows the owned arena's theme or the locked icon; 0 or a negative value shows
    /// the random icon, with the id passed as its variant.
    /// </summary>
    void UpdateIcon(int id)
    {
        if(id > 0)
        {
           
            if(GameManager.Instance.PlayerData.openLevelIds.Contains(id))
            {
                foreach (var arena in _arenas)
                {
                    if (arena.id == id)
                    {
                        themeIconScript.ChangeImage(arena.theme);
                        break;
                    }
                }
            }
            else
                themeIconScript.ChangeImage(LevelTheme.Locked);
        }
        else
        themeIconScript.ChangeImage(LevelTheme.Random, id);
           
    }

    /// <summary>
    /// Clears the cache and rebuilds the list, which resets the selection to the random entry; any
    /// remaining cached items whose arena is now owned are relabelled as unlocked.
    /// </summary>
    public void Refresh()
    {
        base.Refresh();
        _itemCache.Clear();
        CreateList();
        CurrentItem = 0;

        foreach (GameObject item in _itemCache.Values)
        {
            if (
                item.GetComponent<CarSelectionScrollViewItem>().isLocked &&
                GameManager.Instance.PlayerData.openLevelIds.Contains(item.GetComponent<CarSelectionScrollViewItem>().objectId))
            {
                item.GetComponent<CarSelectionScrollViewItem>().isLocked = false;
                item.GetComponent<CarSelectionScrollViewItem>().nameObj.GetComponent<Text>().text = item.GetComponent<CarSelectionScrollViewItem>().name;
            }
        }
    }

    public override void ScrollUpdate()
    {
        base.ScrollUpdate();
    }

    /// <summary>
    /// The highlight helpers do nothing when no highlight object is assigned.
    /// </summary>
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
    /// Works only while the match level is 0 or negative, that is, while the random entry or a
    /// random theme is selected.
    /// </summary>
    public void OnClickTheme()
    {
        if(GameManager.Instance.matchSettings.level <= 0)
        {
           // Steps through 0, -2, -3, -4, -5, -6, -7 and back to 0; -1 is always skipped, and
           // stepping past -7 wraps around to 0.
           RandomTheme--;
            if (RandomTheme < -7)
                RandomTheme = 0;
            if (RandomTheme == -1)
                RandomTheme = -2;

            UpdateIcon(RandomTheme);
            // Stores the negative theme value as the match level, which keeps later taps in the
            // random-theme branch.
            GameManager.Instance.matchSettings.level = RandomTheme;

        }
    }
}
