/*
 * Shop layout asset exposing its AnchorPoints array; the getter returns the stored array itself,
 * not a copy.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "iapLayout.asset", menuName = "Data/Iap Layout Asset")]
public class IapLayoutScriptable : ScriptableObject
{
    [SerializeField]
    private AnchorPoints[] _anchorPoints = null;

    public AnchorPoints[] AnchorPoints
    {
        get
        {
            return _anchorPoints;
        }
    }
}
