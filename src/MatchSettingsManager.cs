/*
 * Chooses the ball prefab for a match type. During Halloween the four listed types map to Specials
 * slots 0 to 3, so that array needs at least four entries.
 */
using UnityEngine;

public class MatchSettingsManager : SingletonBase<MatchSettingsManager>
{
    public Football[] Balls;
    public Football[] Specials;

    public Football GetBallPrefabWithType(Football.BallType ballType)
    {
        if (EventDates.IsHalloween())
        {
            if(ballType == Football.BallType.Classic)
            {
                return Specials[0];
            }
            if (ballType == Football.BallType.SuddenDeath)
            {
                return Specials[1];
            }
            if (ballType == Football.BallType.Basketball)
            {
                return Specials[2];
            }
            if (ballType == Football.BallType.BasketballSuddenDeath)
            {
                return Specials[3];
            }
        }

        // Outside Halloween, and for any other type, the first Balls entry whose type matches is
        // returned, or null when none does.
        foreach (Football ball in Balls)
        {
            if (ball._BallType == ballType)
            {
                return ball;
            }
        }
        return null;
    }
}
