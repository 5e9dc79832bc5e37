using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// The other ball sports of the match scene: FootballScene plays them by the level's theme, with the sport's
	/// ball, goals and AI. Each level is the football one of <see cref="MatchScene"/> with its theme and sport.
	/// </summary>
	public class BallSportsTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		/// <summary>
		/// The football prefabs, with the level turned to the sport's theme and sport, the sport's ball (tagged
		/// Football, its body and collider, the Football component of its type or the given one) and its background.
		/// </summary>
		static GameObject AddSportPrefabs(LevelTheme theme, SportsType sport, Football.BallType ballType, string background)
		{
			MatchScene.AddFootballPrefabs();
			Resources.Load<GameObject>("Levels/Level" + MatchScene.LevelId).GetComponent<Arena>().theme = theme;
			Resources.Load<GameObject>("LevelsActual/Level" + MatchScene.LevelId).GetComponentInChildren<ScoreCounter>(true).sportsType = sport;
			GameObject ball = MatchScene.BallPrefab(ballType);
			if (background != null) MatchScene.Blank(MatchScene.Prefab("Scene/" + background).AddComponent<ArenaBackground>());
			return ball;
		}

		/// <summary>Boots and sets the match: the sport's level, player 2 driven by the AI; the match waits behind its help splash.</summary>
		static GameUI StartMatch()
		{
			MatchScene.BootFootball();
			PlayerPrefs.SetInt("ContinousMatchesEnabled", 1); // play on after a goal, as MatchTests does
			GameUI ui = MatchScene.BuildFootballScene();
			Frames(3);
			return ui;
		}

		/// <summary>The controller the AI car's CarBehavior picked for the level.</summary>
		static ICarController Controller(CarBehavior car)
		{
			return (ICarController)typeof(CarBehavior).GetField("_controller", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(car);
		}

		/// <summary>What the engine calls on the ball when the car's part hits it.</summary>
		static void Hit(GameObject ball, GameObject carPart)
		{
			var collision = new Collision2D();
			typeof(Collision2D).GetField("other", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(collision, carPart.GetComponent<Collider2D>() ?? carPart.AddComponent<BoxCollider2D>());
			foreach (MonoBehaviour behaviour in ball.transform.GetComponents<MonoBehaviour>())
			{
				// The engine calls the most derived handler, private ones of a base class included.
				for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo handler = t.GetMethod("OnCollisionEnter2D", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
					if (handler == null) continue;
					handler.Invoke(behaviour, new object[] { collision });
					break;
				}
			}
		}

		static int ScoreEffects()
		{
			return Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("VolleyballScore")).Length;
		}

		/// <summary>What the engine calls while the ball stays in the hoop's trigger.</summary>
		static void Stay(BasketballHoopCollider hoop, Collider2D ball)
		{
			typeof(BasketballHoopCollider).GetMethod("OnTriggerStay2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hoop, new object[] { ball });
		}

		/// <summary>Waits for the counter's next ball, then scores it through the goal trigger.</summary>
		static void ScoreNext(ScoreCounter counter, FootballGoal goal)
		{
			Assert.True(StandInHost.StepUntil(() => counter.ballSpawned, 300));
			MatchScene.Enter(goal, counter.ball.GetComponent<Collider2D>());
		}

		/// <summary>A few frames after the last goal: the winner has the match length of 3, the game is over and theirs.</summary>
		static void AssertWonAtTheMatchLength(BaseScene scene, int winner)
		{
			Frames(5);
			GameManager game = GameManager.Instance;
			Assert.Equal(3, winner == 1 ? game.footballScore1 : game.footballScore2);
			Assert.True(game.gameEnded);
			Assert.Equal(winner == 1, ((FootballScene)scene).player1Won);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void StreetBasketballCountsHoopedBallsForTheLastToucherAndItsAIChasesTheBall()
		{
			GameObject ballPrefab = AddSportPrefabs(LevelTheme.StreetBasketball, SportsType.StreetBasketball, Football.BallType.StreetBasketball, "ArenaBackgroundBasketball");
			StreetBasketballBehaviour street = ballPrefab.AddComponent<StreetBasketballBehaviour>();
			street.ballBg = MatchScene.Child(ballPrefab, "Bg").AddComponent<SpriteRenderer>();
			street.glow = MatchScene.Child(ballPrefab, "Glow").AddComponent<SpriteRenderer>();
			ballPrefab.AddComponent<BasketballBehaviour>().maxSpeed = 400f;
			MatchScene.AddBall(ballPrefab.AddComponent<Football>(), Football.BallType.StreetBasketball);
			// The hoop: the red goal's trigger counts only balls its hoop collider holds, on a body of its own.
			GameObject red = Resources.Load<GameObject>("LevelsActual/Level" + MatchScene.LevelId).GetComponentInChildren<ScoreCounter>(true).redGoal;
			FootballGoal hoop = red.GetComponentInChildren<FootballGoal>(true);
			hoop.gameObject.AddComponent<Rigidbody2D>();
			hoop.ColliderN = MatchScene.Child(hoop.gameObject, "Hoop").AddComponent<BasketballHoopCollider>();
			hoop.ColliderN.gameObject.AddComponent<CircleCollider2D>();

			GameUI ui = StartMatch();
			GameManager game = GameManager.Instance;
			BaseScene scene = ui.SceneScript;
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			FootballGoal hoopGoal = MatchScene.Goal(1);
			Assert.NotNull(counter.ball.GetComponent<StreetBasketballBehaviour>());
			Assert.NotNull(Object.FindObjectOfType<ArenaBackground>());

			// The AI car chases the nearest ball once past its start (a reverse start lasts 4 s of steps, the wait
			// after a launch 0.3 s): steering right (-1) to a ball on its right, left to one on its left, and a jump
			// for a ball just above it.
			CarBehavior aiCar = scene.cars[1];
			var ai = Assert.IsType<AIBasketballController>(Controller(aiCar));
			counter.ballLauncher.GetComponent<BallLauncher>().ballLaunched = true;
			aiCar.transform.position = new Vector3(100, 0, 0);
			counter.ball.transform.position = new Vector3(250, 0, 0);
			for (int i = 0; i < 250; i++) ai.GetControl();
			Assert.Equal(-1f, ai.GetControl());
			counter.ball.transform.position = new Vector3(-50, 0, 0);
			Assert.Equal(1f, ai.GetControl());
			Assert.Equal(0f, ai.GetJump(ui));
			counter.ball.transform.position = new Vector3(120, 40, 0);
			ai.GetControl();
			Assert.Equal(1f, ai.GetJump(ui));

			ui.OnTutorialButtonClick();
			Frames(2);
			// The launcher untags the ball it launches; player 2's car touches it last: the ball falling through
			// player 1's hoop scores for player 2. A ball rising up through the hoop, or one the hoop does not hold,
			// does not count.
			counter.ball.tag = "UntaggedBall";
			Hit(counter.ball, aiCar.Helmet.gameObject);
			Assert.Equal(2, counter.ball.GetComponent<StreetBasketballBehaviour>().lastTouchedPlayer);
			Collider2D ball = counter.ball.GetComponent<Collider2D>();
			MatchScene.Enter(hoopGoal, ball);
			counter.ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 200);
			Stay(hoopGoal.ColliderN, ball);
			MatchScene.Enter(hoopGoal, ball);
			Assert.Equal(0, game.footballScore2);
			counter.ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -200);
			MatchScene.Enter(hoopGoal, ball);
			Assert.Equal(1, game.footballScore2);
			Assert.Equal(0, game.footballScore1);

			// Two more baskets by player 2 reach the match length: the game ends, lost by player 1.
			for (int i = 0; i < 2; i++)
			{
				Assert.True(StandInHost.StepUntil(() => counter.ballSpawned, 300));
				Assert.False(game.gameEnded);
				Stay(hoopGoal.ColliderN, ball);
				MatchScene.Enter(hoopGoal, ball);
			}
			AssertWonAtTheMatchLength(scene, 2);
		}

		[Fact]
		public void AHoledGolfBallScoresForWhoeverHitItLastAndTheGolfAIChasesTheLeaderOrTheBall()
		{
			GameObject ballPrefab = AddSportPrefabs(LevelTheme.Golf, SportsType.Golf, Football.BallType.GolfBall, "ArenaBackgroundGolf");
			ballPrefab.AddComponent<GolfBall>();
			MatchScene.AddBall(ballPrefab.AddComponent<Football>(), Football.BallType.GolfBall);
			// The hole: player 1's goal has the flag pole and the glow, shrunk to nothing, with its flip-book.
			GameObject red = Resources.Load<GameObject>("LevelsActual/Level" + MatchScene.LevelId).GetComponentInChildren<ScoreCounter>(true).redGoal;
			FootballGoal hole = red.GetComponentInChildren<FootballGoal>(true);
			hole.golfPole = MatchScene.Child(red, "Pole");
			hole.golfPole.AddComponent<GolfFlag>();
			hole.golfHoleGlow = MatchScene.Child(red, "Glow");
			hole.golfHoleGlow.AddComponent<SpriteRenderer>();
			hole.golfHoleGlow.transform.localScale = new Vector3(0, 1, 1);
			MatchScene.Child(hole.golfHoleGlow, "Frames").AddComponent<SpriteRenderer>().gameObject.AddComponent<SimpleFrameAnimation>();

			GameUI ui = StartMatch();
			GameManager game = GameManager.Instance;
			BaseScene scene = ui.SceneScript;
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			FootballGoal holeGoal = MatchScene.Goal(1);
			Assert.NotNull(counter.ball.GetComponent<GolfBall>());

			// The AI chases the player's car while it is ahead on the right and the player has not hit the ball
			// last (-1 steers right); once the player has hit it, it goes for the ball on its left.
			CarBehavior player = scene.cars[0];
			CarBehavior aiCar = scene.cars[1];
			var ai = Assert.IsType<AIGolfController>(Controller(aiCar));
			aiCar.transform.position = new Vector3(0, 0, 0);
			player.transform.position = new Vector3(100, 0, 0);
			counter.ball.transform.position = new Vector3(-100, 0, 0);
			Assert.Equal(-1f, ai.GetControl());
			Hit(counter.ball, player.Helmet.gameObject);
			Assert.Equal(1, counter.ball.GetComponent<GolfBall>().lastTouchedPlayer);
			Assert.Equal(1f, ai.GetControl());

			ui.OnTutorialButtonClick();
			Frames(2);
			// Holed, the ball scores for player 1 who hit it, in whichever hole: the flag wobbles and the glow grows
			// in player 1's colour.
			MatchScene.Enter(MatchScene.Goal(2), counter.ball.GetComponent<Collider2D>());
			Frames(3);
			Assert.Equal(1, game.footballScore1);
			Assert.Equal(0, game.footballScore2);
			GameObject pole = holeGoal.golfPole;
			MatchScene.Enter(holeGoal, counter.ball.GetComponent<Collider2D>()); // the same ball again: no second goal
			Assert.Equal(1, game.footballScore1);
			Assert.True(StandInHost.StepUntil(() => counter.ballSpawned, 300));
			MatchScene.Enter(holeGoal, counter.ball.GetComponent<Collider2D>());
			Frames(3);
			Assert.Equal(2, game.footballScore1);
			Assert.NotEqual(0f, pole.transform.localEulerAngles.z);
			Assert.True(holeGoal.golfHoleGlow.transform.localScale.x > 0f);
			Assert.Equal(new Color(0.2f, 1.25f, 1f, 0.6392157f), holeGoal.golfHoleGlow.GetComponent<SpriteRenderer>().color);

			ScoreNext(counter, holeGoal);
			AssertWonAtTheMatchLength(scene, 1);
		}

		[Fact]
		public void AmericanFootballPlaysToTheMatchLengthWithItsBallAndItsAIHeadsForTheBallOrTheRedGoal()
		{
			GameObject ballPrefab = AddSportPrefabs(LevelTheme.AmericanFootball, SportsType.AmericanFootball, Football.BallType.AmericanFootball, "ArenaBackgroundAmericanFootball");
			MatchScene.AddBall(ballPrefab.AddComponent<Football>(), Football.BallType.AmericanFootball);

			GameUI ui = StartMatch();
			GameManager game = GameManager.Instance;
			BaseScene scene = ui.SceneScript;
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			Assert.Equal(Football.BallType.AmericanFootball, counter.ball.GetComponent<Football>()._BallType);

			// Before the launch the AI waits; after it, a ball on its left draws it left (+1) and, close while
			// moving left, a jump; with the ball on its right it makes for the further right of the ball and the
			// red goal.
			CarBehavior aiCar = scene.cars[1];
			var ai = Assert.IsType<AIAmericanFootballController>(Controller(aiCar));
			BallLauncher launcher = counter.ballLauncher.GetComponent<BallLauncher>();
			Assert.Equal(0f, ai.GetControl());
			launcher.ballLaunched = true;
			aiCar.transform.position = new Vector3(100, 0, 0);
			aiCar.Body.velocity = new Vector2(-50, 0);
			counter.ball.transform.position = new Vector3(80, 20, 0);
			Assert.Equal(1f, ai.GetControl());
			Assert.Equal(1f, ai.GetJump(ui));
			counter.ball.transform.position = new Vector3(200, 0, 0);
			Assert.Equal(-1f, ai.GetControl());
			Assert.Equal(0f, ai.GetJump(ui));

			ui.OnTutorialButtonClick();
			Frames(2);
			// Player 2 scores in the blue end zone, then player 1 three times in the red one: player 1 wins.
			MatchScene.Enter(MatchScene.Goal(2), counter.ball.GetComponent<Collider2D>());
			Assert.Equal(1, game.footballScore2);
			for (int i = 0; i < 3; i++) ScoreNext(counter, MatchScene.Goal(1));
			AssertWonAtTheMatchLength(scene, 1);
		}

		[Fact]
		public void AVolleyballLandingInACourtScoresWithItsEffectAndTheVolleyballAIKeepsToItsHalf()
		{
			GameObject ballPrefab = AddSportPrefabs(LevelTheme.Volleyball, SportsType.Volleyball, Football.BallType.Volleyball, null);
			Volleyball volleyball = ballPrefab.AddComponent<Volleyball>();
			GameObject effect = MatchScene.Prefab("Effects/VolleyballScore");
			MatchScene.Set(volleyball, "ScoreEffect", effect);
			MatchScene.AddBall(volleyball, Football.BallType.Volleyball);

			GameUI ui = StartMatch();
			GameManager game = GameManager.Instance;
			BaseScene scene = ui.SceneScript;
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			Assert.NotNull(counter.ball.GetComponent<Volleyball>());

			// The AI takes the half its car starts on (the right): with the ball over the other half it goes home to
			// the middle of its half; with the ball over its own half it gets behind it, away from the net, and
			// jumps for a ball dropping within reach above it.
			CarBehavior aiCar = scene.cars[1];
			var ai = Assert.IsType<AIVolleyballController>(Controller(aiCar));
			counter.ball.transform.position = new Vector3(-200, 50, 0);
			Assert.Equal(-1f, ai.GetControl());
			aiCar.transform.position = new Vector3(400, 0, 0);
			counter.ball.transform.position = new Vector3(300, 100, 0);
			Assert.Equal(1f, ai.GetControl());
			Assert.Equal(0f, ai.GetJump(ui));
			counter.ball.transform.position = new Vector3(390, 90, 0);
			Assert.Equal(-1f, ai.GetControl());
			Assert.Equal(1f, ai.GetJump(ui));

			ui.OnTutorialButtonClick();
			Frames(2);
			// A car's hit keeps only the square root of the ball's speed before it launches the ball.
			counter.ball.GetComponent<Rigidbody2D>().velocity = new Vector2(100, -49);
			Hit(counter.ball, aiCar.Body.gameObject);
			Assert.Equal(new Vector2(10, -7), counter.ball.GetComponent<Rigidbody2D>().velocity);

			// The ball down in player 2's court scores for player 1 and shows the score effect for 5 seconds.
			MatchScene.Enter(MatchScene.Goal(1), counter.ball.GetComponent<Collider2D>());
			Assert.Equal(1, game.footballScore1);
			Assert.Equal(1, ScoreEffects());
			Assert.True(StandInHost.StepUntil(() => ScoreEffects() == 0, 600)); // 5 s of game time, slowed by the goal's slow motion
			ScoreNext(counter, MatchScene.Goal(2));
			Assert.Equal(1, game.footballScore2);
			for (int i = 0; i < 2; i++) ScoreNext(counter, MatchScene.Goal(1));
			Frames(5);
			Assert.Equal(3, game.footballScore1);
			Assert.True(game.gameEnded);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
