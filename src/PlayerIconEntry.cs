/*
 * Pairs a player icon sprite with a skin id; both are set in the inspector and read through
 * read-only properties.
 */
using UnityEngine;

[System.Serializable]
public struct PlayerIconEntry
{
    public Sprite PlayerIcon { get { return _playerIcon; } }
    public string SkinID { get { return _skinID; } }

    [SerializeField]
    private Sprite _playerIcon;
    [SerializeField]
    private string _skinID;
}
