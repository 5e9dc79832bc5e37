/*
 * Declares the operations a platform-specific native recorder must provide: capability and state
 * queries, recording control, render-plugin hookup, feeding of texture and audio data, highlight
 * marking, and session management and export. NextGenRecorder creates an implementation by
 * reflection and reaches the native side through this interface.
 */
using System;

namespace renrilix
{
	//
	// Interface for native bridges
	//
	interface INextGenRecorderNativeBridge
	{
		bool IsRecordingSupported();

		bool IsReadyForRecording();
		bool IsRecording();
		void SetTargetFrameRate(int frameRate);
		void SetFrameSkipping(bool skipFrames);
		void SetMinDiskSpaceRequired(int megaBytes);

		bool IsPaused();
		void PrepareRecording();
		void StartRecording ();
		void PauseRecording ();
		void ResumeRecording ();
		void StopRecording ();

		/// <summary>
		/// The returned pointer goes to GL.IssuePluginEvent or CommandBuffer.IssuePluginEvent.
		/// NextGenRecorder sends event ID 50 for the texture blit and event ID 1 before
		/// uninitializing.
		/// </summary>
		IntPtr GetIssuePluginEventPtr();
		IntPtr GetUnityPluginLoadPtr();
		IntPtr GetUnityPluginUnloadPtr();
		/// <summary>
		/// Only called on iOS and tvOS, with the pointers from the two getters above.
		/// </summary>
		bool RegisterRenderingPlugin(IntPtr lPtr, IntPtr ulPtr);
		/// <summary>
		/// A zero pointer with a 0x0 size and scale 1.0 is how NextGenRecorder turns texture
		/// capture off.
		/// </summary>
		bool SetRecordingTexture (IntPtr ptr, int width, int height, float scale);
		void InitializePlugin(NextGenRecorder.RecordingStartedCallback startedCallback, NextGenRecorder.RecordingStoppedCallback stoppedCallback, NextGenRecorder.RecordingPausedCallback pausedCallback, NextGenRecorder.RecordingResumedCallback resumedCallback, NextGenRecorder.RecordingExportedCallback recordingExportedCallback, NextGenRecorder.HighlightsExportedCallback highlightsExportedCallback, NextGenRecorder.ThumbnailExportedCallback thumbnailExportedCallback, NextGenRecorder.CustomVideoBitrateCallback customVideoBitrate, NextGenRecorder.CustomAudioBitrateCallback customAudioBitrate);
		void AppendInterleavedAudioData (IntPtr buffer, int bufferLength, int numChannels, int sampleRate);
		void UninitializePlugin();
		bool SetHighlight(int priority, float preSeconds, float postSeconds, long identifier);
		long GetLastRecordingSession ();
		long GetSessionByIndex (int index);
		int GetSessionCount ();
		bool RemoveSession (long sessionIdentifier);
		void ExportRecordingSession(long sessionIdentifier);
		void ExportRecordingSessionHighlights(long sessionIdentifier, float targetLength);
		void ExportRecordingSessionThumbnail(long sessionIdentifier, int maxSideWidth, int type);
		/// <summary>
		/// Levels 0 to 3 are joined with dots to form the four-part version shown in the log.
		/// </summary>
		int GetVersion(int level);
	}
}
