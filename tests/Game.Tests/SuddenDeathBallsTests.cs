using System;
using System.Reflection;
using UnityEngine;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class SuddenDeathBallsTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		/// <summary>
		/// The sudden-death ball as its prefab holds it: the fused ball (its colour drawn on its first child) with the
		/// blast it shows when it explodes; it takes the sudden-death entries of the match settings' balls.
		/// </summary>
		static void FusedBallPrefab()
		{
			GameObject ball = MatchScene.Prefab("Balls/SuddenDeath");
			ball.tag = "Football";
			MatchScene.Child(ball, "Fuse").AddComponent<SpriteRenderer>();
			ball.AddComponent<Rigidbody2D>();
			ball.AddComponent<CircleCollider2D>();
			ball.AddComponent<SpriteRenderer>();
			Wire(ball.AddComponent<BallExplosion>(), "_explosionEffect", MatchScene.Prefab("Effects/SuddenDeathBlast"));
			SuddenDeathBall fused = ball.AddComponent<SuddenDeathBall>();
			fused._BallType = Football.BallType.SuddenDeath;
			MatchSettingsManager settings = MatchSettingsManager.Instance;
			settings.Balls[2] = fused;
			settings.Specials[1] = fused;
			settings.Specials[3] = fused;
		}

		/// <summary>The cannon as its prefab holds it: above the pitch, with its body (for the recoil) and the six screen images.</summary>
		static BallLauncher LauncherPrefab()
		{
			var level = (GameObject)Resources.Load("LevelsActual/Level" + MatchScene.LevelId);
			Transform launcher = level.transform.Find("ScoreCounter/BallLauncherContainer/BallLauncher");
			launcher.position = new Vector3(0, 300, 0);
			launcher.gameObject.AddComponent<Rigidbody2D>();
			Transform screen = launcher.Find("base/Screen");
			for (int i = 0; i < 6; i++) MatchScene.Child(screen.gameObject, "Image" + i).AddComponent<SpriteRenderer>();
			return launcher.GetComponent<BallLauncher>();
		}

		/// <summary>What the engine hands a collision handler: the other collider in the contact.</summary>
		static void Collide(MonoBehaviour behaviour, Collider2D other)
		{
			var collision = new Collision2D();
			typeof(Collision2D).GetField("other", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(collision, other);
			behaviour.GetType().GetMethod("OnCollisionEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(behaviour, new object[] { collision });
		}

		static int Count(string name)
		{
			int count = 0;
			foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (t.name == name) count++;
			return count;
		}

		static int Live(ScoreCounter counter)
		{
			int live = 0;
			foreach (GameObject ball in counter.spawnedSuddenDeathBalls) if (ball != null) live++;
			return live;
		}

		[Fact]
		public void AfterTwelveSecondsTheCannonCountsDownAndFiresFusedBallsThatExplode()
		{
			MatchScene.AddFootballPrefabs();
			FusedBallPrefab();
			BallLauncher launcherPrefab = LauncherPrefab();
			MatchScene.BootFootball();
			GameUI ui = MatchScene.BuildFootballScene();
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(2);
			float roundStart = Time.time;
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			BallLauncher launcher = counter.ballLauncher.GetComponent<BallLauncher>();
			SpriteRenderer led = launcher.transform.Find("base").GetChild(1).GetComponent<SpriteRenderer>();

			// The match ball leaves the cannon at its first waypoint, when the fire animation calls OnShoot.
			Assert.True(launcher.HasBalls());
			launcher.OnWaypointReached();
			launcher.StartCoroutine(launcher.OnShoot());
			Frames(40);
			Assert.False(launcher.HasBalls());
			Assert.False(counter.ball.GetComponent<Rigidbody2D>().isKinematic);

			// 12 s into the round sudden death starts: the cannon counts down 5 s (its lights on stand-by from 3, in the
			// sudden-death colour for the last second), and then the scene spawns fused balls into its queue, two at
			// once and then one a second.
			Assert.True(StandInHost.StepUntil(() => led.color.Equals(launcherPrefab.StandBy), 60 * 20));
			Assert.InRange(Time.time - roundStart, 12.9f, 13.2f);
			Assert.True(StandInHost.StepUntil(() => led.color.Equals(launcherPrefab.SuddenDeathColor), 60 * 5));
			Assert.InRange(Time.time - roundStart, 15.9f, 16.2f);
			Assert.Empty(counter.spawnedSuddenDeathBalls);
			Assert.True(StandInHost.StepUntil(() => counter.spawnedSuddenDeathBalls.Count > 0, 60 * 2));
			Assert.InRange(Time.time - roundStart, 16.9f, 17.2f);
			Assert.Equal(2, counter.spawnedSuddenDeathBalls.Count);
			GameObject ball = counter.spawnedSuddenDeathBalls[0];
			Assert.NotNull(ball.GetComponent<SuddenDeathBall>());
			Assert.Same(launcher.LaunchPositionObject.transform, ball.transform.parent);
			Assert.True(ball.GetComponent<Rigidbody2D>().isKinematic);
			Assert.False(ball.GetComponent<Collider2D>().enabled);
			Assert.Equal(-12, ball.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder);

			// The cannon fires the front ball down into the pitch at 250. (The countdown and the first spawn both take
			// 5 s: when the countdown ends first, the empty cannon leaves sudden death and fires after its short wait,
			// at its sweep's angle; otherwise at once, aimed at the centre below it.)
			Frames(120);
			launcher.StartCoroutine(launcher.OnShoot());
			Assert.True(StandInHost.StepUntil(() => ball.transform.parent == null, 40));
			Assert.False(ball.GetComponent<Rigidbody2D>().isKinematic);
			Assert.True(ball.GetComponent<Collider2D>().enabled);
			Vector2 velocity = ball.GetComponent<Rigidbody2D>().velocity;
			Assert.Equal(250f, velocity.magnitude, 2);
			Assert.True(velocity.y < -200f);

			// The fired ball's fuse (8 to 14 s) turns it from orange to red and flashes white in its last 0.2 s; then it
			// explodes where it is and is gone. Meanwhile the spawning stops at ten live balls.
			SpriteRenderer fuse = ball.transform.GetChild(0).GetComponent<SpriteRenderer>();
			Frames(1);
			Assert.Equal(new Color(1f, 187f / 255f, 0f), fuse.color);
			Frames(60 * 4);
			Assert.InRange(fuse.color.g, 0.01f, 187f / 255f - 0.05f);
			Assert.Equal(1f, fuse.color.r);
			Vector3 where = ball.transform.position;
			float lit = Time.time;
			int most = 0;
			bool flashed = false;
			Assert.True(StandInHost.StepUntil(() =>
			{
				most = Math.Max(most, Live(counter));
				flashed |= ball != null && fuse.color.Equals(Color.white);
				return ball == null;
			}, 60 * 12));
			Assert.InRange(Time.time - lit + 4f, 7.9f, 15.1f);
			Assert.Equal(10, most);
			Assert.True(flashed);
			GameObject blast = GameObject.Find("SuddenDeathBlast(Clone)");
			Assert.NotNull(blast);
			Assert.Equal(where, blast.transform.position);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void ACarInTheMinefieldDrawsMinesAheadOfTheLeaderThatBlowUpOnContactOrAfterFiveSeconds()
		{
			MatchScene.AddFootballPrefabs();
			((GameObject)Resources.Load("Cars/Car" + MatchScene.CarId)).transform.Find("Body").gameObject.AddComponent<BoxCollider2D>();
			GameObject mine = MatchScene.Prefab("Hazards/Mine");
			mine.AddComponent<Rigidbody2D>();
			mine.AddComponent<CircleCollider2D>();
			mine.AddComponent<SpriteRenderer>();
			mine.AddComponent<BallForceExplosion>();
			mine.AddComponent<BombLogic>().Explosion = MatchScene.Prefab("Effects/MineBlast");
			FusedBallPrefab();
			LauncherPrefab();
			MatchScene.BootFootball(p2AI: false);
			GameUI ui = MatchScene.BuildFootballScene();
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(2);
			BaseScene scene = ui.SceneScript;

			// The arena's minefield: a trigger zone with its siren.
			var zone = new GameObject("Minefield");
			zone.SetActive(false);
			zone.AddComponent<BoxCollider2D>();
			Minefield minefield = zone.AddComponent<Minefield>();
			minefield.Mine = mine;
			minefield.SirenAnimation = MatchScene.Child(zone, "Siren").AddComponent<SimpleFrameAnimation>();
			minefield.SirenAnimation.enabled = false;
			zone.SetActive(true);
			Frames(1);

			// The first car in, standing still at -150, draws the first mine at once 150 behind it, high above, and the
			// siren goes.
			Collider2D standing = scene.cars[0].Body.GetComponent<Collider2D>();
			MatchScene.Enter(minefield, standing);
			Assert.True(minefield.SirenAnimation.enabled);
			BombLogic first = zone.GetComponentInChildren<BombLogic>();
			Assert.Equal(-300f, first.transform.position.x, 3);
			Assert.InRange(first.transform.position.y, 300f, 449f);

			// The second car comes in ahead, moving right at 20: the next mine comes 170 ahead of it.
			Rigidbody2D leader = scene.cars[1].Body;
			leader.velocity = new Vector2(20, 0);
			MatchScene.Enter(minefield, leader.GetComponent<Collider2D>());
			BombLogic second = null;
			Assert.True(StandInHost.StepUntil(() => (second = Array.Find(zone.GetComponentsInChildren<BombLogic>(), b => b != first)) != null, 120));
			float came = Time.time;
			Assert.Equal(320f, second.transform.position.x, 3);

			// A mine touching a car's body blows up at once, once: the blast where it was, the mine gone.
			Vector3 where = first.transform.position;
			Collide(first, standing);
			Collide(first, standing);
			Frames(1);
			Assert.True(first == null);
			Assert.Equal(1, Count("MineBlast(Clone)"));
			Assert.Equal(where, GameObject.Find("MineBlast(Clone)").transform.position);

			// Untouched mines blow up by themselves 5 s after they come; mines keep coming for 30 s, then no more.
			Assert.True(StandInHost.StepUntil(() => second == null, 60 * 6));
			Assert.Equal(5f, Time.time - came, 1);
			Frames(60 * 36);
			Assert.Null(zone.GetComponentInChildren<BombLogic>());
			int blasts = Count("MineBlast(Clone)");
			Assert.InRange(blasts, 20, 62);
			Frames(60 * 5);
			Assert.Equal(blasts, Count("MineBlast(Clone)"));
			Assert.Empty(StandInHost.Faults);
		}
	}
}
