/*
 * Football whose main sprite colour, child sprite colour and trail can be set by callers; its
 * Unity messages only forward to the base Football.
 */
using UnityEngine;

public class ColoredFootball : Football

{

    public SpriteRenderer ChildRenderer;

    public TrailRenderer trail;

    private void Start()

    {

        base.Start();

    }

    private void Update()

    {

        base.Update();

    }

    private void OnEnable()

    {

        base.OnEnable();

    }

    private void OnDisable()

    {

        base.OnDisable();

    }

    public void ColorBallMain(Color color)

    {

        // Looks the renderer up on every call, so the ball object needs its own SpriteRenderer.
        this.GetComponent<SpriteRenderer>().color = color;

    }

    public void ColorBallSub(Color color)

    {

        this.ChildRenderer.color = color;

    }

    public void UseTrail(bool useTrail)

    {

        trail.enabled = useTrail;

    }

}
