// Stand-in for the recorder plug-in's iOS native bridge (the device's video encoder), not the real thing: it keeps
// the recording sessions (start and end time, frame rate, the recording texture's size, highlights) and raises the
// plug-in's callbacks as the encoder does. Nothing is captured or encoded: an exported session is a small file
// that lists what was recorded, in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace renrilix
{
	class NextGenRecorderNativeBridge : INextGenRecorderNativeBridge
	{
		class Session
		{
			public long id;
			public float start, end;
			public long audioSamples;
			public readonly List<float> highlights = new List<float>();
		}

		readonly List<Session> sessions = new List<Session>();
		Session recording;
		bool paused, initialized;
		int frameRate = 30, width, height;
		float scale = 1f;

		NextGenRecorder.RecordingStartedCallback started;
		NextGenRecorder.RecordingStoppedCallback stopped;
		NextGenRecorder.RecordingPausedCallback pausedCallback;
		NextGenRecorder.RecordingResumedCallback resumed;
		NextGenRecorder.RecordingExportedCallback exported;
		NextGenRecorder.HighlightsExportedCallback highlightsExported;
		NextGenRecorder.ThumbnailExportedCallback thumbnailExported;
		NextGenRecorder.CustomVideoBitrateCallback videoBitrate;

		public bool IsRecordingSupported() { return true; }

		public bool IsReadyForRecording() { return initialized && recording == null; }

		public bool IsRecording() { return recording != null; }

		public bool IsPaused() { return paused; }

		public void SetTargetFrameRate(int frameRate) { this.frameRate = frameRate; }

		public void SetFrameSkipping(bool skipFrames) { }

		public void SetMinDiskSpaceRequired(int megaBytes) { }

		public void PrepareRecording() { }

		public void StartRecording()
		{
			if (!initialized || recording != null) return;
			recording = new Session { id = DateTime.UtcNow.Ticks, start = Time.unscaledTime };
			paused = false;
			started(recording.id);
		}

		public void PauseRecording()
		{
			if (recording == null || paused) return;
			paused = true;
			pausedCallback(recording.id);
		}

		public void ResumeRecording()
		{
			if (recording == null || !paused) return;
			paused = false;
			resumed(recording.id);
		}

		public void StopRecording()
		{
			if (recording == null) return;
			recording.end = Time.unscaledTime;
			sessions.Add(recording);
			long id = recording.id;
			recording = null;
			paused = false;
			stopped(id);
		}

		/// <summary>
		/// These are zero pointers, whereas the native library returns its render-event,
		/// UnityPluginLoad and UnityPluginUnload functions; RegisterRenderingPlugin below answers
		/// true for them without any check.
		/// </summary>
		public IntPtr GetIssuePluginEventPtr() { return IntPtr.Zero; }

		public IntPtr GetUnityPluginLoadPtr() { return IntPtr.Zero; }

		public IntPtr GetUnityPluginUnloadPtr() { return IntPtr.Zero; }

		public bool RegisterRenderingPlugin(IntPtr lPtr, IntPtr ulPtr) { return true; }

		public bool SetRecordingTexture(IntPtr ptr, int width, int height, float scale)
		{
			this.width = width;
			this.height = height;
			this.scale = scale;
			return true;
		}

		public void InitializePlugin(NextGenRecorder.RecordingStartedCallback startedCallback, NextGenRecorder.RecordingStoppedCallback stoppedCallback, NextGenRecorder.RecordingPausedCallback pausedCallback, NextGenRecorder.RecordingResumedCallback resumedCallback, NextGenRecorder.RecordingExportedCallback recordingExportedCallback, NextGenRecorder.HighlightsExportedCallback highlightsExportedCallback, NextGenRecorder.ThumbnailExportedCallback thumbnailExportedCallback, NextGenRecorder.CustomVideoBitrateCallback customVideoBitrate, NextGenRecorder.CustomAudioBitrateCallback customAudioBitrate)
		{
			started = startedCallback;
			stopped = stoppedCallback;
			this.pausedCallback = pausedCallback;
			resumed = resumedCallback;
			exported = recordingExportedCallback;
			highlightsExported = highlightsExportedCallback;
			thumbnailExported = thumbnailExportedCallback;
			videoBitrate = customVideoBitrate;
			initialized = true;
		}

		public void AppendInterleavedAudioData(IntPtr buffer, int bufferLength, int numChannels, int sampleRate)
		{
			if (recording != null && !paused) recording.audioSamples += bufferLength;
		}

		public void UninitializePlugin()
		{
			StopRecording();
			initialized = false;
		}

		public bool SetHighlight(int priority, float preSeconds, float postSeconds, long identifier)
		{
			if (recording == null) return false;
			recording.highlights.Add(Time.unscaledTime - recording.start);
			return true;
		}

		public long GetLastRecordingSession() { return sessions.Count > 0 ? sessions[sessions.Count - 1].id : 0; }

		public long GetSessionByIndex(int index) { return sessions[index].id; }

		public int GetSessionCount() { return sessions.Count; }

		public bool RemoveSession(long sessionIdentifier) { return sessions.RemoveAll(s => s.id == sessionIdentifier) > 0; }

		public void ExportRecordingSession(long sessionIdentifier)
		{
			Export(sessionIdentifier, "mp4", false, (id, path, error) => exported(id, path, error));
		}

		public void ExportRecordingSessionHighlights(long sessionIdentifier, float targetLength)
		{
			Export(sessionIdentifier, "highlights.mp4", true, (id, path, error) => highlightsExported(id, path, error));
		}

		public void ExportRecordingSessionThumbnail(long sessionIdentifier, int maxSideWidth, int type)
		{
			Export(sessionIdentifier, type == (int)NextGenRecorder.ThumbnailType.PNG ? "png" : "jpg", false, (id, path, error) => thumbnailExported(id, path, error));
		}

		/// <summary>
		/// A fixed answer, 1 for level 0 and 0 for every other level, not the native library's own
		/// version numbers.
		/// </summary>
		public int GetVersion(int level) { return level == 0 ? 1 : 0; }

		/// <summary>Writes what the session recorded to a file and hands its path to the callback.</summary>
		void Export(long sessionIdentifier, string extension, bool highlightsOnly, Action<long, IntPtr, NextGenRecorder.ErrorCode> callback)
		{
			Session session = sessions.Find(s => s.id == sessionIdentifier);
			if (session == null || (highlightsOnly && session.highlights.Count == 0))
			{
				callback(sessionIdentifier, IntPtr.Zero, session == null ? NextGenRecorder.ErrorCode.InvalidSession : NextGenRecorder.ErrorCode.NothingToExport);
				return;
			}
			int videoWidth = (int)(width * scale), videoHeight = (int)(height * scale);
			string path = Path.Combine(Application.persistentDataPath, "recording-" + session.id + "." + extension);
			File.WriteAllText(path, "seconds=" + (session.end - session.start) + "\nframeRate=" + frameRate
				+ "\nsize=" + videoWidth + "x" + videoHeight + "\nbitrate=" + videoBitrate(session.id, videoWidth, videoHeight, frameRate)
				+ "\naudioSamples=" + session.audioSamples + "\nhighlights=" + string.Join(",", session.highlights) + "\n");
			IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
			try { callback(session.id, pathPtr, NextGenRecorder.ErrorCode.NoError); }
			finally { Marshal.FreeHGlobal(pathPtr); }
		}
	}
}
