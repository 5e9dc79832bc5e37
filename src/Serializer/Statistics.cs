/*
 * The player's lifetime play statistics, saved with PlayerDataObject: match and win counts for one
 * and two players, helmets smashed and how the player's car died, play time, missions and
 * characters, football counters, and per car how often it was played and how often it smashed the
 * player's helmet (the player's nemesis is the car with the most such kills). The achievements read
 * these counters.
 */
using System;
using Utils;

namespace Serializer
{
	[Serializable]
	public class Statistics
	{
		public int GamesPlayed1PScore;
		public int GamesWon1PScore;
		public int GamesPlayed2PScore;
		public int FlawlessVictories;

		public int HelmetSmashed;
		public int UnicornsKilled;
		public int KilledByMeteor;
		public int KilledByWater;

		public float TotalPlayTimeHours;
		public int MissionCompleted;
		public int charactersUnlocked;
		public int highestStarAmount;
		public int dailySportsChallengesCompleted;

		public int footballGamesStarted;
		public int footballMatchesWon;
		public int football2PMatchesPlayed;

		/// <summary>
		/// Car id to the number of times the player played it.
		/// </summary>
		public SerializableDictionary<int, int> carPlayTimes = new SerializableDictionary<int, int>();

		/// <summary>
		/// Car id to the number of times that (computer) car smashed the player's helmet.
		/// </summary>
		public SerializableDictionary<int, int> nemesisKills = new SerializableDictionary<int, int>();

		public void IncreasePlayTimesToCar(int carId)
		{
			if (carPlayTimes == null)
			{
				carPlayTimes = new SerializableDictionary<int, int>();
			}
			if (carPlayTimes.ContainsKey(carId))
			{
				carPlayTimes[carId]++;
			}
			else
			{
				carPlayTimes.Add(carId, 1);
			}
		}

		public void AddKillToNemesis(int carId)
		{
			if (nemesisKills == null)
			{
				nemesisKills = new SerializableDictionary<int, int>();
			}
			if (nemesisKills.ContainsKey(carId))
			{
				nemesisKills[carId]++;
			}
			else
			{
				nemesisKills.Add(carId, 1);
			}
		}
	}
}
