/*
 * A plain holder of nine ninja skin attachment points, serialized privately and exposed through
 * read-only getters; no code here assigns them.
 */
using UnityEngine;

public class CarSkinAnchorsNinja
{
    /// <summary>
    /// The arm, back suspension, foot and leg points follow, and each getter returns its field as
    /// is, which may be null.
    /// </summary>
    [SerializeField]
    private Transform ninjaArmAnchor;
    [SerializeField]
    private Transform ninjaBackSuspensionAnchor;
    [SerializeField]
    private Transform ninjaFootAnchor;
    [SerializeField]
    private Transform ninjaLegAnchor;

    /// <summary>
    /// The scarf points are five separate fields rather than an array, so each has its own getter,
    /// and adding another means a new field and property.
    /// </summary>
    [SerializeField]
    private Transform ninjaScarf1Anchor;
    [SerializeField]
    private Transform ninjaScarf2Anchor;
    [SerializeField]
    private Transform ninjaScarf3Anchor;
    [SerializeField]
    private Transform ninjaScarf4Anchor;
    [SerializeField]
    private Transform ninjaScarf5Anchor;


    public Transform NinjaArmAnchor
    {
        get { return ninjaArmAnchor; }
    }

    public Transform NinjaBackSuspensionAnchor
    {
        get { return ninjaBackSuspensionAnchor; }
    }

    public Transform NinjaFootAnchor
    {
        get { return ninjaFootAnchor; }
    }

    public Transform NinjaLegAnchor
    {
        get { return ninjaLegAnchor; }
    }

    public Transform NinjaScarf1Anchor
    {
        get { return ninjaScarf1Anchor; }
    }

    public Transform NinjaScarf2Anchor
    {
        get { return ninjaScarf2Anchor; }
    }

    public Transform NinjaScarf3Anchor
    {
        get { return ninjaScarf3Anchor; }
    }

    public Transform NinjaScarf4Anchor
    {
        get { return ninjaScarf4Anchor; }
    }

    public Transform NinjaScarf5Anchor
    {
        get { return ninjaScarf5Anchor; }
    }

    
}
