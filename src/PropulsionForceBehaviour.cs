/*
 * Pushes a car part along its local right axis each physics step while the driver steers past a
 * 0.1 dead zone, toward -1 for player 1 and toward +1 for player 2.
 */
using UnityEngine;

public class PropulsionForceBehaviour : MonoBehaviour {

    public float propulsionForce = 100f;

    private CarBehavior _car;
    private Rigidbody2D _rigidBody2D;
    private Transform _transform;
    private float _scale = 1f;

    void Awake()
    {
        _car = GetComponentInParent<CarBehavior>();
        _rigidBody2D = GetComponent<Rigidbody2D>();
        _transform = GetComponent<Transform>();
    }

	// Use this for initialization
	void Start () {
        // The scale is read only once, so a mirrored part (x scale -1) pushes the opposite way.
        _scale = _transform.localScale.x;
    }

    private void FixedUpdate()
    {
        float input = _car.Input;

        if ((_car.GetPlayer() == 1 && input < -0.1f) || (_car.GetPlayer() == 2 && input > 0.1f))
        {
            _rigidBody2D.AddForce( _scale * _transform.right * propulsionForce, ForceMode2D.Force);
        }
    }
}
