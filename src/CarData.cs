/*
 * Holds the driving tuning for one car as an editor asset, keyed by a CarID. It stores tyre
 * angular forces for left and right, four body torque values, one per ground-contact state named
 * by the fields, and left and right pressure forces. Each is exposed through a get-only property
 * that returns the stored value unchanged.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "CarData", menuName = "GameData/Gameplay/CarData")]
public class CarData : ScriptableObject
{
    [SerializeField] private CarID _carId;
    /// <summary>
    /// The localization key and unlock source are serialized but have no property here.
    /// </summary>
    [SerializeField] private string _localizationKey;
    [SerializeField] private Utils.UnlockedBy _unlockedBy;
    [SerializeField] private float _tyreAngularForceLeft;
    [SerializeField] private float _tyreAngularForceRight;
    /// <summary>
    /// The four torque fields cover, in order, in air, fully on ground, partly in air, and on
    /// ground with wheels in air.
    /// </summary>
    [SerializeField] private float _bodyTorqueInAir;
    [SerializeField] private float _bodyTorqueFullyOnGround;
    [SerializeField] private float _bodyTorquePartlyInAir;
    [SerializeField] private float _bodyTorqueOnGroundWheelsInAir;
    [SerializeField] private float _rightPressureForce;
    [SerializeField] private float _leftPressureForce;

    public CarID Id
    {
        get { return _carId; }
    }

    public float TyreAngularForceLeft
    {
        get { return _tyreAngularForceLeft; }
    }

    public float TyreAngularForceRight
    {
        get { return _tyreAngularForceRight; }
    }

    public float BodyTorqueInAir
    {
        get { return _bodyTorqueInAir; }
    }

    public float BodyTorqueFullyOnGround
    {
        get { return _bodyTorqueFullyOnGround; }
    }

    public float BodyTorquePartlyInAir
    {
        get { return _bodyTorquePartlyInAir; }
    }

    public float BodyTorqueOnGroundWheelsInAir
    {
        get { return _bodyTorqueOnGroundWheelsInAir; }
    }

    public float RightPressureForce
    {
        get { return _rightPressureForce; }
    }

    public float LeftPressureForce
    {
        get { return _leftPressureForce; }
    }
}
