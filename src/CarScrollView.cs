/*
 * Builds the car picker's items from the static car list, with unlocked cars sorted to the front
 * and a random entry at index 0. It then writes the chosen car into the match settings, updates
 * the player's portrait and name, and offers a coin purchase for a locked car. The base scroll
 * view asks for items through ObjectAtIndex, which creates them lazily and caches them by scroll
 * index. It reports the choice back through ItemSelected, since this class registers itself as the
 * listener. A purchase rebuilds this list and the other player's list through Refresh, which
 * destroys the cached items and calls CreateList again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Base;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CarScrollView : ScrollViewBehavior, ScrollViewBehavior.Listener
{
	const bool HIDE_ACHIEVEMENT_CARS = false;
	
	public GameObject scrollViewItemPrefab;
	public GameObject p1Portrait;
	public GameObject p2Portrait;
	public GameObject highlightImageObj;

	[SerializeField] ChangeSkinButton _changeSkinButton;
	[SerializeField] Button[] _selectionButtons;

	/// <summary>
	/// Found lazily, both here and in ItemSelected, because OnEnable can select an item before
	/// CreateList has run.
	/// </summary>
	MenuHandler _menuhandler;
	CarSelectionMenu _menu;

	/// <summary>
	/// A value of 1 gives the blue sprites and portrait and writes p1Car; any other value gives the
	/// red ones and writes p2Car.
	/// </summary>
	public int playerIndex = 1;

	//this is just used to keep track of which cars can be selected, we don't want people selecting the coming soon items.
	bool _unlockedItemSelected = true;
	public bool UnlockedItemSelected {
		get {
			return _unlockedItemSelected;
		}
		private set {
			_unlockedItemSelected = value;
		}
	}
	
	/// <summary>
	/// Holds the sorted selectable cars; scroll index i maps to _cars[i - 1], because index 0 is
	/// the random entry.
	/// </summary>
	List<CarBehavior> _cars = new List<CarBehavior>();
	/// <summary>
	/// Keyed by scroll index, not car id; entries live until Refresh destroys them.
	/// </summary>
	Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();
	
	
	/// <summary>
	/// Must run before any item is requested, since it fills _cars and sets itemCount. It also
	/// registers this object as the listener and resets the selection to index 0.
	/// </summary>
	public override void CreateList() {
		if(_menuhandler == null)
		{
			_menuhandler = FindObjectOfType<MenuHandler>();
		}
		_menu = _menuhandler.GetMenu(Utils.Menus.CarSelection).GetComponent<CarSelectionMenu>();
		

		_cars.Clear();
		var gman = GameManager.Instance;
		// Cars whose unlockedBy is None are left out of the picker entirely.
		foreach(CarBehavior c in StaticDataObjects.Cars)
		{
			switch(c.unlockedBy)
			{
				case Utils.UnlockedBy.None:
					continue;
			}
			
			_cars.Add(c);
		}

		// Unlocked cars come first, then lower theme values, then lower ids. For example, an
		// unlocked car with theme 2 beats a locked car with theme 0 by returning -1. Two unlocked
		// cars with themes 1 and 3 give 1 - 3 = -2, so theme 1 comes first.
		_cars.Sort((x, y) => {
			bool xUnlocked = gman.PlayerData.openCarIds.Contains(x.id);
			bool yUnlocked = gman.PlayerData.openCarIds.Contains(y.id);
			if(xUnlocked && !yUnlocked) return -1;
			if(!xUnlocked && yUnlocked) return 1;

			int themeComp = (int) x.theme - (int) y.theme;
			if(themeComp != 0) return themeComp;

			return x.id.CompareTo(y.id);
		});
		
		// The extra slot is the random entry; for example, 10 cars give 11 items.
		itemCount = _cars.Count + 1;
		listener = this;
		CurrentItem = 0;
	}
	
	/// <summary>
	/// Uses the same path that ItemSelected builds for player 2 with id 0, the random entry, and
	/// sets it at full colour.
	/// </summary>
	public void SetDefaultP2Portrait() {
		Image portrait = p2Portrait.GetComponent<Image>();
		Sprite portraitSprite = Resources.Load<Sprite>("Character Portraits/character_portrait_0_red");
		portrait.sprite = portraitSprite;
		portrait.color = Color.white;
	}

	//contains logic for whether item is locked or not
	public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
	{
		GameObject item;

		try
		{
			// The indexer throws KeyNotFoundException for a missing key; the catch below turns
			// that into null.
			item = _itemCache[index];

			var carScrollViewItem = item.GetComponent<CarSelectionScrollViewItem>();
			// A cached item built while its car was locked is un-greyed here once the car appears
			// in openCarIds, so it can be reused without being rebuilt.
			if (carScrollViewItem.isLocked && GameManager.Instance.PlayerData.openCarIds.Contains(carScrollViewItem.objectId)) {
				carScrollViewItem.infobuttonObj.SetActive(false);
				carScrollViewItem.nameObj.SetActive(true);
				Image greyedImage = carScrollViewItem.imageObj.GetComponent<Image>();
				if (greyedImage != null)
				{
					greyedImage.color = Color.white;
				}
				else
				{
					carScrollViewItem.imageObj.GetComponent<SpriteRenderer>().color = Color.white;
				}
			}
		}
		catch(KeyNotFoundException)
		{
			//the item is not in the cache yet
			item = null;
		}

		if(item == null && loadIfNotInCache)
		{
			// Index 0 passes a null car, which CreateCarScrollViewItem turns into the random
			// entry.
			item = CreateCarScrollViewItem(playerIndex == 1, index == 0 ? null : _cars[index - 1]);
			_itemCache[index] = item;
		}

		return item;
	}
	
	/// <summary>
	/// Hidden items are neither destroyed nor removed from _itemCache, so scrolling back reuses
	/// them.
	/// </summary>
	public override void ObjectHidden(GameObject item)
	{
	}
	
	GameObject CreateCarScrollViewItem(bool isBlue, CarBehavior car)
	{
		//build the sprite array
		StringBuilder sb = new StringBuilder();
		string n = string.Empty;
		List<Sprite> sprites = new List<Sprite>();
		bool hasButton = false;
		
		// The random entry gathers the built sprite of every unlocked car in
		// StaticDataObjects.Cars, including cars that CreateList skipped.
		if(car == null)
		{
			string isBlueStr = "_blue_built";
			if(!isBlue)
			{
				isBlueStr = "_red_built";
			}

			for(int i = 0; i < StaticDataObjects.Cars.Length; i++)
			{
				if(GameManager.Instance.PlayerData.openCarIds.Contains(StaticDataObjects.Cars[i].id))
				{
					sprites.Add(AssetManager.Instance.GetSprite(StaticDataObjects.Cars[i].nameKey + isBlueStr, false));
				}
			}

			n = LocalizationManager.Instance.GetString("random");
		}else{
			sb.Append(car.nameKey);
			n = LocalizationManager.Instance.GetString(car.localizationKey);
			if(isBlue)
			{
				sb.Append("_blue_built");
			}else{
				sb.Append("_red_built");
			}

			Sprite s = AssetManager.Instance.GetSprite(sb.ToString(), false);
			sprites.Add(s);

			bool isLocked = !GameManager.Instance.PlayerData.openCarIds.Contains(car.id);

			// Only locked cars unlocked by an achievement get a button.
			if(isLocked && car.unlockedBy == Utils.UnlockedBy.Achievement)
			{
				hasButton = true;
			}
			
			// The car with id 90 never gets the button, even when it is locked and unlocked by an
			// achievement.
			if (car.id == 90) {
				hasButton = false;
			}
		}

		//create the scroll view item
		return CreateScrollViewItem(n, sprites.ToArray(), hasButton, car == null ? 0 : car.id, isBlue);
	}

	GameObject CreateScrollViewItem(string name, Sprite[] sprites, bool hasButton, int objectId, bool isBlue)
	{
		//add the car prefab
		GameObject item = GameObject.Instantiate(scrollViewItemPrefab);
		GameObject carPrefab = null;
		
		// Only real cars, with an id above 0, get a 3D thumbnail; the random entry shows only its
		// sprites.
		if(objectId > 0)
		{
			carPrefab = GameManager.Instance.GetThumbnail(objectId, isBlue, -1);
			
			// Setting transform.parent keeps the world position and scale, so z and scale are
			// reset afterwards to sit flat inside the item.
			carPrefab.transform.parent = item.transform;
			Vector3 p = carPrefab.transform.localPosition;
			p.z = 0;
			carPrefab.transform.localPosition = p;
			carPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			//doesn't have prefab because it is random
			Debug.Log("Car was random");
		}

		//update the scroll view
		CarSelectionScrollViewItem scrollViewItem = item.GetComponent<CarSelectionScrollViewItem>();
		// The fourth argument is true only when more than one sprite was passed, which can happen
		// only for the random entry. The lock flag is always false for id 0.
		scrollViewItem.CreateScrollViewItem(name, sprites, hasButton, sprites.Length > 1, objectId != 0 && !GameManager.Instance.PlayerData.openCarIds.Contains(objectId),
			Utils.ItemType.Car, isBlue);
		scrollViewItem.objectId = objectId;

		//disable the car image if the car is present
		if(objectId != 0)
		{
			// The thumbnail replaces the flat sprite for real cars, so the SpriteRenderer is
			// turned off.
			scrollViewItem.imageObj.GetComponent<SpriteRenderer>().enabled = false;
		}
		
		return item;
	}
	
	//a car was selected
	public void ItemSelected(GameObject item, ScrollViewBehavior sender)
	{
		CarSelectionScrollViewItem sItem = item.GetComponent<CarSelectionScrollViewItem>();
		if(_menuhandler == null) {
			_menuhandler = FindObjectOfType<MenuHandler>();
			_menu = _menuhandler.GetMenu(Utils.Menus.CarSelection).GetComponent<CarSelectionMenu>();
		}
		
		//set the settings
		if(playerIndex == 1)
		{
			GameManager.Instance.matchSettings.p1Car = sItem.objectId;
			Image portrait = p1Portrait.GetComponent<Image>();
			Sprite portraitSprite = Resources.Load<Sprite>("Character Portraits/character_portrait_" + sItem.objectId + "_blue");
			portrait.sprite = portraitSprite;
			
			// A locked car's portrait is drawn black; the random entry is never blackened.
			if(sItem.isLocked && sItem.objectId != 0)
			{
				portrait.color = Color.black;
			}else{
				portrait.color = Color.white;

			}	
		}else{
			GameManager.Instance.matchSettings.p2Car = sItem.objectId;
			Image portrait = p2Portrait.GetComponent<Image>();
			Sprite portraitSprite = Resources.Load<Sprite>("Character Portraits/character_portrait_" + sItem.objectId + "_red");
			portrait.sprite = portraitSprite;
			if(sItem.isLocked && sItem.objectId != 0)
			{
				portrait.color = Color.black;
			}else{
				portrait.color = Color.white;
			}
		}

		// Recomputed from openCarIds rather than from sItem.isLocked, so a car bought since the
		// item was built counts as unlocked.
		UnlockedItemSelected = sItem.objectId == 0 || GameManager.Instance.PlayerData.openCarIds.Contains(sItem.objectId);
		currentItemName.text = sItem.name;
		
		if(UnlockedItemSelected)
		{
			currentItemName.transform.GetChild(0).GetComponent<EmergeButtonScript>().Hide();
			string firstLetterCapitalized = currentItemName.text;

			// Needs a non-empty name, because Substring(0, 1) throws on an empty string.
			var firstLetter = firstLetterCapitalized.Substring(0, 1);
			firstLetter = firstLetter.ToUpperInvariant();
			firstLetterCapitalized = firstLetterCapitalized.Remove(0, 1);
			currentItemName.text = firstLetter + firstLetterCapitalized;
			
			
			if(sItem.objectId != 0)
			{
				_changeSkinButton.SetChangeSkinButtonInteractable(true);
			}else{
				_changeSkinButton.SetChangeSkinButtonInteractable(false);
			}
		}else{
			// Captured by the click handler below, so a car without a price opens no popup.
			bool canbebought = true;
			currentItemName.transform.GetChild(0).GetComponent<EmergeButtonScript>().Show();
			currentItemName.text = string.Empty;
			if(StaticDataObjects.CHARACTERPRIZES.ContainsKey(sItem.objectId))
			{
				currentItemName.transform.GetChild(0).GetChild(0).GetComponent<Text>()
					.text = StaticDataObjects.CHARACTERPRIZES[sItem.objectId]
					.ToString();
			}
			else
			{
				currentItemName.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "No Price Found";
				canbebought = false;
			}
			// Cleared first because every selection of a locked car adds a new handler, and old
			// handlers would otherwise pile up.
			currentItemName.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
			currentItemName.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
			{
				if(canbebought){
					// Scrolling is frozen while a popup is open; every close path below sets
					// touchEnabled back to true.
					touchEnabled = false;                                                                  
					CancelAllTouches();                                                                    
					Popup pop = _menuhandler.GetPopup(Utils.Popups.DirectBuy);                             
					// With enough coins, a confirm popup opens; otherwise an out-of-coins popup
					// offers the shop.
					if(GameManager.Instance.PlayerData.coins >= StaticDataObjects.CHARACTERPRIZES[sItem.objectId]){
																														 
						Sprite itemPortrait = null;		
						UnityEngine.UI.Image greyedImage = sItem.imageObj.GetComponent<UnityEngine.UI.Image>();
						if (greyedImage != null)
						{
							itemPortrait = greyedImage.sprite;
						}
						else
						{		
							itemPortrait = sItem.imageObj.GetComponent<SpriteRenderer>().sprite;
						}		
                       
                       pop.Init(LocalizationManager.Instance.GetFormattedString("use_x_coins_to_buy_y", StaticDataObjects.CHARACTERPRIZES[sItem.objectId].ToString(),
					       sItem.name),"",StaticDataObjects.CHARACTERPRIZES[sItem.objectId].ToString(),sItem.name,"", itemPortrait, 
					       cancelDelegate:()=>{
						       touchEnabled = true;
						       pop.Hide();
					       }, okayDelegate:()=>{
						       // After a successful purchase, Refresh rebuilds the list and resets
						       // it to index 0. The loop then builds items in order until it finds
						       // the bought id, and GoToItem scrolls to that index.
						       bool purchasedChar = GameManager.Instance.BuyCharacter(sItem.objectId);
						       if(purchasedChar){
							       _unlockedItemSelected = true;
							       sItem.isLocked = false;
							       Refresh();
							       int goToItemIndex = 0;
							       for(int i = 0; i < ItemCount; i++){
								       GameObject itemAtIndex = ObjectAtIndex(i, true);
								       CarSelectionScrollViewItem carScrollViewItem = itemAtIndex.GetComponent<CarSelectionScrollViewItem>();
								       if(carScrollViewItem.objectId == sItem.objectId){
									       break;
								       }
								       goToItemIndex++;
							       }
							       GoToItem(goToItemIndex);
						       }
						       // The same popup is reused as the "new character" notice: its
						       // second button becomes a check button that only closes the popup
						       // and re-enables touch.
						       pop.titleObj.GetComponent<Text>().text = LocalizationManager.Instance.GetString("new_character");
						       pop.SetButtonImage(pop.button2Obj, AssetManager.Instance.GetSprite("CheckButtonSmallUp"),
							       AssetManager.Instance.GetSprite("CheckButtonSmallDown"));
						       pop.button2Obj.transform.GetChild(0).gameObject.SetActive(false);
						       pop.button2Obj.transform.GetChild(1).gameObject.SetActive(false);
						       pop.button2Obj.GetComponent<Button>().onClick.RemoveAllListeners();             
						       pop.gameObject.GetComponent<Animator>().SetTrigger("Show");                     
                       
						       pop.uiParticleEffect.SetActive(true);
						       pop.button2Obj.GetComponent<Button>().onClick.AddListener(() =>
						       {
							       pop.Hide();
							       touchEnabled = true;
						       });

						       // Player 1 refreshes the red list and player 2 the blue one, so the
						       // other player's picker also sees the car as unlocked.
						       if(playerIndex == 1){
							       _menuhandler
								       .GetCurrentMenu().GetComponent<CarSelectionMenu>().scrollViewCarsRed
								       .GetComponent<CarScrollView>().UnlockCar(sItem.objectId);
						       }else{
							       _menuhandler
								       .GetCurrentMenu().GetComponent<CarSelectionMenu>().scrollViewCarsBlue
								       .GetComponent<CarScrollView>().UnlockCar(sItem.objectId);
						       }
					       });
                       
						_menuhandler.ShowPopup(pop);                                                 
						}else{                                                                                 
						// Either button closes the popup and restores touch; okay also moves to
						// the IAP shop.
						pop = _menuhandler.GetPopup(Utils.Popups.OutOfCoins);
						pop.Init(LocalizationManager.Instance.GetString("not_enough_coins"), LocalizationManager.Instance.GetString("get_more_coins_to_buy_new_content"),
							"", "", "", null, cancelDelegate:()=>{
								touchEnabled = true;
								pop.Hide();
							}, okayDelegate: ()=>{
								touchEnabled = true;
								pop.Hide();
								_menuhandler.TransitionToNextScreen(Utils.Menus.IAPShop);
							});
						_menuhandler.ShowPopup(pop);
					}

				}
			});
			
			_changeSkinButton.SetChangeSkinButtonInteractable(false);
		}
		AudioManager.Instance.FXPlayOneShot("char_swap");
	}

	//select the current item when enabled
	void OnEnable() {
		// Re-selecting on enable brings the portrait, name and match settings back in line with
		// the current item.
		ItemSelected(ObjectAtIndex(CurrentItem, true), this);
	}

	public override void ScrollUpdate() {
		base.ScrollUpdate();
	}
	
	/// <summary>
	/// Each of these helpers does nothing when no highlight object is assigned.
	/// </summary>
	void Highlight()
	{
		if(highlightImageObj != null)
		{
			highlightImageObj.SetActive(true);
		}
	}
	
	void ResetAnimation()
	{
		if(highlightImageObj != null)
		{
			highlightImageObj.GetComponent<Animator>().SetTrigger("Reset");
		}
	}
	
	void UnHighlight()
	{
		if(highlightImageObj != null)
		{
			highlightImageObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// The base Refresh runs first, and then CurrentItem is reset to 0. CreateList sets CurrentItem
	/// to 0 again later.
	/// </summary>
	public void Refresh()
	{
		//destroy all cached items and rebuild the list
		base.Refresh();
		CurrentItem = 0;
		
		// The values are copied out first, so the cache can be cleared before the objects are
		// destroyed.
		GameObject[] items = new GameObject[_itemCache.Count];
		int i = 0;
		foreach(var itemObj in _itemCache.Values) {
			items[i] = itemObj;
			i++;
		}
		_itemCache.Clear();
		
		for(int j = items.Length - 1; j >= 0; j--)
		{
			Destroy(items[j]);
		}
		items = null;

		CreateList();
	}
	
	//If an item is bought, need to fix that up
	public void UnlockCar(int id) {
		// The id is not used; rebuilding the whole list re-sorts the bought car into the unlocked
		// group.
		Refresh();
	}

	//will set the selector adjacent to the right item
	public void SelectItem(int carID) {
		// Scroll indices are one more than the index in _cars; for example, a car at _cars[2] is
		// item 3. An unknown id leaves the selection where it is.
		for(int i = 0; i < _cars.Count; i++)
		{

			if(_cars[i].id == carID)
			{
				GoToItem(i + 1, false);
				break;
			}
		}
	}
}
