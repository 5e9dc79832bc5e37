using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class ArenaReplayTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		static readonly Vector3 QuadPosition = new Vector3(0, 5000, 0);

		/// <summary>
		/// The background screen's prefab as it holds it: its camera draws into the two buffer textures, the quad that
		/// shows them stands above the arena, and the replay's progress bar is a canvas of its own.
		/// </summary>
		static BgScreen ScreenPrefab()
		{
			var prefab = (GameObject)Resources.Load("Scene/BgScreen");
			BgScreen screen = prefab.transform.Find("BgScreenCamera").GetComponent<BgScreen>();
			screen.screenCamera = screen.GetComponent<Camera>();
			screen.bufferRtx1 = new RenderTexture(118, 50, 0, RenderTextureFormat.ARGB32);
			screen.bufferRtx2 = new RenderTexture(118, 50, 0, RenderTextureFormat.ARGB32);
			screen.bgScreenQuad = MatchScene.Child(prefab, "BgScreenQuad").transform;
			screen.bgScreenQuad.position = QuadPosition;
			screen.closeUpCameraSize = 150f;
			screen.farAwayCameraSize = 400f;
			screen.replayCameraSize = 25f;
			GameObject canvas = MatchScene.Prefab("Scene/BgScreenCanvas");
			canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1180, 500);
			MatchScene.Child(canvas, "ProgressBar").AddComponent<RectTransform>();
			screen.canvasPrefab = canvas;
			return screen;
		}

		static BgScreen LiveScreen()
		{
			BgScreen[] screens = Object.FindObjectsOfType<BgScreen>();
			Assert.Single(screens);
			return screens[0];
		}

		/// <summary>Frames the engine renders: before its camera draws, the screen gets OnPreRender.</summary>
		static void Render(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Frames(1);
				foreach (BgScreen screen in Object.FindObjectsOfType<BgScreen>())
					typeof(BgScreen).GetMethod("OnPreRender", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);
			}
		}

		/// <summary>Where the record camera stands to put the screen into the recording's cell (15 a row, 118 by 50).</summary>
		static Vector3 RecordCameraAt(int cell, float z)
		{
			return new Vector3(QuadPosition.x + 128 - cell % 15 * 118 + 59, QuadPosition.y + 128 - cell / 15 * 50 + 25, z);
		}

		[Fact]
		public void TheScreenRecordsEveryOtherFrameAndReplaysTheRecordingInTheRoundAfterAGoal()
		{
			MatchScene.AddFootballPrefabs();
			BgScreen prefab = ScreenPrefab();
			GameManager game = MatchScene.BootFootball();
			PlayerPrefs.SetInt("ContinousMatchesEnabled", -1); // the settings' continuous matches off: a goal reloads the round
			GameUI ui = MatchScene.BuildFootballScene();
			Render(3);
			ui.OnTutorialButtonClick();
			Render(2);

			// Playing, every other rendered frame goes into the next cell of the recording, drawn from the first buffer;
			// the frames between draw into the second. 120 frames make 60 cells: at 60 fps a replay of 60 / 30 = 2 s.
			BgScreen screen = LiveScreen();
			Camera recordCamera = screen.recordCamera;
			Assert.Same(prefab.recordTexture, recordCamera.targetTexture);
			Assert.True(screen.CanShowRecording());
			float before = screen.GetRecordingDuration();
			Render(120);
			Assert.Equal(before + 2f, screen.GetRecordingDuration(), 3);
			Vector3 last = recordCamera.transform.position;
			Render(1);
			bool recorded = !recordCamera.transform.position.Equals(last);
			if (!recorded) Render(1);
			Assert.Same(screen.bufferRtx1, screen.screenCamera.targetTexture);
			Vector3 next = recordCamera.transform.position;
			Assert.Equal(last.x - 118f, next.x, 3);
			Render(1);
			Assert.Same(screen.bufferRtx2, screen.screenCamera.targetTexture);
			Assert.Equal(next, recordCamera.transform.position);
			Assert.True(screen.CanShowRecording());

			// 127 rendered frames made 63 cells: a replay of 63 / 30 = 2.1 s.
			Assert.Equal(2.1f, screen.GetRecordingDuration(), 3);

			// A goal: the round reloads 2 s later on the same screen, with its progress bar's canvas over the new arena's screen.
			ArenaBackground arena = Object.FindObjectOfType<ArenaBackground>();
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			MatchScene.Enter(MatchScene.Goal(1), counter.ball.GetComponent<Collider2D>());
			Assert.Equal(1, game.footballScore1);
			Assert.True(StandInHost.StepUntil(() => arena == null, 60 * 10));
			Frames(1);
			Assert.Same(screen, LiveScreen());
			ArenaBackground background = Object.FindObjectOfType<ArenaBackground>();
			Transform progress = background.screenPlaceHolder.transform.parent.Find("BgScreenCanvas(Clone)");
			Assert.NotNull(progress);
			Assert.True(progress.gameObject.activeSelf);
			Assert.Equal(new Vector3(118, 50, 1), progress.localScale);

			// The screen replays the recorded cells, one every other frame, for the recording's 2.1 s (126 frames, less
			// the frame that starts it).
			int frames = 0;
			while (!screen.CanShowRecording() && frames < 60 * 20)
			{
				Render(1);
				frames++;
			}
			Assert.InRange(frames, 125, 126);

			// Then the screen records from its first cell again.
			Render(2);
			Assert.Equal(RecordCameraAt(0, recordCamera.transform.position.z), recordCamera.transform.position);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
