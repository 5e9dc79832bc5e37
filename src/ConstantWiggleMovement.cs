/*
 * Wiggles its object around where it started, without end; Reset puts it back to the start of the wiggle.
 */
using UnityEngine;

public class ConstantWiggleMovement : MonoBehaviour
{
	[SerializeField] private float _angle = 5f;
	[SerializeField] private float _speed = 10f;

	private float _time;

	public void Reset()
	{
		_time = 0f;
		transform.localRotation = Quaternion.identity;
	}

	private void Update()
	{
		_time += Time.deltaTime;
		transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Sin(_time * _speed) * _angle);
	}
}
