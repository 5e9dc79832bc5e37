using System;
using System.Reflection;
using UnityEngine;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class MotorsportsTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		/// <summary>
		/// The football prefabs made a stunt course as its prefabs hold it: the arena of the motorsports theme with
		/// its infinite track generator starting from one 1000-wide piece, the score counter of the motorsports
		/// sport, and the motorsports background with its sky.
		/// </summary>
		static void AddMotorsportsPrefabs()
		{
			MatchScene.AddFootballPrefabs();
			GameObject piece = MatchScene.Prefab("Motorsports/LevelPieces/Infinite/Piece1");
			piece.AddComponent<SpriteRenderer>().size = new Vector2(1000, 100);
			piece.AddComponent<MotorSportsLevelPiece>();

			GameObject level = (GameObject)Resources.Load("Levels/Level" + MatchScene.LevelId);
			level.GetComponent<Arena>().theme = LevelTheme.MotorSports;
			MotorSportsArena track = MatchScene.Child(level, "MotorSportsArena").AddComponent<MotorSportsArena>();
			track.isInfinite = true;
			track.customPieces = new[] { piece };
			track.foregroundClouds = MatchScene.Child(level, "ForegroundClouds");
			MatchScene.Child(track.foregroundClouds, "PixelCloud");
			((GameObject)Resources.Load("LevelsActual/Level" + MatchScene.LevelId)).transform.Find("ScoreCounter").GetComponent<ScoreCounter>().sportsType = SportsType.MotorSports;

			GameObject background = MatchScene.Prefab("Scene/ArenaBackgroundMotorsports");
			MatchScene.Blank(background.AddComponent<ArenaBackground>());
			MatchScene.Blank(background.AddComponent<ArenaBackgroundMotorsports>());
		}

		[Fact]
		public void TheCourseGrowsAheadOfTheLeaderAndACarLeftBehindGivesTheOtherPlayerTheWinningPoint()
		{
			AddMotorsportsPrefabs();
			GameManager game = MatchScene.BootFootball();
			GameUI ui = MatchScene.BuildFootballScene();
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(2);
			var scene = (FootballScene)ui.SceneScript;
			Assert.False(scene._paused);
			CarBehavior player = scene.cars[0], cpu = scene.cars[1];
			MotorSportsArena track = scene.mapScript.GetComponentInChildren<MotorSportsArena>();
			Transform pieces = track.transform;
			int startPieces = pieces.childCount;

			// The stunt AI drives on its body's angle and speed: nose up at 315 degrees and fast, it leans back and
			// jumps once; slow, it does not jump.
			var ai = (AIMotorSportsController)typeof(CarBehavior).GetField("_controller", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cpu);
			cpu.Body.rotation = 315f;
			cpu.Body.velocity = new Vector2(200, 0);
			Assert.Equal(-1f, ai.GetControl());
			Assert.Equal(1f, ai.GetJump(null));
			Assert.Equal(0f, ai.GetJump(null));
			cpu.Body.velocity = new Vector2(100, 0);
			ai.GetControl();
			Assert.Equal(0f, ai.GetJump(null));

			// The player's car races 1000 units ahead: the track adds a piece within 500 units of the leader, and
			// the computer's car, more than the gap behind, gives player 1 the point that reaches the match length.
			game.matchLength = 1;
			player.Body.position = new Vector2(1000, 0);
			cpu.Body.position = new Vector2(0, 0);
			Frames(2);
			Assert.True(pieces.childCount > startPieces);
			Assert.Equal(1, game.footballScore1);
			Assert.Equal(0, game.footballScore2);
			Frames(5);
			Assert.True(game.gameEnded);
			Assert.True(scene.player1Won);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
