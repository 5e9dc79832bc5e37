/*
 * A drone that flies between points under its DroneMenuHandler. MoveToPosition and MoveToHide
 * record a start and end point and reset the flight timer. Update then advances the flight each
 * frame along moveCurve until _moveTime is reached. Handler must be set through SetHandler before
 * the first move or frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public partial class DroneMenuItem : MonoBehaviour {


	[HideInInspector]
    public DroneMenuHandler Handler{ get; set; }

	public string name;

    [HideInInspector]
    public int positionIndex;

    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }

    protected float _moveTimePosition;
    /// <summary>
    /// 0 means idle. Both move methods set -1, which plays the curve forward from start to end.
    /// </summary>
    protected int _movingDirection = 0;
    protected RectTransform _rectTransform;
    public Direction hideDirection;
    public AnimationCurve moveCurve;
    protected float _moveTime = 1f;

    void Start () {
		_rectTransform = GetComponent<RectTransform> ();
	}
	void Update () {
        if(_movingDirection != 0)
        UpdateFlight(Time.unscaledDeltaTime * Handler.MoveSpeedMultiplier);
	}

    public virtual float MoveToPosition(int positionIndex)
    {

        _rectTransform = GetComponent<RectTransform>();
        _moveStartPosition = _rectTransform.position;
        _moveEndPosition = Handler.PositionVector(positionIndex);
        _movingDirection = -1;
        _moveTimePosition = 0;
        this.positionIndex = positionIndex;

        return _moveTime / Handler.MoveSpeedMultiplier;
    }

    public float MoveToHide()
    {
        return MoveToHide(hideDirection);
    }

    public virtual float MoveToHide(Direction direction)
    {
        _rectTransform = GetComponent<RectTransform>();
        _moveStartPosition = _rectTransform.position;
        _moveEndPosition = _moveStartPosition + Handler.OffsetVector(this);
        _movingDirection = -1;
        _moveTimePosition = 0;

        return _moveTime / Handler.MoveSpeedMultiplier;
    }

    public virtual void UpdateFlight(float dt)
    { 
        bool finished = false;
        // Each step is capped at 0.05 so a long frame cannot skip most of the flight. At
        // multiplier 3 and 60 fps a step is about 0.05, so a 1-second flight takes about 20
        // frames.
        dt = Mathf.Min(dt, 0.05f);
        _moveTimePosition += dt;

        if (_moveTimePosition >= _moveTime)
        {
            _moveTimePosition = _moveTime;
            finished = true;
        }

        // A positive direction would play the curve backwards from the end point.
        float t = _movingDirection > 0? _moveTime - _moveTimePosition: _moveTimePosition;
        float multiplier = t / _moveTime;

        Vector2 targetPosition = _moveStartPosition + ((_moveEndPosition - _moveStartPosition) * moveCurve.Evaluate(multiplier));

        _rectTransform.position = targetPosition;

        if (finished)
        {
            _movingDirection = 0;
        }
    }

    public void SetHandler(DroneMenuHandler handler)
    {
        Handler = handler;
    }



}
