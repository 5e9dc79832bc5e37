/*
 * The sports the game offers; a sport's name is also the key of its card in the first-time flow
 * and the carousel (PlayerData.FirstTimeFlowTimes, CarouselTarget).
 */

namespace Utils
{
	public enum SportsType
	{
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
