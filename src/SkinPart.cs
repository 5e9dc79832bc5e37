/*
 * One sprite object of a skin set, copied onto a car's anchor when the outfit is put on. Part ids
 * are unique across all sets.
 */
using System;
using UnityEngine;

[Serializable]
public class SkinPart
{
	public string Id;
	public GameObject SkinObject;

	public SkinPart(string id, GameObject skinObject)
	{
		Id = id;
		SkinObject = skinObject;
	}
}
