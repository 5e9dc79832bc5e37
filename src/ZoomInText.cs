/*
 * While enabled, drives scale and horizontal position from animation curves over elapsed time. The
 * alternative scale curve is used in multiplayer. The object listens for game state changes while
 * enabled. When a round starts, it returns to its original position, shrinks to zero and
 * deactivates itself.
 */
using UnityEngine;
using Utils;

/// <summary>
/// Zooms in text for showing signal characters and driving
/// </summary>
public partial class ZoomInText : MonoBehaviour
{

    #region Properties

    public AnimationCurve scaleEasing;
    public AnimationCurve scaleEasingAlternative;
    public AnimationCurve horizontalOffset;
    public float horizontalSpeed;
    public float scaleSpeed = .2f;
    public float maxOffset;

    private float timePassed;
    private Transform _transform;
    private bool easingCompleted = false;

    private AnimationCurve _selectedScaleEasing;

    #endregion

    #region Methods

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        // Captured once, in world space, when the object first wakes.
        origPos = _transform.position;
    }

    void Start()
    {
    }

    void Update()
    {
        timePassed += Time.deltaTime;

        // Curve time is elapsed seconds times scaleSpeed, so with the default 0.2 the curve
        // reaches time 1 after five seconds.
        float scale = _selectedScaleEasing.Evaluate(timePassed * scaleSpeed);

        _transform.localScale = new Vector3(scale, scale, 1);

        float offset = horizontalOffset.Evaluate(timePassed * horizontalSpeed) * maxOffset;
        
        // x is set as an offset from the original position; y and z are kept.
        _transform.position = new Vector3(origPos.x + offset, _transform.position.y, _transform.position.z);
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, which also runs when DisableText deactivates
        // the object itself.
        BaseScene.GameStateChanged += DisableText;
        timePassed = 0f;
        _selectedScaleEasing = scaleEasing; //set default
        // GameManager.Instance must exist when the object is enabled.
        if (GameManager.Instance.selectedGameMode == GameMode.Multiplayer)
        {
            _selectedScaleEasing = scaleEasingAlternative;
        }
    }

    private void OnDisable()
    {
        BaseScene.GameStateChanged -= DisableText;
    }

    private void DisableText(GameStateEvent gameState)
    {
        if (gameState == GameStateEvent.RoundStarted)
        {
            this._transform.position = origPos;
            this._transform.localScale = new Vector3(0, 0, 0);
            gameObject.SetActive(false);
        }
    }
    #endregion
}
