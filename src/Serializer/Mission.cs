/*
 * Holds a mission's saved definition and live state: car, helmet and level pools, end conditions,
 * rewards, an optional round-settings override, and flags for completion and reward collection.
 * Gameplay code reports progress through SetConditionTypeUpTo or IncreaseConditionTypeBy. These
 * update the matching conditions and react to any that reach their target: a met loss condition
 * resets the mission when resetOnFail is set, and a met win condition tries Complete. Copies come
 * from a BinaryFormatter round trip, after which instantiationAction runs on the copy. MissionPool
 * stores per-pool progress, and its NonSerialized fields are not kept in the save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Serializer;
using UnityEngine;
using Utils;

namespace Serializer
{
	[Serializable]
	public class Mission
	{
		/// <summary>
		/// The first three values are not conditions of their own. The progress methods treat
		/// AllWinConditions, AllLossConditions and AllConditions as selectors that match every
		/// victory condition, every loss condition, or every condition.
		/// </summary>
		public enum EndConditionType
		{
			AllWinConditions,
			AllLossConditions,
			AllConditions,
			WinRounds,
			LoseRounds,
			WinGames,
			LoseGames,
			CollectItems,
			KothScore,
			KillBoss,
			KillSpecificEnemy,
			SmashHelmets,
			HeadShots,
			WaterKills,
			SawbladeKills,
			FlawlessVictories,
			CompleteMissions,
			LoseItems,
			FootballGoals,
			FootballOpponentGoals,
			FootballWinMatches,
			FootballLostMatches,
			FootballFlawlessVictory,
			ProtectGoal,
			Survive
		}

		[Serializable]
		public class EndCondition
		{
			/// <summary>
			/// True means reaching amountRequired is needed for completion. False means reaching it
			/// is a failure, so a loss condition with amountRequired 0 counts as met from the start
			/// (0 &gt;= 0).
			/// </summary>
			public bool victoryCondition = true;
			public EndConditionType type;
			public int amountComplete = 0;
			public int amountRequired = 0;

			public EndCondition()
			{
			}

			public EndCondition(bool victoryCondition, EndConditionType type, int requiredAmount)
			{
				this.victoryCondition = victoryCondition;
				this.type = type;
				this.amountRequired = requiredAmount;
			}
		}

		public enum MissionSettingType
		{
			XVsX,
			SuddenDeathImmediately,
			OneVsX,
			ScaleBalls,
			ScaleCars,
			SpecialBall,
			CertainCarForYou,
			CertainCarForEnemy,
			ScaleCarForYou,
			ScaleCarForEnemy,
			XVsY,
			Timed,
			Level,
			GoalsAreCollectItems,
			WinAfterTime,
			LoseAfterTime,
			LoseIfOpponentScores,
			Solo,
			FallingMeansLosing,
			Wrestling
		}

		[Serializable]
		public class MissionSetting
		{
			public MissionSettingType type;
			public string param;

			public MissionSetting()
			{
			}

			public MissionSetting(MissionSettingType type, string param)
			{
				this.type = type;
				this.param = param;
			}
		}

		public enum RewardType
		{
			Coins,
			Car,
			Level,
			Helmet,
			Keys,
			BossAchievement,
			UpgradePoints
		}

		[Serializable]
		public class Reward
		{
			public RewardType type;
			public int value;
			public int characterId;

			public Reward()
			{
			}

			public Reward(RewardType type, int value, int characterId)
			{
				this.type = type;
				this.value = value;
				this.characterId = characterId;
			}
		}

		public bool active;
		public bool allowsHighScore = false;

		public int id = 0;

		public int players;
		public Utils.GameMode gameMode;

		public string missionName;
		public string missionDescription;
		public string[] missionDescriptionReplaceStrings;

		public ArrayList carPoolP1;
		public ArrayList carPoolP2;
		public ArrayList alternativeCarPoolP2;
		public bool useAlternativeCarPool = false;
		public float customSpawnInterval;
		public bool useCustomSpawnInterval = false;
		public bool summonP2CarsAndHelmetsInOrder = false;
		public int p2PoolIndex = 0;
		public ArrayList helmetPoolP1;
		public ArrayList helmetPoolP2;
		public bool useInvisibleHelmetForP1;
		public bool useInvisibleHelmetForP2;
		public int specificCarToKill;
		public int specificHelmetToKill;

		public ArrayList levelPool;

		public EndCondition[] endConditions;
		public Reward[] rewards;
		public bool rewardCollected = false;
		public bool resetOnFail;
		public bool completed = false;
		public bool victoryScreenShown = false;
		public bool victoryPopUpShown = false;

		public bool useImmuneHelmetP1;
		public bool useImmuneHelmetP2;
		public string musicFile;

		public RoundSettings roundSettingsOverride;
		public MissionPoolType poolId;

		public string[] collectableLayouts;
		public string collectableObject;
		/// <summary>
		/// [OptionalField] lets saves written without this field still load. BinaryFormatter runs
		/// no field initializers on load, so such a save gets the type default (false, null, 0)
		/// rather than the value written here.
		/// </summary>
		[OptionalField]
		public bool collectablesSpawnInOrder = false;

		/// <summary>
		/// This field is not marked NonSerialized, so it is part of the serialized graph, and it is
		/// invoked on each copy made by the two instantiate methods.
		/// </summary>
		public Action<Mission> instantiationAction = null;

		[OptionalField] public bool epic = false;
		[OptionalField] public Mission hardcoreVersion = null;
		/// <summary>
		/// Not serialized, so it is false on every copy and on every loaded mission.
		/// </summary>
		[NonSerialized] public bool firstCompletion = false;

		[OptionalField] public int dayOffset;
		
		/// <summary>
		/// Builds a default Mission and lets the caller's action fill in its fields; action must
		/// not be null.
		/// </summary>
		public static Mission MissionWithAction(Action<Mission> action)
		{
			Mission mission = new Mission();
			action.Invoke(mission);
			return mission;
		}
		
		/// <summary>
		/// New deep clone implementation ! We just need to serialize and deserialize a clone of the served Mission
		/// if you need to add something just update the Mission Class Fields and Serializer will do the job
		/// </summary>
		/// <returns>Mission memeberwise deep clone</returns>
		public Mission instantiatedMission()
		{
			Mission newMission = null;
			var bf = new BinaryFormatter();
			using (var ms = new MemoryStream())
			{
				// Nested pools, conditions and rewards are written out and read back as new
				// objects, so the copy shares none of them with this mission.
				bf.Serialize(ms, this);
				ms.Position = 0;
				newMission = (Mission)bf.Deserialize(ms);
			}

			if (newMission == null)
			{
				return null;
			}

			if (newMission.instantiationAction != null)
			{
				// Runs after deserialization, so its changes apply only to the copy and never to
				// this template.
				newMission.instantiationAction(newMission);
			}
            
			return newMission;
		}
		
		public Mission instantiatedHardcoreMission()
		{
			Mission newMission = null;
			var bf = new BinaryFormatter();
			using (var ms = new MemoryStream())
			{
				// hardcoreVersion must be set here. Each call returns a fresh copy, so progress
				// made on the result never changes the stored hardcore template.
				bf.Serialize(ms, hardcoreVersion);
				ms.Position = 0;
				newMission = (Mission)bf.Deserialize(ms);
			}

			if (newMission == null)
			{
				return null;
			}

			if (newMission.instantiationAction != null)
			{
				newMission.instantiationAction(newMission);
			}
            
			return newMission;
		}

		/// <summary>
		/// Clears progress on every end condition and switches off the alternative car pool and the
		/// custom spawn interval. completed, rewardCollected and the shown flags stay as they are.
		/// endConditions must not be null.
		/// </summary>
		public void Reset()
		{
			foreach (var endCondition in this.endConditions)
			{
				endCondition.amountComplete = 0;
			}
			this.useAlternativeCarPool = false;
			this.useCustomSpawnInterval = false;
		}

		/// <summary>
		/// Sums only Coins rewards and returns 0 when there are none.
		/// </summary>
		public int CoinRewardAmount()
		{
			int reward = 0;
			foreach (var singleReward in this.rewards)
			{
				if (singleReward.type == RewardType.Coins)
				{
					reward += singleReward.value;
				}
			}
            return reward;
		}

		public int CoinRewardAmountForCompletedMission()
		{
			int reward = CoinRewardAmount();
			// Takes a quarter of the coin reward, rounded up to a multiple of 5. For 100: 100/5 =
			// 20, 20/4 = 5, ceil 5 × 5 = 25. For 30: 6, 1.5, ceil 2 × 5 = 10.
			float roundNo = (float)reward / 5;
			int rew = (int)(Mathf.Ceil(roundNo / 4) * 5);
            return rew;
		}

		public int KeyRewardAmount()
		{
			int reward = 0;
			foreach (var singleReward in this.rewards)
			{
				if (singleReward.type == RewardType.Keys)
				{
					reward += singleReward.value;
				}
			}
            return reward;
		}

		/// <summary>
		/// True as soon as any reward is a Car, Helmet or Level; Coins, Keys, UpgradePoints and
		/// BossAchievement never count.
		/// </summary>
		public bool HasGiftReward()
		{
			foreach (var singleReward in this.rewards)
			{
				if (singleReward.type == RewardType.Car || singleReward.type == RewardType.Helmet || singleReward.type == RewardType.Level)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns at once if the mission is already completed. Otherwise every victory condition
		/// must have reached its target and no loss condition may have reached its own, so an empty
		/// condition array completes straight away. Only then is the mission marked done and a
		/// "Mission Completed" analytics event sent with its id.
		/// </summary>
		protected void Complete()
		{
			if (this.completed)
			{
				return;
			}

			foreach (var endCondition in this.endConditions)
			{
				if (endCondition.victoryCondition)
				{
					if (endCondition.amountComplete < endCondition.amountRequired)
					{
						return;
					}
				}
				else if (endCondition.amountComplete >= endCondition.amountRequired)
				{
					return;
				}
			}


			this.completed = true;

			AnalyticsController.Event("Mission Completed", new string[] { "Game" }, new Dictionary<string, string>() { { "id", id.ToString() } });
			Debug.Log("Mission completed: " + SingletonBase<LocalizationManager>.Instance.GetString(missionName));
		}

		/// <summary>
		/// Reads only loss conditions and does not look at completed.
		/// </summary>
		public bool Failed()
		{
			foreach (var endCondition in this.endConditions)
			{
				if (!endCondition.victoryCondition && endCondition.amountComplete >= endCondition.amountRequired)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Raises matching conditions to amount but never lowers them, then reacts to any that
		/// reached their target. Example: WinRounds at 1 of 3 with amount 3 becomes 3/3, and
		/// Complete is tried. Once completed is true, no reaction runs.
		/// </summary>
		public void SetConditionTypeUpTo(EndConditionType type, int amount)
		{
			foreach (var endCondition in this.endConditions)
			{
				if (endCondition.type == type || (type == EndConditionType.AllWinConditions && endCondition.victoryCondition) || (type == EndConditionType.AllLossConditions && !endCondition.victoryCondition) || type == EndConditionType.AllConditions)
				{
					if (amount > endCondition.amountComplete)
					{
						endCondition.amountComplete = amount;
					}
					
					if (endCondition.amountComplete >= endCondition.amountRequired)
					{
						if (!this.completed && !endCondition.victoryCondition)
						{
							if (this.resetOnFail)
							{
								// Reset zeroes every condition, including ones this loop has not
								// reached yet, so later conditions in this pass are checked
								// against zero progress.
								this.Reset();
							}
						}
						else if (!this.completed && endCondition.victoryCondition)
						{
							this.Complete();
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same matching and reaction as SetConditionTypeUpTo, but adds amount with no
		/// clamp. A negative amount lowers progress, and progress keeps counting past
		/// amountRequired.
		/// </summary>
		public void IncreaseConditionTypeBy(EndConditionType type, int amount)
		{
			foreach (var endCondition in this.endConditions)
			{
				if (endCondition.type == type || (type == EndConditionType.AllWinConditions && endCondition.victoryCondition) || (type == EndConditionType.AllLossConditions && !endCondition.victoryCondition) || type == EndConditionType.AllConditions)
				{
					endCondition.amountComplete += amount;
					if (endCondition.amountComplete >= endCondition.amountRequired)
					{
						if (!this.completed && !endCondition.victoryCondition)
						{
							if (this.resetOnFail)
							{
								this.Reset();
							}
						}
						else if (!this.completed && endCondition.victoryCondition)
						{
							this.Complete();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Saved per-pool progress: the active mission, counters, and used and finished mission ids.
	/// NonSerialized fields are left out of the save and come back as 0, null or false after
	/// loading.
	/// </summary>
	[Serializable]
	public class MissionPool
	{
		public MissionPoolType id;
		[NonSerialized]
		public List<Mission> missions;
		[NonSerialized]	public string nameKey;
		public Mission activeMission;
		public int missionsCompleted;
		public int missionsUntilBoss = 0;
		[NonSerialized] public int bossBattleFrequency;
		public List<int> usedMissionIds = null;
		[NonSerialized]	public int usedMissionListLength;
		public int missionsUnlocked = 1;
		/// <summary>
		/// The initializer applies only to new pools. BinaryFormatter does not run it on load, so a
		/// save lacking this field reads it as 0, not 1.
		/// </summary>
		[OptionalField] public int hardcoreMissionsUnlocked = 1;
		[NonSerialized] public int limitToOpen;
		public bool lockOpened = false;
		public int bossMissionsWon= 0;
		[NonSerialized]	public string musicFile;
		[NonSerialized] public string scrollViewItemPrefabName;
		[NonSerialized]	public int menuBackgroundLevelID;
		[NonSerialized] public string cardName;
		[NonSerialized] public int unlockPrice;
		[NonSerialized] public bool locked;
		[NonSerialized]	public string lockedScreenBg;
		public Utils.SerializableSet<int> finishedMissionIds;
		
		/// <summary>
		/// Builds a default pool and lets the action configure it.
		/// </summary>
		public static MissionPool PoolWithAction(Action<MissionPool> action)
		{
			MissionPool pool = new MissionPool();
			action.Invoke(pool);
			return pool;
		}
	}
}
