/*
 * One object of a theme: which themed object slot it fills and the prefab for it.
 */
using System;
using UnityEngine;

[Serializable]
public class ThemedGameObject
{
	public ThemeDataScriptableObject.ThemedObjects ThemedObjectType;
	public GameObject gameObject;
}
