/*
 * An arena's theme: which sport it is built for, which music and background it gets. The values are
 * fixed: BaseScene.GetCertainLevels picks levels by the int value (3 Football to 9 MotorSports, 7 or
 * 8 for the two basketball themes), and the pickers sort arenas and cars by it.
 */

namespace Utils
{
	public enum LevelTheme
	{
		Default,
		Random,
		Locked,
		Football,
		Icehockey,
		AmericanFootball,
		Golf,
		Basketball,
		StreetBasketball,
		MotorSports,
		Volleyball
	}
}
