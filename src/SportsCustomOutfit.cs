/*
 * Serializable outfit record holding its id, the car it belongs to, and each skin group's chosen
 * skinset id.
 */
using System;
using UnityEngine;
using Utils;

[Serializable]
public class SportsCustomOutfit
{
    public String id;
    public CarID character;

    public SerializableDictionary<SkinGroups, String> SkinsetGroupToSkinsetID;

}
