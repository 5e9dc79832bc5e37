/*
 * One skin of a car (e.g. "RedtigerSkin"): its parts grouped by the anchor key they are put on
 * ("Helmet", "CarBody", "TyreFront", ...), and how it is unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinSet
{
	/// <summary>
	/// The parts of the set that go on one anchor.
	/// </summary>
	[Serializable]
	public class SkinPartGroup
	{
		public string PartKey;
		public List<SkinPart> Parts = new List<SkinPart>();

		public SkinPartGroup(string partKey, List<SkinPart> parts)
		{
			PartKey = partKey;
			Parts = parts;
		}
	}

	public string Id;
	public SkinUnlockType SkinUnlockType;
	public List<SkinPartGroup> SkinParts = new List<SkinPartGroup>();

	public SkinSet(string id, SkinUnlockType skinUnlockType, List<SkinPartGroup> skinParts)
	{
		Id = id;
		SkinUnlockType = skinUnlockType;
		SkinParts = skinParts;
	}

	/// <summary>
	/// The parts by anchor key; groups that share a key are merged into one list.
	/// </summary>
	public Dictionary<string, List<SkinPart>> GetSkinPartsAsDictionary()
	{
		Dictionary<string, List<SkinPart>> parts = new Dictionary<string, List<SkinPart>>();
		foreach (SkinPartGroup group in SkinParts)
		{
			if (!parts.ContainsKey(group.PartKey))
			{
				parts.Add(group.PartKey, new List<SkinPart>());
			}
			parts[group.PartKey].AddRange(group.Parts);
		}
		return parts;
	}
}
