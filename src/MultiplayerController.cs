/*
 * Supplies a networked player's steering, negated the same way HumanController's result is, and
 * always reports 0 for jump.
 */
using UnityEngine;

public class MultiplayerController : ICarController
{
    Multiplayer player;
    public MultiplayerController(Multiplayer player)
    {
        this.player = player;
    }

    public float GetControl()
    {
        return  -player.input;
    }

    public float GetJump(GameUI ui)
    {
        return 0;
    }

    public void Destroy()
    {
        // nothing to do here
    }
    public int GetMinAIDifficulty()
    {
        return 0;
    }
}
