/*
 * The golf ball: it remembers which player last touched it and tints its trail in that player's
 * colour, so a holed ball scores for whoever hit it last. BallLauncher resets the trail to white
 * when it launches the ball.
 */
public class GolfBall : TouchedBall
{
}
