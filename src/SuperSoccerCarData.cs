/*
 * Holds tuning for the special moves as one editor asset: a charged super shot, a charged super
 * jump and a ball flip. Scalar limits and rates are plain floats. The drop-off shapes are
 * AnimationCurves, so they are edited as curves rather than single numbers. Each value is
 * serialized privately and returned by a get-only property, except for four public debug toggles.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "SuperSoccerCarData", menuName = "GameData/Gameplay/SuperSoccerCarData")]
public partial class SuperSoccerCarData : ScriptableObject
{
    /// <summary>
    /// The shot group holds a force range, a charge cap and rate, a threshold for the charged mode,
    /// an aim offset, a minimum charge distance and three curves for power, aim and charge.
    /// </summary>
    [SerializeField] private float _superShotForceMin;
    [SerializeField] private float _superShotForceMax;
    [SerializeField] private float _maxSuperShotCharge;
    [SerializeField] private float _superShotChargeRate; // 1 = 250ms, 2 = 500ms, 4 = 1000ms
    [SerializeField] private float _superShotChargedModeActivationLimit;
    [SerializeField] private float _superShotAimOffset;
    [SerializeField] private AnimationCurve _superShotPowerDropOff;
    [SerializeField] private AnimationCurve _superShotAimDropOff;
    [SerializeField] private float _superShotChargeMinDistance;
    [SerializeField] private AnimationCurve _superShotChargeDropOff;

    /// <summary>
    /// The jump group holds one force, a charge cap, three charge rates split by air, ground and
    /// boosted, and a charge cost.
    /// </summary>
    [SerializeField] private float _superJumpForce;
    [SerializeField] private float _maxSuperJumpCharge;
    [SerializeField] private float _superJumpChargeRateAir;
    [SerializeField] private float _superJumpChargeRateGround;
    [SerializeField] private float _superJumpChargeRateBoosted;
    [SerializeField] private float _superJumpChargeCost;

    [SerializeField] private float _ballFlipForce;

    /// <summary>
    /// These are public fields, so Unity serializes them too, and other code can both read and
    /// change them directly. They start false.
    /// </summary>
    public bool DEBUG_MultiplyWithOwnMass;
    public bool DEBUG_ResetActingForces;
    public bool DEBUG_UseWorldSpaceDirection;
    public bool DEBUG_JumpToBall;

    public float SuperShotForceMin
    {
        get { return _superShotForceMin; }
    }

    public float SuperShotForceMax
    {
        get { return _superShotForceMax; }
    }

    public float MaxSuperShotCharge
    {
        get { return _maxSuperShotCharge; }
    }

    public float SuperShotChargeRate
    {
        get { return _superShotChargeRate; }
    }

    public float SuperShotChargedModeActivationLimit
    {
        get { return _superShotChargedModeActivationLimit; }
    }

    public float SuperShotAimOffset
    {
        get { return _superShotAimOffset; }
    }

    public AnimationCurve SuperShotPowerDropOff
    {
        get { return _superShotPowerDropOff; }
    }

    public AnimationCurve SuperShotAimDropOff
    {
        get { return _superShotAimDropOff; }
    }

    public float SuperShotChargeMinDistance
    {
        get { return _superShotChargeMinDistance; }
    }

    public AnimationCurve SuperShotChargeDropOff
    {
        get { return _superShotChargeDropOff; }
    }

    public float SuperJumpForce
    {
        get { return _superJumpForce; }
    }

    public float MaxSuperJumpCharge
    {
        get { return _maxSuperJumpCharge; }
    }

    public float SuperJumpChargeRateAir
    {
        get { return _superJumpChargeRateAir; }
    }

    public float SuperJumpChargeRateGround
    {
        get { return _superJumpChargeRateGround; }
    }

    public float SuperJumpChargeRateBoosted
    {
        get { return _superJumpChargeRateBoosted; }
    }

    public float SuperJumpChargeCost
    {
        get { return _superJumpChargeCost; }
    }

    public Vector2 BallFlipForceDirection
    {
        get { return _ballFlipForceDirection; }
    }

    public float BallFlipForce
    {
        get { return _ballFlipForce; }
    }
}
