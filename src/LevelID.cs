/*
 * The arenas by id.
 */
public enum LevelID
{
	soccerfield,
	gap,
	playfield,
	pinball,
	bumperfields,
	goggles,
	tunnel,
	infinity,
	platform,
	sinewave,
	ramps,
	halfpipe,
	blackhole
}
