/*
 * For one car: which anchor keys each skin group covers, e.g. Helmet covers "Helmet" and Effects
 * covers "TyreFront", "TyreBack", "Trail" and "JumpEffect". SkinManager resolves outfits through it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SkinGroup
{
	[Serializable]
	public class SkinGroupType
	{
		public SkinGroups groupType;
		public List<string> partKeys = new List<string>();

		public SkinGroupType(SkinGroups groupType, List<string> partKeys)
		{
			this.groupType = groupType;
			this.partKeys = partKeys;
		}
	}

	public CarID Character;
	public List<SkinGroupType> SkinGroupTypes = new List<SkinGroupType>();

	public SkinGroup(CarID character, List<SkinGroupType> skinGroupTypes)
	{
		Character = character;
		SkinGroupTypes = skinGroupTypes;
	}
}
