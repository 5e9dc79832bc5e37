/*
 * Places the shot arrow at _radius along the car's aim direction from the car body, points it that
 * way and scales it with the shot charge each frame. From a charge of 0.8 upward it also pulses a
 * highlight sprite.
 */
using UnityEngine;

public class ShootChargeIndicator : MonoBehaviour
{
    [SerializeField] private Transform _carBody;
    [SerializeField] private float _radius;
    [SerializeField] private float _scaleAmount;
    [SerializeField] private float _freshRate = 5.0f;
    [SerializeField] private SpriteRenderer _arrowHighlight;

    private SecretSoccerCarBehaviour _carBehavior;
    private Transform _transform;
    private SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        _transform = transform;
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start ()
    {
        _carBehavior = GetComponentInParent<SecretSoccerCarBehaviour>();
	}
	
	void Update ()
    {
        Vector2 carAimDirection = _carBehavior.AimDirection;
        float carShootCharge = _carBehavior._shootCharge;

        _transform.position = _carBody.position + new Vector3(carAimDirection.x, carAimDirection.y, 0) * _radius;
        _transform.up = carAimDirection;

        if (carShootCharge >= 0.8f)
        {
            // The sine is clamped to 0..1, so the highlight is fully hidden for half of each
            // cycle; at rate 5 one cycle takes about 1.26 s.
            float pointFlash = Mathf.Clamp01(Mathf.Sin(Time.time * _freshRate));
            _arrowHighlight.color = new Color(1, 1, 1, pointFlash);

            // At full charge with _scaleAmount 1, the arrow swings between 1 and 1.5.
            float scaleAmount = carShootCharge * _scaleAmount + pointFlash * 0.5f;
            _transform.localScale = new Vector3(scaleAmount, scaleAmount, 1);
        }
        else
        {
            _arrowHighlight.color = new Color(1, 1, 1, 0);
            _transform.localScale = new Vector3(carShootCharge * _scaleAmount, carShootCharge * _scaleAmount, 1);
        }
    }
}
