/*
 * Shows a UI Outline only while Pulse is true, fading its alpha as |sin(unscaled time)|. The alpha
 * cycles every π seconds and keeps pulsing even when Time.timeScale is 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class OutlinePulsing : MonoBehaviour
{
    [SerializeField]
    private bool _pulse = false;
    [SerializeField]
    private Outline OutlineToPulse;
    Color tempColor;
    public bool Pulse {
        set { _pulse = value; }
        get { return _pulse; }
    }


    void Update()
    {
        OutlineToPulse.enabled = Pulse;


        if (Pulse) {
            tempColor = OutlineToPulse.effectColor;
            tempColor.a = Math.Abs(Mathf.Sin(Time.unscaledTime));
            OutlineToPulse.effectColor = tempColor;
        }
        

    }
}
