using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SportsTests : OfflineGameTest
	{
		/// <summary>A car as its prefab holds it: a Body and a Helmet child, each with a Rigidbody2D.</summary>
		static CarBehavior BuildCar(string name, Vector3 position)
		{
			var car = new GameObject(name);
			car.transform.position = position;
			foreach (string part in new[] { "Body", "Helmet" })
			{
				var child = new GameObject(part);
				child.tag = part;
				child.AddComponent<Rigidbody2D>();
				child.transform.SetParent(car.transform);
				child.transform.localPosition = Vector3.zero;
			}
			CarBehavior behaviour = car.AddComponent<CarBehavior>();
			behaviour.autoAddJoints = false;
			behaviour.Init();
			return behaviour;
		}

		[Fact]
		public void TheFootballAIDrivesTowardTheBallAndJumpsForABallJustAboveIt()
		{
			Boot();
			new GameObject(Loader.SCENE_MANAGER_NAME).AddComponent<FootballScene>();
			// The level's score counter, with the ball in play, the red goal on the left and a launcher that has
			// launched the ball.
			ScoreCounter counter = new GameObject("ScoreCounter").AddComponent<ScoreCounter>();
			counter.ball = new GameObject("Ball");
			counter.redGoal = new GameObject("NewGoalRed");
			counter.redGoal.transform.position = new Vector3(-300, 0, 0);
			counter.ballLauncher = new GameObject("BallLauncher");
			counter.ballLauncher.AddComponent<BallLauncher>().ballLaunched = true;

			CarBehavior car = BuildCar("AICar", new Vector3(-60, 0, 0));
			var ai = new AIFootballController(car.gameObject, new List<CarBehavior>(), Utils.LevelTheme.Football);

			// The ball lies to the car's right, ahead of the red goal: the car steers right, with no jump.
			Assert.Equal(-1f, ai.GetControl());
			Assert.Equal(0f, ai.GetJump(null));

			// The car is more than 30 units right of a ball 60 units above it: it steers left and queues one jump.
			car.transform.position = new Vector3(100, 0, 0);
			counter.ball.transform.position = new Vector3(50, 60, 0);
			Assert.Equal(1f, ai.GetControl());
			Assert.Equal(1f, ai.GetJump(null));
			Assert.Equal(0f, ai.GetJump(null));
			ai.Destroy();
		}
	}
}
