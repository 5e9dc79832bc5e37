using System;
using System.Reflection;
using UnityEngine;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class HelmetBattleTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		/// <summary>The match scene built as for football, with the scene manager object holding the sport's own scene class.</summary>
		static T BuildScene<T>(out GameUI ui) where T : BaseScene
		{
			ui = MatchScene.BuildFootballScene();
			GameObject football = GameObject.Find(Loader.SCENE_MANAGER_NAME);
			football.name = "Unused";
			football.SetActive(false);
			Object.Destroy(football);
			return new GameObject(Loader.SCENE_MANAGER_NAME).AddComponent<T>();
		}

		/// <summary>The classic helmet battle booted and built, on car prefabs whose helmet carries its HelmetBehavior.</summary>
		static ClassicScene BuildBattle(out GameManager game, out GameUI ui)
		{
			MatchScene.AddFootballPrefabs();
			((GameObject)Resources.Load("Cars/Car" + MatchScene.CarId)).transform.Find("Helmet").gameObject.AddComponent<HelmetBehavior>();
			game = MatchScene.BootFootball(GameMode.Classic);
			ClassicScene scene = BuildScene<ClassicScene>(out ui);
			scene.helmetHitEffect = MatchScene.Child(scene.gameObject, "HelmetHitEffect").AddComponent<ParticleSystem>();
			return scene;
		}

		/// <summary>What the engine calls when the collider touches the behaviour's collider.</summary>
		static void Collide(MonoBehaviour target, Collider2D other)
		{
			var collision = new Collision2D();
			typeof(Collision2D).GetField("other", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(collision, other);
			target.GetType().GetMethod("OnCollisionEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { collision });
		}

		static Collider2D BodyCollider(CarBehavior car)
		{
			return car.Body.GetComponent<Collider2D>() ?? car.Body.gameObject.AddComponent<BoxCollider2D>();
		}

		[Fact]
		public void AHelmetHitInTheClassicBattleScoresRestartsTheRoundAndEndsTheMatchAtTheWinLimit()
		{
			ClassicScene scene = BuildBattle(out GameManager game, out GameUI ui);
			int difficulty = game.PlayerData.gameDifficulty = 5;
			scene.winLimit = 2;
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(2);
			Assert.False(scene._paused);
			Assert.Equal(2, scene.cars.Count);
			CarBehavior player = scene.cars[0], cpu = scene.cars[1];
			Assert.True(cpu.AIControlled);

			// The computer's car drives on the battle AI. On the ground right of the player it drives left toward
			// the player's helmet; with the player's helmet close and above, it backs off to the right; once its
			// start delay has run, the car steers by it.
			var ai = Assert.IsType<AIController>(typeof(CarBehavior).GetField("_controller", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cpu));
			cpu.Helmet.position = new Vector2(150, 20);
			player.Helmet.position = new Vector2(-150, 20);
			Assert.Equal(1f, ai.GetControl());
			player.Helmet.position = new Vector2(120, 40);
			Assert.Equal(-1f, ai.GetControl());
			Assert.True(StandInHost.StepUntil(() => cpu.Input != 0, 60));

			// The player's car touching the computer's helmet scores for player 1: the AI gets harder, the hit is
			// counted and the next round brings new cars.
			HelmetBehavior cpuHelmet = cpu.Helmet.GetComponent<HelmetBehavior>();
			Collide(cpuHelmet, BodyCollider(player));
			Assert.False(cpu.alive);
			Frames(1);
			Assert.Equal(difficulty + 1, game.PlayerData.gameDifficulty);
			Assert.Equal(1, game.PlayerData.statistics.HelmetSmashed);
			Assert.True(StandInHost.StepUntil(() => !scene.cars.Contains(cpu), 300));
			Assert.False(scene.roundOver);
			Frames(2);

			// Player 1's helmet hit scores for the computer and eases the AI off; a second hit of the computer's
			// helmet reaches the win limit of 2 and ends the match, won by player 1.
			player = scene.cars[0];
			cpu = scene.cars[1];
			HelmetBehavior playerHelmet = player.Helmet.GetComponent<HelmetBehavior>();
			Collide(playerHelmet, BodyCollider(cpu));
			Frames(1);
			Assert.Equal(difficulty, game.PlayerData.gameDifficulty);
			Assert.True(StandInHost.StepUntil(() => !scene.cars.Contains(cpu), 300));
			Frames(2);
			cpuHelmet = scene.cars[1].Helmet.GetComponent<HelmetBehavior>();
			Collide(cpuHelmet, BodyCollider(scene.cars[0]));
			Frames(3);
			Assert.True(scene.roundOver);
			Assert.Equal(3, game.PlayerData.statistics.HelmetSmashed);
			Assert.Equal(1, game.PlayerData.statistics.GamesPlayed1PScore);
			Assert.Equal(1, game.PlayerData.statistics.GamesWon1PScore);
			Assert.Equal(0, game.PlayerData.statistics.FlawlessVictories);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void RetryWhileTheRoundEndsStartsOneFreshRoundThatTheScheduledRestartLeavesAlone()
		{
			ClassicScene scene = BuildBattle(out _, out GameUI ui);
			scene.newRoundDelay = 2f;
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(2);

			// The computer's helmet is hit and the next round is due in 2 s; the player retries meanwhile. The match
			// starts over with new cars, which stay: the round is not rebuilt again when the 2 s are up.
			Collide(scene.cars[1].Helmet.GetComponent<HelmetBehavior>(), BodyCollider(scene.cars[0]));
			Frames(1);
			Assert.True(scene.roundOver);
			scene.Retry();
			Assert.False(scene.roundOver);
			CarBehavior player = scene.cars[0];
			Frames(60 * 3);
			Assert.Same(player, scene.cars[0]);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
