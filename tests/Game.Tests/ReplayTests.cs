using System;
using System.IO;
using System.Reflection;
using renrilix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
	public class ReplayTests : OfflineGameTest, IDisposable
	{
		public ReplayTests() { NewPlayerRun(); }

		public new void Dispose()
		{
			NewPlayerRun();
			MatchScene.Forget();
			base.Dispose();
		}

		/// <summary>A new run of the player loads the recorder plug-in afresh: it forgets what it found and who listened.</summary>
		static void NewPlayerRun()
		{
			foreach (string name in new[] { "s_Supported", "s_Initialized", "s_NativeBridge", "s_VideoRecordingBase", "s_AudioRecordingBase", "m_GameObject", "RecordingExported" })
				typeof(NextGenRecorder).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(RecordingPlayer).GetField("ReplayUIOpened", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(RecordingPlayer).GetField("ReplayUIShareClicked", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		/// <summary>A football match against the AI on the given phone, started from the help splash.</summary>
		static GameUI StartMatch(RuntimePlatform platform)
		{
			StandInHost.Platform = platform;
			MatchScene.StartFootball();
			GameUI ui = MatchScene.BuildFootballScene();
			Camera.main.gameObject.AddComponent<AudioListener>(); // the plug-in records the sound the camera hears
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(90);
			return ui;
		}

		/// <summary>A goal for player 1; the goal menu opens a moment later.</summary>
		static GameObject ScoreAndWatchReplayButton(GameUI ui)
		{
			ScoreCounter counter = UnityEngine.Object.FindObjectOfType<ScoreCounter>();
			MatchScene.Enter(MatchScene.Goal(1), counter.ball.GetComponent<Collider2D>());
			Assert.True(StandInHost.StepUntil(() => ui.GoalMenu.activeSelf, 600));
			return ui.GoalMenu.transform.Find("Buttons/WatchReplay").gameObject;
		}

		/// <summary>What ReplayScene holds: the replay canvas with its video player and buttons.</summary>
		static RecordingPlayer ReplayCanvas()
		{
			var canvas = new GameObject("ReplayCanvas");
			canvas.SetActive(false);
			RecordingPlayer player = canvas.AddComponent<RecordingPlayer>();
			Wire(player, "_videoPlayer", canvas.AddComponent<VideoPlayer>());
			Wire(player, "_playButton", Child<Button>(canvas, "Play").gameObject);
			Wire(player, "_pauseButton", Child<Button>(canvas, "Pause").gameObject);
			Wire(player, "_speedText", Child<Text>(canvas, "Speed"));
			Wire(player, "_slider", Child<Slider>(canvas, "Slider"));
			canvas.SetActive(true);
			return player;
		}

		[Fact]
		public void ARecordedMatchIsExportedPlayedInTheReplaySceneAndShared()
		{
			// The match's start records; its goal stops the recording and offers the replay.
			GameUI ui = StartMatch(RuntimePlatform.IPhonePlayer);
			Assert.True(NextGenRecorder.IsRecording);
			GameObject watchReplay = ScoreAndWatchReplayButton(ui);
			Assert.False(NextGenRecorder.IsRecording);
			Assert.True(watchReplay.activeSelf);

			RecordingPlayer player = null;
			SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "ReplayScene") player = ReplayCanvas(); };
			ui.SceneScript.PlayReplay(); // the watch-replay button
			Frames(3);

			Assert.NotNull(player);
			VideoPlayer video = player.GetComponent<VideoPlayer>();
			Assert.True(player.transform.Find("Pause").gameObject.activeSelf);
			Assert.False(player.transform.Find("Play").gameObject.activeSelf);
			string[] exported = File.ReadAllLines(video.url);
			Assert.StartsWith(Application.persistentDataPath, video.url);
			// The recorder's bitrate rule: rounded to whole thousands.
			int bitrate = int.Parse(Array.Find(exported, l => l.StartsWith("bitrate=")).Substring(8));
			Assert.True(bitrate > 0 && bitrate % 1000 == 0);

			player.Share();
			Assert.Equal(video.url, NextGenRecorderSharingNativeBridge.SharedFiles[NextGenRecorderSharingNativeBridge.SharedFiles.Count - 1]);

			// Closing unloads the replay scene with its canvas; the next replay plays in a canvas of its own.
			RecordingPlayer first = player;
			player.Close();
			ui.SceneScript.PlayReplay();
			Frames(3);
			Assert.True(first == null);
			Assert.True(player.transform.Find("Pause").gameObject.activeSelf);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void OnAPlatformThePlugInDoesNotSupportNothingIsRecordedOrReplayed()
		{
			GameUI ui = StartMatch(RuntimePlatform.Android);
			Assert.False(RecordingManager.Instance.IsSupported());
			Assert.False(NextGenRecorder.IsRecording);
			Assert.False(ScoreAndWatchReplayButton(ui).activeSelf);
			Assert.DoesNotContain("ReplayScene", SceneManager.LoadHistory);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
