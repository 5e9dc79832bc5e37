/*
 * Asset describing one shop pack: its IAPPackID and IAPInfo, one IAPSlot prefab for each slot
 * shape (small, wide, tall, large, dynamic), and a backup pack. Fields are set in the inspector
 * and exposed only through read-only properties.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IAPPackPrefabsAssets.asset", menuName = "Data/Iap Pack Prefabs Asset")]
public class IAPShopPackPrefabsScriptable : ScriptableObject
{
    [SerializeField]
    private IAPPackID _iapPackID;

    [SerializeField]
    private IAPInfo _info;

    /// <summary>
    /// A slot left unassigned in the inspector is returned as null.
    /// </summary>
    [SerializeField]
    private IAPSlot _small;

    [SerializeField]
    private IAPSlot _wide;

    [SerializeField]
    private IAPSlot _tall;

    [SerializeField]
    private IAPSlot _large;

    [SerializeField]
    private IAPSlot _dynamic;

    /// <summary>
    /// Same type as this asset, so a backup can point to yet another pack with its own backup.
    /// </summary>
    [SerializeField]
    private IAPShopPackPrefabsScriptable _backupPack;

    public IAPInfo Info
    {
        get
        {
            return _info;
        }
    }

    public IAPPackID IAPPackID
    {
        get
        {
            return _iapPackID;
        }
    }

    public IAPSlot Small
    {
        get
        {
            return _small;
        }
    }

    public IAPSlot Wide
    {
        get
        {
            return _wide;
        }
    }

    public IAPSlot Tall
    {
        get
        {
            return _tall;
        }
    }

    public IAPSlot Large
    {
        get
        {
            return _large;
        }
    }

    public IAPSlot Dynamic
    {
        get
        {
            return _dynamic;
        }
    }

    public IAPShopPackPrefabsScriptable BackupBack
    {
        get
        {
            return _backupPack;
        }
    }
}
