/*
 * Pulses the object's uniform scale for as long as it is enabled, driven by UpdateManager.OnUpdate
 * rather than Unity's Update.
 */
using UnityEngine;

public class IdleScalingAnimation : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _scaleEasing = AnimationCurve.EaseInOut(0, 0.8f, 1, 1.8f);

    private float _time;

    private Transform _myTransform;

	private float _speed = 1.5f;

    private void OnEnable()
    {
        if (_myTransform == null)
        {
            _myTransform = transform;
        }

        SubscribeToUpdateManagerEvents(true);
    }

    private void OnDisable()
    {
        SubscribeToUpdateManagerEvents(false);
    }

    void Start()
    {
        _myTransform = transform;
    }

    private void SubscribeToUpdateManagerEvents(bool subscribe)
    {
        // Always removes the handler first, so repeated enables never add it twice.
        UpdateManager.OnUpdate -= OnUpdate;

        if (subscribe)
        {
            UpdateManager.OnUpdate += OnUpdate;
        }
    }

    void OnUpdate()
    {
        // Apply the value to the scale
        _time += Time.deltaTime * _speed;

        // The absolute sine runs from 0 to 1, and the default curve maps that to a scale of 0.8 to
        // 1.8; with speed 1.5, a full pulse takes about 2.1 s of scaled time.
        float val = _scaleEasing.Evaluate(Mathf.Abs(Mathf.Sin(_time)));

        _myTransform.localScale = new Vector3(val, val, val);
    }
}
