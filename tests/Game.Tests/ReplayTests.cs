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

		/// <summary>The match scene's camera, with the listener the plug-in records the sound from.</summary>
		static void MatchCamera()
		{
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioListener>();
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
			StandInHost.Platform = RuntimePlatform.IPhonePlayer;
			Boot();
			MatchCamera();
			RecordingManager recording = RecordingManager.Instance;
			Assert.True(recording.IsSupported());

			// The match starts and ends as BaseScene and FootballScene call the manager.
			recording.StartRecordingVideo();
			Assert.True(NextGenRecorder.IsRecording);
			Frames(90);
			recording.LateStopRecording(0.3f);
			Frames(30);
			Assert.False(NextGenRecorder.IsRecording);

			RecordingPlayer player = null;
			SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "ReplayScene") player = ReplayCanvas(); };
			recording.ShowRecordedVideo();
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
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void OnAPlatformThePlugInDoesNotSupportNothingIsRecordedOrReplayed()
		{
			StandInHost.Platform = RuntimePlatform.Android;
			Boot();
			MatchCamera();
			RecordingManager recording = RecordingManager.Instance;
			Assert.False(recording.IsSupported());
			recording.StartRecordingVideo();
			Frames(10);
			recording.StopRecordingVideo();
			recording.ShowRecordedVideo();
			Frames(3);
			Assert.False(NextGenRecorder.IsRecording);
			Assert.DoesNotContain("ReplayScene", SceneManager.LoadHistory);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
