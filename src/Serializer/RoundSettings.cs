/*
 * Rule set for a round: which hits end it, time, item or event wins, sudden-death timing, enemy
 * spawning, gravity, camera, headlight and snowfall switches. Instances are built through
 * SettingsWithAction, can be switched to AI demo values, and are copied whole with DeepCopy.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Serializer;
using UnityEngine;
using Utils;

namespace Serializer
{
	[Serializable]
	public class RoundSettings
	{
		public bool p1HitEndsGame = true;
		public bool p2HitEndsGame = true;
		public bool winByTime;
		public int playerToWinByTime = 2;
		public float winTime;

		public bool winByCollectingItems;
		public int itemsToCollect;

		public bool winByEvent;
		public int eventFlags = 1;
		public int playerToWinByEvent = 1;

		public bool suddenDeathEnabled = true;
		public bool overrideSuddenDeathTime;
		public float suddenDeathTime = 10;
		public bool suddenDeathRetracts;
		public int spawnEnemies;
		public float spawnInterval;
		public bool deadNPCDisappears = true;
		public int scoreToEndGame = -1;
		/// <summary>
		/// No initializer, so this set is null unless assigned.
		/// </summary>
		public SerializableSet<string> suddenDeathTypes;
		public bool suddenDeathResets;
		
		public int createInitialPlayers = 2;
		public float suddenDeathResetTime = 6f;
		public bool fastRetractEnabled;
		
		public float gravity = -150f;
		public bool anchorCameraToRotatingLevel;

        public bool headLightsOn;

        public bool overrideSnowFall;
        public bool snowFall;

		public static RoundSettings SettingsWithAction(Action<RoundSettings> action)
		{
			RoundSettings settings = new RoundSettings();
			action.Invoke(settings);
			return settings;
		}

		/// <summary>
		/// Changes only these three fields and leaves the rest of the current settings as they are.
		/// </summary>
		public void DefaultAiDemoModeSettings()
		{
			this.suddenDeathEnabled = false;
			this.spawnEnemies = -1;
			this.spawnInterval = 5f;
		}

		/// <summary>
		/// Uses a BinaryFormatter round trip, so the copy shares no objects with this one,
		/// including suddenDeathTypes.
		/// </summary>
		public RoundSettings DeepCopy()
		{
			RoundSettings newInfo = null;
			var bf = new BinaryFormatter();
			using (var ms = new MemoryStream())
			{
				bf.Serialize(ms, this);
				ms.Position = 0;
				newInfo = (RoundSettings)bf.Deserialize(ms);
			}
            
			if (newInfo == null)
			{
				return null;
			}
            
			return newInfo;
		}
	}
}
