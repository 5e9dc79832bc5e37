/*
 * Stores an end value, a duration and an easing curve as an asset so they can be tuned in the
 * editor. The properties only read the serialized fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AnimationVariables", menuName = "Data/Animation/Animation Variables Asset")]
public class AnimationVariablesScriptableObject:ScriptableObject {

    [SerializeField] private float _endValue;
    [SerializeField] private float _animationDuration;
    [SerializeField] private AnimationCurve _animationEasing;

    public float EndValue { get { return _endValue; } }
    public float AnimationDuration { get { return _animationDuration; } }
    public AnimationCurve AnimationEasing { get { return _animationEasing; } }
}
