/*
 * Holds an inspector-chosen enum tag on a game object and exposes it as a string.
 */
using UnityEngine;

public class NetworkTag : MonoBehaviour
{
    [SerializeField]
    private eTag networkTag;

    /// <summary>
    /// The string is the enum member's name, so renaming a member changes the value other code
    /// receives.
    /// </summary>
    public string Tag { get { return networkTag.ToString(); } }

    public void SetTag(eTag tag)
    {
        networkTag = tag;
    }

    public enum eTag
    {
        GirderTinyFront,
        GirderSmallFront,
        GirderSmallFrontHinged,
        GirderMediumFront,
        Windmill,
        CowBody,
        CowLeg,
        CowHead,
        CowBody2,
        CowLeg2,
        CowHead2,
        IcebergSmallSnow,
        IcebergBigSnow,
        IcebergRampRight,
        IcebergRampLeft,
        IceRaftRegular,
        GraveStoneSkull,
        GraveStoneTall,
        GraveStoneHeavyCross,
        GraveStoneStoneCross,
        SaucerWindow,
        Football,
        Coconut,
        DinosaurEgg
    }
}
