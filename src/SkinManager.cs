/*
 * Keeps a registry of every cosmetic skin set and skin part for each vehicle, and turns a player's
 * chosen outfit into sprite objects created on the vehicle's anchors. Init must run first.
 * LoadAllSkins fills the set and part dictionaries from the serialized lists and marks store-type
 * sets as unlocked in player data. A saved outfit maps each skin group to a skin set id.
 * GetPartsForCustomOutfit resolves that map through the per-vehicle table of group-to-anchor keys
 * into part ids, and LoadOutfit clears the anchors and creates the parts again. Saved outfits live
 * in PlayerData.CustomOutfits under keys such as "tigerP1", and an unlock is stored as the set id
 * plus the group name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class SkinManager : SingletonBase<SkinManager> {

    /// <summary>
    /// Per-vehicle table that maps each skin group type to the anchor part keys it covers.
    /// GetPartsForCustomOutfit and GetRenderersForGroup use only the first entry whose Character
    /// matches.
    /// </summary>
    [SerializeField]
    private List<SkinGroup> CharacterSkinGroups;
    /// <summary>
    /// One entry per vehicle, holding its skin sets. The initializer only seeds empty lists, and
    /// Unity's serialized data replaces it, so the sets come from that data.
    /// </summary>
    [SerializeField]
    private List<CharacterSkinsets> AllSkinsets = new List<CharacterSkinsets>() {
        new CharacterSkinsets(CarID.motocross2.ToString(),CarID.motocross2,new List<SkinSet>()),
        new CharacterSkinsets(CarID.sportscar.ToString(),CarID.sportscar,new List<SkinSet>()),
        new CharacterSkinsets(CarID.monster.ToString(), CarID.monster, new List<SkinSet>()),
        new CharacterSkinsets(CarID.offroad_sheriff.ToString(), CarID.offroad_sheriff,new List<SkinSet>()),
        new CharacterSkinsets(CarID.formula.ToString(),CarID.formula,new List<SkinSet>()),
        new CharacterSkinsets(CarID.tank.ToString(),CarID.tank,new List<SkinSet>()),
        new CharacterSkinsets(CarID.quadknight.ToString(),CarID.quadknight,new List<SkinSet>()),
        new CharacterSkinsets(CarID.hockeyguy.ToString(),CarID.hockeyguy,new List<SkinSet>()),
        new CharacterSkinsets(CarID.rhino.ToString(),CarID.rhino,new List<SkinSet>()),
        new CharacterSkinsets(CarID.soccerplayer.ToString(),CarID.soccerplayer,new List<SkinSet>()),
        new CharacterSkinsets(CarID.tiger.ToString(),CarID.tiger,new List<SkinSet>()),
        new CharacterSkinsets(CarID.basketballplayer.ToString(),CarID.basketballplayer,new List<SkinSet>()),
        new CharacterSkinsets(CarID.dragster.ToString(),CarID.dragster,new List<SkinSet>()),
        new CharacterSkinsets(CarID.fox.ToString(),CarID.fox,new List<SkinSet>()),
    };

    [System.Serializable]
    class CharacterSkinsets {
        public string Name;
        public CarID Character;
        public List<SkinSet> Skinsets;

        public CharacterSkinsets(string n, CarID c, List<SkinSet> sets) {
            Name = n; Character = c; Skinsets = sets;
        }
    }

    /// <summary>
    /// Keyed by skin set id and by part id. LoadAllSkins rebuilds both from scratch, which is why
    /// LoadSkinSet can recover from a missing id with a full reload.
    /// </summary>
    private Dictionary<string, SkinSet> foundSkinSets;
    private Dictionary<string, SkinPart> SkinParts;

    public IEnumerator Init() {
        LoadAllSkins();
        yield return null;
    }

    private void LoadAllSkins() {
        foundSkinSets = new Dictionary<string, SkinSet>();
        SkinParts = new Dictionary<string, SkinPart>();
        AddSkins();
    }

    /// <summary>
    /// Part ids are global across all sets: the first part registered under an id wins, and later
    /// ones are only logged.
    /// </summary>
    private void AddParts(List<SkinSet.SkinPartGroup> parts) {
        foreach (SkinSet.SkinPartGroup p in parts) {
            foreach (SkinPart sp in p.Parts) {
                if ( !SkinParts.ContainsKey(sp.Id)) {
                    SkinParts.Add(sp.Id, sp);
                } else {
                    Debug.Log("Part with ID: " + sp.Id + " Already exits, Check skins pat ids for duplicates");
                }
            }
        }
    }

    /// <summary>
    /// Pairs a resolved part id with the skin group it came from, so LoadOutfit can file each
    /// created part under that group.
    /// </summary>
    class TempPart {
        public string partId;
        public SkinGroups skinGroup;
    }

    /// <summary>
    /// Reads GameManager.instance.PlayerData, so player data must be loaded before Init runs. A
    /// duplicate set id is logged and skipped, and its parts are never registered.
    /// </summary>
    private void AddSkins() {
        foreach (CharacterSkinsets cs in AllSkinsets) {
            foreach (SkinSet set in cs.Skinsets) {
                if (!foundSkinSets.ContainsKey(set.Id)) {
                    // Store-type sets are granted for every group up front. The unlock key is the
                    // set id plus the group name: set "RedtigerSkin" with group Helmet gives
                    // "RedtigerSkinHelmet", the same format HasSkinPart and UpdateOutfit check.
                    if (set.SkinUnlockType == SkinUnlockType.Store) {
                        foreach (SkinGroups sg in System.Enum.GetValues(typeof(SkinGroups))) {
                            if (!GameManager.instance.PlayerData.UnlockedParts.Contains(set.Id + sg.ToString())) {
                                GameManager.instance.PlayerData.UnlockedParts.Add(set.Id + sg.ToString());
                            }
                        }
                    }
                    foundSkinSets.Add(set.Id, set);
                    AddParts(set.SkinParts);
                }
                else {
                    Debug.Log("Set with id: " + set.Id + " Already Exists, Check added skins!");
                }
            }
        }
    }

    /// <summary>
    /// Dresses the anchors in the saved custom outfit for this vehicle and player, replacing
    /// whatever parts were loaded before.
    /// </summary>
    public GameObject LoadCustomOutfit(CarSkinAnchors anchors, int carId, bool player1) {
        var carName = ((CarID)carId).ToString();
        if (player1) {
            carName += "P1";
        } else {
            carName += "P2";
        }
        // Gets a copy of the saved outfit, creating a default one in player data on first use.
        SportsCustomOutfit outfit = GetCustomOufit((CarID)carId, player1);

        // The vehicle behaviour, when present, keeps the outfit it now wears.
        var behavior = anchors.GetComponent<CarBehavior>();
        if (behavior != null) {
            behavior.CurrentOutfit = outfit;
        }

        return LoadOutfit(outfit, anchors);
    }

    public GameObject LoadSkinSet(CarSkinAnchors anchors, string id, int carId) {

        // "Default" is shorthand for the vehicle's own default set: a carId that casts to
        // CarID.tiger gives "DefaulttigerSkin".
        if (id == "Default") {
            id += ((CarID)carId).ToString() + "Skin";
        }

        if ( !foundSkinSets.ContainsKey(id)) { //Refresh skins
            LoadAllSkins();
        }

        // If the id is still unknown after the reload, nothing is loaded and the anchors object
        // comes back unchanged.
        if ( foundSkinSets.ContainsKey(id) ) {
            return LoadSkinSet(foundSkinSets[id], anchors);
        }

        return anchors.gameObject;
    }

    /// <summary>
    /// An unknown part id loads nothing and returns the anchor's own object, so callers always
    /// receive a non-null GameObject.
    /// </summary>
    private GameObject LoadPart(string partId, Transform anchor) {
        if (SkinParts.ContainsKey(partId)) {
            return LoadPart(SkinParts[partId], anchor);
        }

        return anchor.gameObject;
    }

    /// <summary>
    /// The copy is parented to the anchor with zero local position and unit local scale, then moved
    /// to the anchor's first child slot.
    /// </summary>
    private GameObject LoadPart(SkinPart part, Transform anchor) {
        GameObject newpart = Instantiate(part.SkinObject);
        newpart.transform.SetParent(anchor);
        newpart.transform.localPosition = Vector3.zero;
        newpart.transform.localScale = Vector3.one;
        newpart.transform.SetAsFirstSibling();
        return newpart;
    }

    /// <summary>
    /// Adds every part of one set without clearing existing parts. Part keys with no matching
    /// anchor are logged and skipped.
    /// </summary>
    private GameObject LoadSkinSet(SkinSet skinset, CarSkinAnchors anchors) {
        var sets = skinset.GetSkinPartsAsDictionary();
        Dictionary<string, Transform> anchorsDic = anchors.GetAnchorsAsDictionary();
        foreach (var key in sets.Keys) {
            if ( anchorsDic.ContainsKey(key) ) {
                foreach (SkinPart part in sets[key]) {
                    LoadPart(part, anchorsDic[key]);
                }
            }
            else {
                Debug.Log("Tried to load part: " + key + ", but there is no anchor for it in the object " + anchors.gameObject.name);
            }
        }
        return anchors.gameObject;
    }

    /// <summary>
    /// Every group is cleared first so parts from the previous outfit don't pile up under the new
    /// ones.
    /// </summary>
    public GameObject LoadOutfit(SportsCustomOutfit outfit, CarSkinAnchors anchors) {
        foreach (SkinGroups sg in System.Enum.GetValues(typeof(SkinGroups))) {
            anchors.RemoveParts(sg);
        }

        //Load parts for outfit
        Dictionary<string, Transform> anchorsDic = anchors.GetAnchorsAsDictionary();

        var parts = GetPartsForCustomOutfit(outfit);
        foreach (var key in parts.Keys) {
            if (anchorsDic.ContainsKey(key)) {
                foreach (TempPart part in parts[key]) {
                    // An anchor entry can exist with a null transform; such keys are skipped
                    // without a log.
                    if (anchorsDic[key] != null) {
                        var loaded = LoadPart(part.partId, anchorsDic[key]);
                        // Each created object is recorded under its skin group with AddPart, the
                        // counterpart of the RemoveParts calls at the top.
                        anchors.AddPart(part.skinGroup, loaded.transform);
                    }
                }
            } else {
                Debug.Log("Tried to load part: " + key + ", but there is no anchor for it in the object " + anchors.gameObject.name);
            }
        }

        return anchors.gameObject;
    }

    private List<string> PartIds(List<SkinPart> parts) {
        List<string> ids = new List<string>();
        foreach (var part in parts) {
            ids.Add(part.Id);
        }
        return ids;
    }

    /// <summary>
    /// Returns a map from anchor part key to the parts to create. Preconditions: the outfit has an
    /// entry for every SkinGroups value; the vehicle has a CharacterSkinGroups entry covering every
    /// group; each chosen set has parts for every key; and part keys are unique across groups,
    /// since both Add calls throw on a repeated key.
    /// </summary>
    private Dictionary<string,List<TempPart>> GetPartsForCustomOutfit(SportsCustomOutfit outfit) {
        Dictionary<string, List<TempPart>> DicPart = new Dictionary<string, List<TempPart>>();

        // resolve from skinset.group types and skinset.groups to skinset.groups parts
        Dictionary<SkinGroups, List<string>> skingrouptopartkey = new Dictionary<SkinGroups, List<string>>();
        // Only the first entry for the vehicle is used.
        foreach (var sg in CharacterSkinGroups) {
            if (sg.Character == outfit.character) {
                foreach (var grptype in sg.SkinGroupTypes) {
                    skingrouptopartkey.Add(grptype.groupType, grptype.partKeys);
                }
                break;
            }
        }

        // get parts for each group
        foreach (SkinGroups sg in System.Enum.GetValues(typeof(SkinGroups))) {
            string set = outfit.SkinsetGroupToSkinsetID[sg]; //skinset for group 
            //find skinset set.
            if (set == "None") {
                continue;
            }

            Dictionary<string, List<SkinPart>> setParts = null;
            // An unknown set id falls back to the vehicle's "Default<car>Skin" set, which must be
            // registered or the lookup throws.
            if ( foundSkinSets.ContainsKey(set) ) {
                setParts = foundSkinSets[set].GetSkinPartsAsDictionary();
            } else {
                setParts = foundSkinSets[ "Default" + outfit.character.ToString() + "Skin"].GetSkinPartsAsDictionary();
            }

            foreach (string k in skingrouptopartkey[sg]) {
                List<TempPart> templist = new List<TempPart>();
                foreach (var part in setParts[k]) {
                    var tpart = new TempPart();
                    tpart.partId = part.Id;
                    tpart.skinGroup = sg;
                    templist.Add(tpart);
                }
                DicPart.Add(k,templist);
            }
        }
        return DicPart;
    }

     // thumbnails

    public class SkinThumbnail {
        public string Id;
        public SkinGroups skinGroup;
        public GameObject ThumbGameObjectInstance;
        public SkinUnlockType skinUnlockType;
    }

    /// <summary>
    /// Builds one preview per skin set of the vehicle, each showing only the requested group.
    /// </summary>
    public List<SkinThumbnail> GetThumbnails(CarID car, SkinGroups skinGroup, bool player1 = true) {
        List<SkinThumbnail> thumbs = new List<SkinThumbnail>();

        foreach (CharacterSkinsets cs in AllSkinsets) {
            if (cs.Character == car) {
                foreach (SkinSet set in cs.Skinsets) {
                    SkinThumbnail st = new SkinThumbnail();
                    st.Id = set.Id;
                    st.skinGroup = skinGroup;
                    st.skinUnlockType = set.SkinUnlockType;
                    //create outfit
                    SportsCustomOutfit outfit = new SportsCustomOutfit();
                    outfit.character = car;
                    outfit.SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>() {
                        { SkinGroups.Helmet,( player1 ? "Default" + car.ToString() + "Skin" : "Red" + car.ToString() + "Skin" ) },
                        { SkinGroups.Effects,( player1 ? "Default" + car.ToString() + "Skin" : "Red" + car.ToString() + "Skin" ) },
                        { SkinGroups.Car,(player1 ? "Default" + car.ToString() + "Skin" : "Red" + car.ToString() + "Skin" ) }



                    };

                     outfit.SkinsetGroupToSkinsetID[skinGroup] = set.Id;

                    //skingroups to remove
                    List<SkinGroups> sgtoremove = new List<SkinGroups>();
                    // Every other group is passed for removal, so the thumbnail shows only the
                    // chosen group's parts.
                    foreach (SkinGroups sg in System.Enum.GetValues(typeof(SkinGroups))) {
                        if (sg != skinGroup) {
                            sgtoremove.Add(sg);
                        }
                    }

                    st.ThumbGameObjectInstance = GameManager.Instance.GetThumbnail((int)car, true, -1, sgtoremove, true, outfit);
                    thumbs.Add(st);
                }

                break;
            }
        }

        return thumbs;
    }



    // Custom outfit
    public GameObject ChangeCustomSkinGroup(string skinID, SkinGroups skinGroup, CarID character, bool isPlayer1 = true, GameObject changeSkinForThisObject = null, bool isThumbnail = true) {

        // Saved outfits are keyed by the vehicle name plus "P1" or "P2".
        string id = character.ToString() + (isPlayer1 ? "P1" : "P2");

        // An outfit created here comes from GetCustomOufit, which fills every group when it
        // creates one.
        if (!GameManager.instance.PlayerData.CustomOutfits.ContainsKey(id)) {
            GetCustomOufit(character, isPlayer1);
        }

        if (GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID == null) {
            GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>();
        }

        if ( !GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID.ContainsKey(skinGroup)) {
            GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID.Add(skinGroup, "None");
        }

        GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID[skinGroup] = skinID;

        // The given object is dressed again from the updated saved outfit and returned as is.
        // Passing null skips both loading and the thumbnail step.
        if (changeSkinForThisObject != null) {
            var skinAnchor = changeSkinForThisObject.GetComponent<CarSkinAnchors>();
            if (skinAnchor != null) {
                LoadCustomOutfit(skinAnchor, (int)character, isPlayer1);
            }
        }

        //if it is thumbnail need to adjust the layer and materials
        if (isThumbnail && changeSkinForThisObject != null) {

            // Every sprite under the object moves to the UI layer and UI sorting layer, sits five
            // sorting orders higher, and renders only inside a sprite mask.
            var psrs = GameManager.GetAllComponentRecursively<SpriteRenderer>(changeSkinForThisObject.transform);
            foreach (SpriteRenderer psr in psrs) {
                psr.gameObject.layer = LayerMask.NameToLayer("UI");
                psr.sortingLayerName = "UI";
                psr.sortingOrder = psr.sortingOrder + 5;
                psr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            }

        }

        return changeSkinForThisObject;
    }

    public string GetCharacterSkinId(SkinGroups sg, CarID character, bool isplayer1 = true) {

        // Returns the set id stored for the group in the saved outfit, or an empty string when the
        // outfit, its map or the group is absent.
        string id = character.ToString() + (isplayer1 ? "P1" : "P2");
        if (GameManager.instance.PlayerData.CustomOutfits.ContainsKey(id)
            && GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID != null
            && GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID.ContainsKey(sg)) {
            return GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID[sg];
        }

        return string.Empty;
    }

    public bool CharacterIsWearingSkin(string id, SkinGroups sg, CarID character, bool isplayer1 = true) {
        return id == GetCharacterSkinId(sg, character, isplayer1);
    }

    //return true if need to save
   public bool UpdateOutfit(SportsCustomOutfit outfit, SkinGroups sg, string skinID, bool blue ) {
        // blue selects the player 1 outfit key. The outfit passed in always takes skinID, whatever
        // the unlock state.
        string id = outfit.character.ToString() + (blue ? "P1" : "P2");
        bool saveOutfit = false;

        if (!outfit.SkinsetGroupToSkinsetID.ContainsKey(sg)) {
            outfit.SkinsetGroupToSkinsetID.Add(sg, skinID);
        }
        
        outfit.SkinsetGroupToSkinsetID[sg] = skinID;
        
        // The saved outfit changes only when the set is unlocked for this group and the saved
        // outfit already has the group. True is returned whenever the part is unlocked, even if no
        // saved outfit exists.
        if (GameManager.instance.PlayerData.UnlockedParts.Contains(skinID + sg.ToString())) {
            if (GameManager.instance.PlayerData.CustomOutfits.ContainsKey(id)) {
                if (GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID.ContainsKey(sg)) {
                    GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID[sg] = outfit.SkinsetGroupToSkinsetID[ sg ];
                }
            }

            saveOutfit = true;
        }
        return saveOutfit;
     }



    // Create new skinset for editing
    public SportsCustomOutfit GetCustomOufit(CarID character, bool isPlayer1) { 

        // On first request the saved outfit is created with every group set to "Default<car>Skin"
        // for player 1 or "Red<car>Skin" for player 2.
        string id = character.ToString() + (isPlayer1 ? "P1" : "P2");

        if ( !GameManager.instance.PlayerData.CustomOutfits.ContainsKey(id) ) {
            GameManager.instance.PlayerData.CustomOutfits.Add(id, new SportsCustomOutfit());
            GameManager.instance.PlayerData.CustomOutfits[id].character = character;
            GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>();

            string skinKey = character.ToString() + "Skin";

            if ( isPlayer1) {
                skinKey = "Default" + skinKey;
            } else {
                skinKey = "Red" + skinKey;
            }

            foreach (SkinGroups sg in System.Enum.GetValues(typeof(SkinGroups))) {
                GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID.Add(sg, skinKey);
            }
        }


        // A field-by-field copy is returned, so edits stay out of player data until UpdateOutfit
        // writes them back.
        SportsCustomOutfit outfit = new SportsCustomOutfit();
        outfit.character = GameManager.instance.PlayerData.CustomOutfits[id].character;
        outfit.id = GameManager.instance.PlayerData.CustomOutfits[id].id; 
        outfit.SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>();
        foreach (SkinGroups k in GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID.Keys) {
            outfit.SkinsetGroupToSkinsetID.Add(k, GameManager.instance.PlayerData.CustomOutfits[id].SkinsetGroupToSkinsetID[k]);
        }
        return outfit;
    }

    /// <summary>
    /// If helmetId lacks "Skin", it is treated as a prefix and "&lt;car&gt;Skin" is appended to all
    /// three ids: tiger with "Red" gives "RedtigerSkin". Otherwise all ids are used unchanged and
    /// the outfit id is empty. The tyre id feeds the Effects group.
    /// </summary>
    public SportsCustomOutfit GetCustomOufit(CarID character, string helmetId, string bodyId, string tyreId) {
        string group = string.Empty;
        if (!helmetId.Contains("Skin")) {
            group = character.ToString() + "Skin";
        }

        SportsCustomOutfit outfit = new SportsCustomOutfit();
        outfit.character = character;
        outfit.id = group;
        outfit.SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>();

        outfit.SkinsetGroupToSkinsetID.Add(SkinGroups.Car, bodyId + group);
        outfit.SkinsetGroupToSkinsetID.Add(SkinGroups.Helmet, helmetId + group);
        outfit.SkinsetGroupToSkinsetID.Add(SkinGroups.Effects, tyreId + group);
  
        return outfit;
    }

    /// <summary>
    /// Every group gets the same default key, which also becomes the outfit id. GetRandomSkin uses
    /// that id as its fallback.
    /// </summary>
    public SportsCustomOutfit GetDefaultOutfit(CarID character, bool isPlayer1) {

        string skinKey = character.ToString() + "Skin";
        if (isPlayer1) {
            skinKey = "Default" + skinKey;
        } else {
            skinKey = "Red" + skinKey;
        }

        SportsCustomOutfit outfit = new SportsCustomOutfit();
        outfit.character = character;
        outfit.id = skinKey;
        outfit.SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>();

        foreach (SkinGroups sg in System.Enum.GetValues(typeof(SkinGroups))) {
            outfit.SkinsetGroupToSkinsetID.Add(sg,skinKey);
        }

        return outfit;
    }

    /// <summary>
    /// Returns the sprite renderers under the anchors covered by one group of the vehicle. An
    /// unknown vehicle or group yields an empty list.
    /// </summary>
    public List<SpriteRenderer> GetRenderersForGroup(CarSkinAnchors anchors, SkinGroups groups, CarID id) {
        List<string> ids = new List<string>();
        foreach (SkinGroup g in CharacterSkinGroups) {
            if (g.Character == id) {
                foreach (SkinGroup.SkinGroupType sgt in g.SkinGroupTypes) {
                    if (sgt.groupType == groups) {
                        foreach (var k in sgt.partKeys) {
                            ids.Add(k);
                        }
                    }
                }
                break;
            }
        }

        List<GameObject> sprites = new List<GameObject>();
        foreach (var a in anchors.Anchors) {
            if(ids.Contains(a.AnchorName) && a.AnchorPoint != null) {
                sprites.Add(a.AnchorPoint.gameObject);
            }
        }

        List<SpriteRenderer> renderers = new List<SpriteRenderer>();
        foreach (GameObject go in sprites) { 
            renderers.AddRange(GameManager.GetAllComponentRecursively<SpriteRenderer>(go.transform));
        }

        return renderers;
    }

    public bool HasSkinPart(string id, SkinGroups skinGroup) {
        if (GameManager.instance.PlayerData.UnlockedParts.Contains(id + skinGroup.ToString())) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds set id plus group name for every registered set and every group. foundSkinSets must
    /// already be filled by Init.
    /// </summary>
    public void UnlockAllSkins() {
        foreach (SkinSet set in foundSkinSets.Values) {
            foreach (SkinGroups group in System.Enum.GetValues(typeof(SkinGroups))) {
                GameManager.Instance.PlayerData.UnlockedParts.Add(set.Id + group.ToString());
            }
        }
    }

    /// <summary>
    /// One set id is used for all three groups, and the outfit id stays unset.
    /// </summary>
    public SportsCustomOutfit GetOutfitBySkinID(string skinID, CarID car, bool player1) {
        SportsCustomOutfit outfit = new SportsCustomOutfit();
        outfit.character = car;
        outfit.SkinsetGroupToSkinsetID = new SerializableDictionary<SkinGroups, string>() {
                        { SkinGroups.Helmet,skinID },
                        { SkinGroups.Effects,skinID } ,
                        { SkinGroups.Car,skinID}
        };

        return outfit;
    }

    /// <summary>
    /// Only the groups in a are checked, so b can hold extra groups and still compare equal.
    /// </summary>
    public bool OutfitIsSame(SportsCustomOutfit a, SportsCustomOutfit b) {
        if (a.character != b.character) {
            return false;
        }
          
            foreach (var group in a.SkinsetGroupToSkinsetID.Keys) {
                if (!b.SkinsetGroupToSkinsetID.ContainsKey(group)) {
                    return false;
                }

                if (a.SkinsetGroupToSkinsetID[group] != b.SkinsetGroupToSkinsetID[group]) {
                    return false;
                }
            }

        return true;
    }

    /// <summary>
    /// Destroys each "DefaultRenderer" child found at any depth. Unity defers Destroy to the end of
    /// the frame, so the loop still descends into the child being destroyed.
    /// </summary>
    public void RemoveAllDefaultRenderers(Transform tr) {
        var def = tr.Find("DefaultRenderer");
        if ( def != null) {
            Destroy(def.gameObject);
        }
        foreach (Transform t in tr) {
            RemoveAllDefaultRenderers(t);
        }
    }

    public string GetRandomSkin(CarID id) {
        foreach (CharacterSkinsets cs in AllSkinsets) {
            if (cs.Character == id) {
                // Random.Range with ints excludes the upper bound, so the index runs from 0 to
                // Count - 1.
                int rand = Random.Range(0, cs.Skinsets.Count);
                return cs.Skinsets[rand].Id;
            }
        }

        // A vehicle missing from AllSkinsets falls back to its "Red<car>Skin" id.
        return GetDefaultOutfit(id, false).id;
    }
}
