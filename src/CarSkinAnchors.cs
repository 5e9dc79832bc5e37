/*
 * Holds the named points where skin pieces attach to a car, and tracks spawned pieces by skin
 * group so a group can be swapped out. Anchors are read through a name-to-transform dictionary;
 * AddPart registers a spawned piece and RemoveParts destroys all pieces of a group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarSkinAnchors : MonoBehaviour {

    [Serializable]
    public class SkinAnchor
    {
        public string AnchorName;
        public Transform AnchorPoint;
        public SkinAnchor(string name, Transform anchor)
        {
            AnchorName = name;
            AnchorPoint = anchor;
        }
    }

	/// <summary>
	/// Default names with empty points, to be assigned in the Inspector.
	/// </summary>
	[SerializeField]
	private List<SkinAnchor> anchors = new List<SkinAnchor>{
		new SkinAnchor("Helmet", null),
		new SkinAnchor("CarBody", null),
		new SkinAnchor("DriverTorso", null),
		new SkinAnchor("JumpEffect", null),
		new SkinAnchor("Trail", null),
		new SkinAnchor("TyreFront", null),
		new SkinAnchor("TyreBack", null)
	};

    public List<SkinAnchor> Anchors
    {
        get
        {
            return anchors;
        }
        set
        {
            anchors = value;
        }
    }

    public Dictionary<string, Transform> GetAnchorsAsDictionary() 
	{
		Dictionary<string, Transform> _dict = new Dictionary<string, Transform>();
       
        foreach (SkinAnchor anchor in anchors)
		{
			// Add throws on a duplicate or null name, so anchor names must be unique.
			_dict.Add(anchor.AnchorName, anchor.AnchorPoint);
		}

		return _dict;
	}

    private Dictionary<SkinGroups, List<Transform>> AddedParts =
        new Dictionary<SkinGroups, List<Transform>>();

    public void AddPart(SkinGroups g, Transform part ) {
        if(AddedParts.ContainsKey(g) == false)
            AddedParts.Add(g, new List<Transform>());
        AddedParts[g].Add(part );
    }

    public void RemoveParts(SkinGroups g) {
        if( AddedParts.ContainsKey(g) ) {
            for(int i = 0; i < AddedParts[g].Count; i++)
                GameObject.Destroy( AddedParts[g][i].gameObject );
            // The group's list is emptied but kept, so later AddPart calls reuse it.
            AddedParts[g].Clear();
        }
    }
}
