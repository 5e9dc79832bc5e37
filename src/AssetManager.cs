/*
 * Indexes the serialized sprite array by sprite name on awake, so other code can fetch sprites by
 * name at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetManager : SingletonBase<AssetManager> {	
	public Sprite[] spriteReferences;
	
	private Dictionary<string, Sprite> spritesDictionary;
	
	protected override void OnAwake()
	{
		Sprite[] sprites = spriteReferences;
		spritesDictionary = new Dictionary<string, Sprite>(sprites.Length);
		for(int i = 0; i < sprites.Length; i++)
		{
			// When two sprites share a name, the first one wins, an error is logged and
			// Debug.Break pauses the player in the editor.
			if(!spritesDictionary.ContainsKey(sprites[i].name))
			{
				spritesDictionary.Add(sprites[i].name, sprites[i]);
			}
			else
			{
				Debug.LogError("ERROR!: dictionary already has entry for " + sprites[i].name);
				Debug.Break();
            }
		}		
	}
	
	public Sprite GetSprite(string spriteName, bool mayReturnNull = false)
	{		
        if (mayReturnNull && !spritesDictionary.ContainsKey(spriteName))
        {
            return null;            
        }

		// Without mayReturnNull, a missing name makes the indexer throw KeyNotFoundException.
		return spritesDictionary[spriteName];
	}
}
