using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Super Soccer: the match scene's FootballScene plays it with the Secret Soccer car (SecretSoccerCars/Car5 and
	/// SecretSoccerCarsActual/Car5) and the super soccer ball, on the football level of <see cref="MatchScene"/>.
	/// </summary>
	public class SuperSoccerTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		/// <summary>The Secret Soccer car's prefabs and the super soccer ball, its sprite turning on a child.</summary>
		static void AddSecretSoccerPrefabs()
		{
			MatchScene.AddSecretSoccerCarPrefabs();
			SuperSoccerFootball football = MatchScene.AddSuperSoccerBall<SuperSoccerFootball>();
			MatchScene.Set(football, "_footballSpriteTransform", MatchScene.Child(football.gameObject, "Sprite").transform);
			MatchScene.Blank(football);
		}

		/// <summary>The forces pushed on the body so far (the stand-in keeps them; no physics step uses them).</summary>
		static Vector2 Pushed(Rigidbody2D body)
		{
			return (Vector2)typeof(Rigidbody2D).GetField("addedForce", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(body);
		}

		static ICarController Controller(CarBehavior car)
		{
			return (ICarController)typeof(CarBehavior).GetField("_controller", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(car);
		}

		[Fact]
		public void TheSecretSoccerCarSpendsAndRefillsItsJumpsChargesItsShotAndTheMatchIsPlayedToItsEnd()
		{
			MatchScene.AddFootballPrefabs();
			AddSecretSoccerPrefabs();
			// The match LaunchSecretSoccer sets (its test is in ShopTests), on the football level. LoadCar takes the
			// Secret Soccer Car5 whatever the car id, which only names the skins (MatchScene's default one).
			GameManager game = MatchScene.BootFootball(GameMode.SecretSoccer);
			game.selectedGameMode = GameMode.SecretSoccer;
			game.matchSettings.ballScale = 1f;
			PlayerPrefs.SetInt("ContinousMatchesEnabled", 1); // play on after a goal, as LaunchSecretSoccer leaves it
			GameUI ui = MatchScene.BuildFootballScene();
			// Player 1's meters on the match screen.
			GameObject barObject = MatchScene.Child(ui.gameObject, "SecretSoccerBarP1");
			barObject.tag = "SecretSoccerUI";
			SecretSoccerBar bar = barObject.AddComponent<SecretSoccerBar>();
			Transform jumpFill = MatchScene.Child(barObject, "JumpFill").transform;
			Transform shootFill = MatchScene.Child(barObject, "ShootFill").transform;
			Wire(bar, "_jumpFill", jumpFill);
			Wire(bar, "_shootFill", shootFill);
			// The end menu's button places and the drone menu's slots, with the casino drone it brings in.
			DroneMenuHandler drones = MatchScene.AddEndMenuAndDrones(ui);
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(2);

			BaseScene scene = ui.SceneScript;
			var car = Assert.IsType<SecretSoccerCarBehaviour>(scene.cars[0]);
			var aiCar = Assert.IsType<SecretSoccerCarBehaviour>(scene.cars[1]);
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			Assert.NotNull(counter.ball.GetComponent<SuperSoccerFootball>());
			Assert.Equal(1f, jumpFill.localScale.x, 3);
			// The AI car drives by its difficulty: tyre speed and torques scaled by 0.5 + 1/30 at the lowest one.
			float difficulty = 0.5f + 1f / 30f;
			Assert.Equal(car.tyreAngularVelocity * difficulty, aiCar.tyreAngularVelocity, 3);
			Assert.Equal(car.bodyTorqueFactorAir * difficulty, aiCar.bodyTorqueFactorAir, 3);

			// Both cars' tyres land on the ground.
			var ground = new GameObject("Ground");
			ground.tag = "Ground";
			Collider2D groundCollider = ground.AddComponent<BoxCollider2D>();
			foreach (CarBehavior each in new[] { car, aiCar })
				foreach (SecretSoccerTyreBehaviour tyre in each.GetComponentsInChildren<SecretSoccerTyreBehaviour>()) MatchScene.Enter(tyre, groundCollider);
			Assert.Equal(2, car.TyresOnGround);
			Frames(1);
			Assert.Equal(0f, car.GroundAirRatio); // landed, the car counts as on the ground again

			// The jump button: one jump costs 50 of the meter and pushes every part up by the jump force.
			Rigidbody2D body = car.Body;
			ui.OnBtnDownP1Up();
			Frames(1);
			float perFrame = 3f * Time.deltaTime; // (1 + two grounded tyres) * rate 1 a second
			Assert.Equal(50f + perFrame, car._jumpCharge, 3);
			Assert.Equal(body.mass * car.JumpForce, Pushed(body).y, 2);
			Assert.True(car.HasJump);

			// Held, the button jumps again 0.2 s later; the meter is then spent and the jump button greys out.
			// Holding on jumps no more.
			Frames(13);
			Assert.Equal(2 * body.mass * car.JumpForce, Pushed(body).y, 2);
			Assert.False(car.HasJump);
			Assert.True(game.Player1Jumped);
			Frames(20);
			Assert.Equal(2 * body.mass * car.JumpForce, Pushed(body).y, 2);
			Assert.False(ui.P1SingleJump.GetComponent<Button>().interactable);
			ui.OnBtnUpP1Up();

			// The meter refills at 3 a second with both tyres down, and the bar shows it.
			float charge = car._jumpCharge;
			Frames(60);
			Assert.Equal(charge + 60 * perFrame, car._jumpCharge, 2);
			Assert.Equal(car._jumpCharge / 100f, jumpFill.localScale.x, 3);

			// The shot charges by 0.1 a second while the ball is within reach of the car; the bar shows it.
			counter.ball.transform.position = body.transform.position + new Vector3(40, 0, 0);
			Frames(60);
			Assert.True(car.IsAiming);
			Assert.Equal(60 * 0.1f * Time.deltaTime, car.ShootCharge, 3);
			Assert.Equal(car.ShootCharge, shootFill.localScale.x, 3);

			// The AI (player 2 defends the red goal on the right, attacks leftward): it drives into a ball on its
			// left, gets back behind one on its right, and jumps for a ball above it.
			var ai = Assert.IsType<AISuperSoccerController>(Controller(aiCar));
			aiCar.Helmet.transform.position = new Vector3(100, 0, 0);
			aiCar.Body.transform.position = new Vector3(100, 0, 0);
			counter.ball.transform.position = new Vector3(0, 0, 0);
			Assert.Equal(1f, ai.GetControl());
			Assert.Equal(0f, ai.GetJump(ui));
			counter.ball.transform.position = new Vector3(200, 0, 0);
			Assert.Equal(-1f, ai.GetControl());
			counter.ball.transform.position = new Vector3(120, 60, 0);
			ai.GetControl();
			Assert.Equal(1f, ai.GetJump(ui));

			// A goal in the red goal scores for player 1 and spends its shot charge; three reach the match length.
			Collider2D ball = counter.ball.GetComponent<Collider2D>();
			MatchScene.Enter(MatchScene.Goal(1), ball);
			Assert.Equal(1, game.footballScore1);
			Assert.Equal(0f, car.ShootCharge);
			Assert.Equal(0f, shootFill.localScale.x);
			for (int i = 0; i < 2; i++)
			{
				Assert.True(StandInHost.StepUntil(() => counter.ballSpawned, 300));
				Assert.False(game.gameEnded);
				MatchScene.Enter(MatchScene.Goal(1), ball);
			}
			int coins = game.PlayerData.coins;
			Frames(5);
			Assert.Equal(3, game.footballScore1);
			Assert.True(game.gameEnded);
			Assert.True(((FootballScene)scene).player1Won);
			// The Super Soccer end menu follows 2 s later, with the back button of a finished match and the casino
			// drone; no coins are paid.
			Assert.True(StandInHost.StepUntil(() => ui.panelGameOverMenu.activeSelf && ui.backButtonMissionComplete.activeSelf, 300));
			Assert.False(ui.retryButton.activeSelf);
			Assert.NotNull(drones.GetDroneObject(DroneMenuHandler.DroneType.Casino));
			Assert.Equal(coins, game.PlayerData.coins);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
