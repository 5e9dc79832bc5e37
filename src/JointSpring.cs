/*
 * Acts as a soft limit on a hinge: each physics step it measures how far the joint angle lies past
 * its limits and applies torque to the body that grows with the square of that overshoot.
 */
using UnityEngine;

public class JointSpring : MonoBehaviour {

    private HingeJoint2D _joint;
    private Rigidbody2D _body;
    private CarBehavior _car;


    void Start ()
    {
        _joint = GetComponent<HingeJoint2D>();
        _body = GetComponent<Rigidbody2D>();
        _car = GetComponentInParent<CarBehavior>();
    }

	void FixedUpdate ()
    {
        //check if the limits are exceeded
        float dist = 0;
        float min = Mathf.Min(_joint.limits.max, _joint.limits.min);
        float max = Mathf.Max(_joint.limits.max, _joint.limits.min);
        if (_joint.jointAngle > _joint.limits.max)
        {
            dist = _joint.jointAngle - max;
        } else if (_joint.jointAngle < _joint.limits.min)
        {
            dist = _joint.jointAngle - min;
        }

        

        if (dist != 0)
        {
            if (_car.GetPlayer() == 2)
            {
                dist = -dist;
            }

            // Player 2's overshoot is mirrored first. The sign is kept while the magnitude is
            // squared: 2 degrees over gives 2*2*2500 = 10000, and the 400000 cap is reached near
            // 12.6 degrees.
            float forceFactor = Mathf.Sign(dist)*dist*dist * 2500f;

            forceFactor = Mathf.Sign(forceFactor) * Mathf.Min(Mathf.Abs(forceFactor), 400000);
            _body.AddTorque(forceFactor);
            if (forceFactor > 1000)
            {
                Debug.Log("Distance: " + dist + " Force: " + forceFactor);
            }
        }
    }
}
