/*
 * Asset holding only a level identifier, exposed read-only through Id.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "LevelData", menuName = "GameData/Gameplay/LevelData")]
public class LevelData : ScriptableObject
{
    [SerializeField] private LevelID _levelId;

    public LevelID Id
    {
        get { return _levelId; }
    }
}
