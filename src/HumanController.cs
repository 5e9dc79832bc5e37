/*
 * Reads one local player's steering and jump from Unity input and serves as the car controller for
 * a human seat.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class HumanController : ICarController
{
    private int player = 0;
    protected GameManager _gman;

    public HumanController(int player)
    {
        this.player = player;
    }

    /// <summary>
    /// enforces a uniform convention for inputs - Left is always -1, Right is always +1
    /// </summary>
    /// <returns></returns>
    public float GetControl()
    {
        float input = 0.0f;

        // Shoulder buttons override the virtual axis, and the result is negated on return, so the
        // L1L2 button yields +1 and R1R2 yields -1; player numbers other than 1 and 2 give 0.
        if (player == 1)
        {
            input = CrossPlatformInputManager.GetAxis(GameUI.P1HorizontalVirtualAxisName);

            if (Input.GetButton("L1L2P1"))
            {
                input = -1;
            } else if (Input.GetButton("R1R2P1"))
            {
                input = 1;
            }
        }
        else if (player == 2)
        {
            input = CrossPlatformInputManager.GetAxis(GameUI.P2HorizontalVirtualAxisName);

            if (Input.GetButton("L1L2P2"))
            {
                input = -1;
            }
            else if (Input.GetButton("R1R2P2"))
            {
                input = 1;
            }
        }
        return -input;
    }

    public float GetJump(GameUI ui)
    {
        float input = 0.0f;

        // Only player 1 uses the P1 vertical axis; every other player number reads the P2 axis.
        if (player == 1)
        {
            input = CrossPlatformInputManager.GetAxis(GameUI.P1VerticalVirtualAxisName);
        }
        else
        {
            input = CrossPlatformInputManager.GetAxis(GameUI.P2VerticalVirtualAxisName);
        }
        return input;
    }

    public int GetMinAIDifficulty()
    {
        return 0;
    }

    public void Destroy()
    {
    }
}
