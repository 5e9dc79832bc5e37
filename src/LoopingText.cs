/*
 * Moves its transform every frame by speed units per second, along the unit vector that points
 * from _endPoint to the position recorded in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class LoopingText : MonoBehaviour
{
    private Transform _transform;
    
    [SerializeField] private float speed = 10;

    private void Start()
    {
        _transform = GetComponent<Transform>();
        _startPoint = _transform.localPosition;
        _direction = (_startPoint - _endPoint).normalized;
        
    }

    private void Update()
    {
        _transform.localPosition += _direction * Time.deltaTime * speed;
    }
    
}
