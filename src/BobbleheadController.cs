/*
 * Animates the bobblehead mascot and fills its speech bubble from the game's PromotionManager.
 * AppearAnimation activates the mascot and bubble and fills the bubble only when a promotion is
 * available. FixedUpdate runs two phases. An eased tween of the body and hand pivots is driven by
 * _timer counting down from appearTime, then a looping wobble is driven by _wobbleTimer counting
 * up. Hide, unless already marked hidden, shrinks the bubble and starts the reverse tween, which
 * deactivates the mascot when it ends.
 */
using System;
using UnityEngine;

public class BobbleheadController : MonoBehaviour
{

    public float appearTime = 0.4f;
    public float rotation;
    public GameObject rotationPoint;
    public GameObject handRotationPoint;
    public GameObject torso;
    public Rigidbody2D head;

    public BobbleheadBubble bubble;

    public AnimationCurve easingCurve;
    public AnimationCurve wobbleCurve;

    float _timer = 0f;
    float _startRotation;
    float _endRotation;
    float _handStartRotation;
    float _handEndRotation;

    /// <summary>
    /// A negative value means the wobble is stopped.
    /// </summary>
    float _wobbleTimer = -1;
    public float wobbleTime = 1f;
    public float wobbleAngle = 10;

    bool _direction = true;
    bool _hidden = true;


    void Start()
    {

    }

    public void AppearAnimation()
    {
        SingletonBase<GameManager>.Instance.PromotionManager.SetupNextPromotionItem();
        if (SingletonBase<GameManager>.Instance.PromotionManager.IsNextPromotionItemAvailable())
        {
            gameObject.SetActive(true);
            bubble.gameObject.SetActive(true);
            _hidden = false;
            ShowBubble();
        }
    }


    public void DisappearAnimation()
    {
        _timer = appearTime;
        _direction = false;
        // Stopping the wobble matters because its block runs after the tween and would overwrite
        // the pivot angles every step.
        _wobbleTimer = -1f;
    }

    void FixedUpdate()
    {

        if (_timer > 0)
        {
            _timer -= Time.fixedDeltaTime;

            if (_timer <= 0)
            {
                _timer = 0;
                if (_direction)
                {
                    ShowBubble();
                    _wobbleTimer = 0f;
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }

            // t runs from 0 to 1: with appearTime 0.4 and fixedDeltaTime 0.02 the tween takes 20
            // steps. On the finishing step t is 1, so the final pose is still applied.
            float t = 1 - (_timer / appearTime);
            t = easingCurve.Evaluate(t);
            if (_direction)
            {
                rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _startRotation + t * (_endRotation - _startRotation));
                handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handStartRotation + t * (_handEndRotation - _handStartRotation));
            }
            else
            {
                rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _endRotation + t * (_startRotation - _endRotation));
                handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handEndRotation + t * (_handStartRotation - _handEndRotation));

            }
        }

        if (_wobbleTimer >= 0)
        {
            _wobbleTimer += Time.fixedDeltaTime;
            if (_wobbleTimer >= wobbleTime)
            {
                _wobbleTimer -= wobbleTime;
            }

            float t = _wobbleTimer / wobbleTime;
            t = wobbleCurve.Evaluate(t);

            // The body swings around _endRotation and the hand the opposite way: with wobbleAngle
            // 10 and end angles of 0, t 0 gives body -5 and hand +5, and t 1 the reverse.
            rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _endRotation - (wobbleAngle * 0.5f) + t * (wobbleAngle));
            handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handEndRotation + (wobbleAngle * 0.5f) - t * (wobbleAngle));
        }
    }

    void ShowBubble()
    {
        if (SingletonBase<GameManager>.Instance.PromotionManager.IsNextPromotionItemAvailable())
        {


            Utils.PromotionItem nextPromotionItem = SingletonBase<GameManager>.Instance.PromotionManager.GetNextPromotionItem();

            bubble.Refresh(nextPromotionItem);
            // The item is consumed only after Refresh has taken it.
            SingletonBase<GameManager>.Instance.PromotionManager.ConsumeNextPromotionItem();
        }
    }

    public void Hide()
    {
        if (_hidden)
            return;

        bubble.Hide();
        DisappearAnimation();
        _hidden = true;
    }

    public void HeadTouched()
    {
        float force = 15f;
        // The angle lies between -90 and -36 degrees, so the 15-unit impulse points down and to
        // the right, from (0, -15) to about (12.1, -8.8).
        float angle = UnityEngine.Random.Range(-90f * Mathf.Deg2Rad, -36f * Mathf.Deg2Rad);
        Vector2 impactForce = new Vector2(force * Mathf.Cos(angle), force * Mathf.Sin(angle));
        head.AddForce(impactForce, ForceMode2D.Impulse);

    }

    public void DismissSelected()
    {
        // Matches Refresh, which disables the dismiss button for items that are not dismissable.
        if (bubble.item.dismissable)
        {
            Hide();
        }
    }
}
