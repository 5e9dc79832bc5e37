/*
 * Exposes a static recording API for Unity. On macOS, iOS and tvOS it loads a bridge lazily by
 * reflection, registers native callbacks, and forwards most calls through that bridge once
 * initialization succeeds. Video reaches the native side as a texture registered through
 * VideoRecorderBase; VirtualScreenBase fills that texture by redirecting a camera into a
 * screen-sized render texture. Audio is pushed as pinned, interleaved float buffers from
 * AudioSourceRecorderBase. When no such components exist, preparing or starting a recording
 * attaches them to the first audio listener and the main camera. Native lifecycle and export
 * callbacks are queued under a lock and replayed in Update on a persistent helper GameObject.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using AOT;

namespace renrilix
{
	/// <summary>
	/// The MonoBehaviour instance exists to receive Update, focus and quit messages on the helper
	/// GameObject that IsInitialized creates; everything else is static.
	/// </summary>
	public class NextGenRecorder : MonoBehaviour
	{
		// Virtual screen recording base

		public class VirtualScreenBase : VideoRecorderBase
		{
			/// <summary>
			/// When set, OnPostRender issues the native blit after the camera has rendered.
			/// Automatic integration turns this on.
			/// </summary>
			public bool blitToRecorder = false;
			/// <summary>
			/// Copies the offscreen texture back to the backbuffer, so the game stays visible while
			/// the camera draws offscreen.
			/// </summary>
			public bool blitToScreen = false;

			private Camera m_Camera;
			/// <summary>
			/// Static, so every VirtualScreenBase instance renders into and registers the same
			/// texture.
			/// </summary>
			protected static RenderTexture s_RenderTexture = null;
			/// <summary>
			/// Holds the texture replaced on a resize. It is destroyed at the next LateUpdate, or
			/// on quit, rather than inside CreateRecordingTexture.
			/// </summary>
			protected static RenderTexture s_OldRenderTexture = null;
			private bool m_IsQuitting = false;

			private void Awake ()
			{
				m_Camera = GetComponent<Camera>();

				if (m_Camera)
				{
					// Only a camera that still draws to the screen is redirected; an existing
					// target texture is left untouched.
					if (m_Camera.targetTexture == null)
					{
						CreateRecordingTexture();
						m_Camera.targetTexture = s_RenderTexture;
					}
					else
					{
						Debug.Log ("Virtual Screen not enabled for " + base.gameObject.name + ". It already renders to a texture.");
					}
				}
			}

			private void OnDestroy ()
			{
				// The textures are shared statics, so they are released only once quitting has
				// begun. Destroying one component at other times leaves them for the remaining
				// instances.
				if (m_IsQuitting)
				{
					if (DestroyRecordingTexture(s_RenderTexture))
					{
						s_RenderTexture = null;
					}

					if (DestroyRecordingTexture(s_OldRenderTexture))
					{
						s_OldRenderTexture = null;
					}
				}
			}

			private void CreateRecordingTexture()
			{
				if (m_IsQuitting)
				{
					return;
				}

				// A screen-size change, such as 1920x1080 rotating to 1080x1920, replaces the
				// texture. The old one moves to s_OldRenderTexture and the new one is registered
				// with the native side.
				if (s_RenderTexture == null || s_RenderTexture.width != Screen.width || s_RenderTexture.height != Screen.height)
				{
					s_OldRenderTexture = s_RenderTexture;
					s_RenderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default);
					s_RenderTexture.Create();

					// The setter keeps the value only if the native side accepts it. On rejection,
					// OnPreRender retries on every frame through the same comparison.
					if (RecordingTexture != s_RenderTexture)
					{
						RecordingTexture = s_RenderTexture;
					}
				}
			}

			private bool DestroyRecordingTexture(RenderTexture texture)
			{
				if (texture == null)
				{
					return false;
				}

				texture.Release();
				RenderTexture.Destroy(texture);

				return true;
			}

			private void OnPreRender()
			{
				if (!IsActive)
				{
					return;
				}

				CreateRecordingTexture();

				// Re-asserted on each frame because OnPostRender clears the target when
				// blitToScreen is set.
				if (m_Camera.targetTexture != s_RenderTexture)
				{
					m_Camera.targetTexture = s_RenderTexture;
				}

				if (RecordingTexture != s_RenderTexture)
				{
					RecordingTexture = s_RenderTexture;
				}
			}

			private void OnPostRender ()
			{
				if (!IsActive)
				{
					return;
				}

				if (blitToRecorder)
				{
					BlitRecordingTexture();
				}

				if (blitToScreen)
				{
					// The target must be cleared so that Blit to a null destination draws to the
					// screen.
					m_Camera.targetTexture = null;
					Graphics.Blit(s_RenderTexture, null as RenderTexture);
					// Tells Unity the texture contents are no longer needed once both blits are
					// done.
					s_RenderTexture.DiscardContents();
				}
			}

			private bool IsActive
			{
				// False before the first texture exists and after quitting starts, which stops all
				// per-frame rendering work.
				get { return s_RenderTexture != null && !m_IsQuitting; }
			}

			private void LateUpdate()
			{
				// Finishes a resize by destroying the texture that CreateRecordingTexture
				// replaced.
				if (DestroyRecordingTexture(s_OldRenderTexture))
				{
					s_OldRenderTexture = null;
				}
			}

			private void OnApplicationQuit ()
			{
				// Returns the camera to the screen. The flag stops texture re-creation and lets
				// OnDestroy release the shared textures.
				m_Camera.targetTexture = null;
				m_IsQuitting = true;
			}
		}

		public abstract class VideoRecorderBase : MonoBehaviour
		{
			/// <summary>
			/// The getter returns the last texture the native side accepted, not the last one
			/// assigned.
			/// </summary>
			protected Texture RecordingTexture
			{
				get { return m_RecordingTexture; }
				set
				{
					if (SetRecordingTexture(value))
					{
						m_RecordingTexture = value;
					}
				}
			}

			protected void BlitRecordingTexture()
			{
				// Does nothing until the bridge has supplied a non-zero event pointer. Event ID 50
				// is the value the native render callback receives.
				if (RecordingTextureBlitPtr != System.IntPtr.Zero)
				{
					GL.IssuePluginEvent(RecordingTextureBlitPtr, 50);
				}
			}

			/// <summary>
			/// Variant for subclasses that record blits into a command buffer instead of using
			/// camera callbacks.
			/// </summary>
			protected void CommandBufferBlitRecordingTexture(CommandBuffer commandBuffer)
			{
				if (commandBuffer != null && RecordingTextureBlitPtr != System.IntPtr.Zero)
				{
					commandBuffer.IssuePluginEvent(RecordingTextureBlitPtr, 50);
				}
			}

			// Private variables

			IntPtr m_RecordingTextureBlitPtr = IntPtr.Zero;
			Texture m_RecordingTexture = null;

			// Private methods

			System.IntPtr RecordingTextureBlitPtr
			{
				get 
				{
					// Cached once it is non-zero. While no bridge exists, the lookup is repeated
					// on each access.
					if (m_RecordingTextureBlitPtr == System.IntPtr.Zero && s_NativeBridge != null)
					{
						m_RecordingTextureBlitPtr = s_NativeBridge.GetIssuePluginEventPtr () ;
					}

					return m_RecordingTextureBlitPtr;
				}
			}

			private bool SetRecordingTexture (Texture texture)
			{
				if (s_NativeBridge != null)
				{
					if (texture != null)
					{
						// The current s_VideoScale is read at registration, so a later change to
						// VideoScale only affects textures registered after it.
						return s_NativeBridge.SetRecordingTexture (texture.GetNativeTexturePtr(), texture.width, texture.height, s_VideoScale);
					}
					else
					{
						// Disable recording texture capturing

						return s_NativeBridge.SetRecordingTexture (System.IntPtr.Zero, 0, 0, 1.0f);
					}
				}

				// Without a bridge this reports failure, so RecordingTexture keeps its previous
				// value.
				return false;
			}
		}

		// Audio recording base

		public abstract class AudioRecorderBase : MonoBehaviour
		{
			protected void AppendInterleavedAudio(System.IntPtr buffer, int bufferLength, int numChannels, int sampleRate)
			{
				// Reads the cached flag only. IsInitialized could run initialization, including
				// creating a GameObject, from the audio thread on which OnAudioFilterRead is
				// called.
				if (IsAlreadyInitialized)
				{
					s_NativeBridge.AppendInterleavedAudioData(buffer, bufferLength, numChannels, sampleRate);
				}
			}
		}

		public class AudioSourceRecorderBase : AudioRecorderBase
		{
			private int m_SampleRate = 0;

			private void Awake ()
			{
				AudioConfiguration audioConfig = AudioSettings.GetConfiguration();

				// Rates below 8000 leave m_SampleRate at 0, which disables forwarding in
				// OnAudioFilterRead.
				if (audioConfig.sampleRate >= 8000)
				{
					m_SampleRate = audioConfig.sampleRate;
				}
				else
				{
					Debug.Log ("Only sample rate >= 8000 is supported");
				}
			}

			private void OnAudioFilterRead (float[] data, int channels)
			{
				if (m_SampleRate > 0)
				{
					// The array is pinned so native code gets a stable address for the duration of
					// the call; the handle is freed right after. data.Length counts floats across
					// all channels, so 1024 stereo frames give 2048.
					GCHandle dataHandle = GCHandle.Alloc (data, GCHandleType.Pinned);

					if (dataHandle.IsAllocated)
					{
						AppendInterleavedAudio (dataHandle.AddrOfPinnedObject (), data.Length, channels, m_SampleRate);
						dataHandle.Free ();
					}
				}
			}
		}

		// Public types

		public enum ErrorCode : int
		{
			/// <summary>
			/// Native code passes these values directly into the export callbacks.
			/// </summary>
			NoError = 0,
			NothingToExport,
			InvalidSession,
			RecordingFailed
		};

		public enum ThumbnailType : int
		{
			/// <summary>
			/// Sent to native code as its int value by ExportRecordingSessionThumbnail.
			/// </summary>
			JPG = 0,
			PNG
		};

		public delegate void ThumbnailExportedDelegate(long sessionId, string path, ErrorCode errorCode);
		public delegate void HighlightsExportedDelegate(long sessionId, string path, ErrorCode errorCode);
		public delegate void RecordingExportedDelegate(long sessionId, string path, ErrorCode errorCode);
		public delegate void RecordingStoppedDelegate(long sessionId);
		public delegate void RecordingStartedDelegate(long sessionId);
		public delegate void RecordingPausedDelegate(long sessionId);
		public delegate void RecordingResumedDelegate(long sessionId);

		/// <summary>
		/// These events are raised from Update on the main thread through m_EventQueue, not from
		/// inside the native callback.
		/// </summary>
		public static event RecordingStartedDelegate RecordingStarted;
		public static event RecordingPausedDelegate RecordingPaused;
		public static event RecordingResumedDelegate RecordingResumed;
		public static event RecordingStoppedDelegate RecordingStopped;
		public static event RecordingExportedDelegate RecordingExported;
		public static event HighlightsExportedDelegate HighlightRecordingExported;
		public static event ThumbnailExportedDelegate ThumbnailExported;

		public delegate int CustomVideoBitrateDelegate(long sessionId, int width, int height, int frameRate);
		/// <summary>
		/// Unlike the events, this is called synchronously on whatever thread native code uses.
		/// When it is unset, 0 is returned.
		/// </summary>
		public static CustomVideoBitrateDelegate CustomVideoBitrate;

		public delegate int CustomAudioBitrateDelegate(long sessionId, int sampleRate, int channelCount);
		public static CustomAudioBitrateDelegate CustomAudioBitrate;

		// Native bridge singleton

		static INextGenRecorderNativeBridge NativeBridge
		{
			get
			{
				// On other platforms, or when no matching assembly is loaded, the bridge stays
				// null and the lookup is repeated on the next access.
				if (s_NativeBridge == null)
				{
					// Load NativeBridge assembly for desired platform if not already loaded.

					Assembly nativeBridgeAssembly = null;

					if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
					{
						nativeBridgeAssembly = FindAssembly("NextGenRecorder.NativeBridge.macOS");
					}
					else if (Application.platform == RuntimePlatform.tvOS || Application.platform == RuntimePlatform.IPhonePlayer)
					{
						nativeBridgeAssembly = FindAssembly("NextGenRecorder.NativeBridge.iOS");
					}

					if (nativeBridgeAssembly != null)
					{
						Type nativeBridgeType = nativeBridgeAssembly.GetType("renrilix.NextGenRecorderNativeBridge");
						// The `as` cast leaves the bridge null if the created type does not
						// implement the interface.
						s_NativeBridge = Activator.CreateInstance(nativeBridgeType) as INextGenRecorderNativeBridge;

						Debug.Log(nativeBridgeType.Name + ", success: " + (s_NativeBridge != null));
					}
				}

				return s_NativeBridge;
			}
		}

		private static System.Reflection.Assembly FindAssembly(string name)
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var assembly in assemblies)
			{
				// Substring match on the full assembly name; the first match in load order wins.
				if (assembly.FullName.Contains (name))
				{
					return assembly;
				}
			}

			return null;
		}

		// Public interface

		public static bool IsSupported
		{
			get
			{
				// Only a native answer is cached. When the platform, graphics API or bridge check
				// fails, s_Supported stays null and is re-evaluated on every access, while the
				// getter returns false.
				if (s_Supported == null)
				{
					bool isSupported = Application.platform == RuntimePlatform.tvOS || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer;
					bool gfxApi = SystemInfo.graphicsDeviceType == GraphicsDeviceType.OpenGLES2 || SystemInfo.graphicsDeviceType == GraphicsDeviceType.OpenGLES3 || SystemInfo.graphicsDeviceType == GraphicsDeviceType.OpenGLCore || SystemInfo.graphicsDeviceType == GraphicsDeviceType.Metal;

					if (isSupported && gfxApi && NativeBridge != null)
					{
						s_Supported = s_NativeBridge.IsRecordingSupported();
					}
				}

				return s_Supported ?? false;
			}
		}

		static bool IsInitialized
		{
			get
			{
				// Tri-state: null means not yet tried, while true or false is the cached outcome.
				// An unsupported setup caches false permanently.
				if (s_Initialized == null)
				{
					if (IsSupported)
					{
						if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.tvOS)
						{
							// This is the way iOS and tvOS supports Unity rendering plugins.

							var pfnLoadPtr = s_NativeBridge.GetUnityPluginLoadPtr();
							var pfnUnloadPtr = s_NativeBridge.GetUnityPluginUnloadPtr();
							s_Initialized = s_NativeBridge.RegisterRenderingPlugin(pfnLoadPtr, pfnUnloadPtr);
						}
						else
						{
							// On macOS we assume that the Native Plugin is bundled with native Unity.

							s_Initialized = true;
						}

						string title = "NextGenRecorder " + s_NativeBridge.GetVersion(0) + "." + s_NativeBridge.GetVersion(1) + "." + s_NativeBridge.GetVersion(2) + "." + s_NativeBridge.GetVersion(3) + " (BETA)";

						if (s_Initialized == true)
						{
							// Callbacks are registered only after plugin registration succeeds, so
							// a failed setup never receives native events.
							s_NativeBridge.InitializePlugin(RecordingStartedNative, RecordingStoppedNative, RecordingPausedNative, RecordingResumedNative, RecordingExportedNative, HighlightsExportedNative, ThumbnailExportedNative, CustomVideoBitrateNative, CustomAudioBitrateNative);

							Debug.Log(title + " initialized.");
						}
						else
						{
							Debug.Log(title + " failed to initialize.");
						}
					}
					else
					{
						s_Initialized = false;
					}
				}

				if (s_Initialized == true)
				{
					// Checked on every successful call, so a destroyed helper object is recreated
					// and Update dispatch keeps running.
					if (m_GameObject == null)
					{
						m_GameObject = new GameObject("NextGenRecorder", typeof(NextGenRecorder));
						m_GameObject.name = "NextGenRecoder" + m_GameObject.GetInstanceID();
						GameObject.DontDestroyOnLoad(m_GameObject);
					}

					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Unlike IsInitialized, this never triggers initialization or creates the helper object.
		/// </summary>
		protected static bool IsAlreadyInitialized { get { return s_Initialized ?? false; } }

		public static bool IsReadyForRecording
		{
			get
			{
				if (IsInitialized)
				{
					return s_NativeBridge.IsReadyForRecording();
				}

				return false;
			}
		}

		public static bool IsRecording
		{
			get
			{
				if (IsInitialized)
				{
					return s_NativeBridge.IsRecording();
				}

				return false;
			}
		}

		public static bool IsPaused
		{
			get
			{
				if (IsInitialized)
				{
					return s_NativeBridge.IsPaused();
				}

				return false;
			}
		}

		public static int TargetFrameRate
		{
			get
			{
				return s_TargetFrameRate;
			}

			set
			{
				// Before initialization the assignment is dropped entirely, so the getter keeps
				// returning the default of 60.
				if (IsInitialized)
				{
					s_TargetFrameRate = value;
					s_NativeBridge.SetTargetFrameRate(s_TargetFrameRate);
				}
			}
		}
		
		public static bool FrameSkipping
		{
			get { return s_FrameSkipping; }
			set
			{
				if (IsInitialized)
				{
					s_FrameSkipping = value;
					s_NativeBridge.SetFrameSkipping(s_FrameSkipping);
				}
			}
		}

		public static float VideoScale
		{
			get
			{
				return s_VideoScale;
			}

			set
			{
				// Clamped to 0.1 through 1.0: 0.05 becomes 0.1 and 2 becomes 1. The value is not
				// sent to the native side here; it is applied when a recording texture is
				// registered.
				s_VideoScale = Mathf.Min(1.0f, Mathf.Max(value, 0.1f));
			}
		}

		public static int MinDiskSpaceRequired
		{
			get { return s_MinDiskSpaceRequired;  }
			set
			{
				if (IsInitialized)
				{
					s_MinDiskSpaceRequired = value;
					s_NativeBridge.SetMinDiskSpaceRequired(s_MinDiskSpaceRequired);
				}
			}
		}

		public static void PrepareRecording ()
		{
			// Preparing or starting a recording does nothing if CheckIntegration finds no audio
			// listener or no camera to attach to.
			if (IsInitialized && CheckIntegration ())
			{
				s_NativeBridge.PrepareRecording ();
			}
		}

		static bool CheckIntegration ()
		{
			// Cached in statics. A destroyed component compares equal to null under Unity, so it
			// is searched for again.
			if (s_AudioRecordingBase == null)
			{
				s_AudioRecordingBase = FindObjectOfType<AudioRecorderBase> ();

				if (s_AudioRecordingBase == null)
				{
					Debug.Log ("Automatic audio integration");

					// Add audio component to first audio listener

					AudioListener audioListener = FindObjectOfType<AudioListener> ();

					if (audioListener)
					{
						s_AudioRecordingBase = audioListener.gameObject.AddComponent<AudioSourceRecorderBase> ();
					}
				}
			}

			if (s_VideoRecordingBase == null)
			{
				s_VideoRecordingBase = FindObjectOfType<VideoRecorderBase> ();

				if (s_VideoRecordingBase == null)
				{
					Debug.Log ("Automatic video integration");
					Camera mainCamera = Camera.main;

					if (!mainCamera)
					{
						mainCamera = FindObjectOfType<Camera> ();
					}

					if (mainCamera)
					{
						// Awake runs during AddComponent, so the camera is redirected to the
						// shared texture immediately.
						VirtualScreenBase virtualScreen = mainCamera.gameObject.AddComponent<VirtualScreenBase> ();
						virtualScreen.blitToRecorder = true;
						virtualScreen.blitToScreen = true;
						s_VideoRecordingBase = virtualScreen;
					}
				}
			}

			return s_AudioRecordingBase != null && s_VideoRecordingBase != null;
		}

		public static void StartRecording()
		{
			if (IsInitialized && CheckIntegration ())
			{
				s_NativeBridge.StartRecording();
			}
		}

		public static void PauseRecording()
		{
			if (IsInitialized)
			{
				s_NativeBridge.PauseRecording();
			}
		}

		public static void ResumeRecording()
		{
			if (IsInitialized)
			{
				s_NativeBridge.ResumeRecording();
			}
		}

		public static void StopRecording()
		{
			if (IsInitialized)
			{
				s_NativeBridge.StopRecording();
			}
		}

		public static bool SetHighlight(int priority, float preSeconds, float postSeconds)
		{
			if (IsInitialized)
			{
				// This overload uses 0 as the identifier.
				return s_NativeBridge.SetHighlight(priority, preSeconds, postSeconds, 0L);
			}

			return false;
		}

		public static bool SetHighlight(int priority, float preSeconds, float postSeconds, long identifier)
		{
			if (IsInitialized)
			{
				return s_NativeBridge.SetHighlight(priority, preSeconds, postSeconds, identifier);
			}

			return false;
		}

		public static long[] GetAllRecordingSessions()
		{
			if (!IsInitialized)
			{
				return null;
			}

			long[] sessions = null;
			long sessionCount = s_NativeBridge.GetSessionCount();

			// When there are no sessions the result is null, not an empty array. Otherwise the
			// sessions are read by index from 0 to count - 1.
			if (sessionCount > 0)
			{
				sessions = new long[sessionCount];

				for (int i = 0; i < sessionCount; i++)
				{
					long sessionId = s_NativeBridge.GetSessionByIndex(i);
					sessions[i] = sessionId;
				}
			}

			return sessions;
		}

		public static bool RemoveRecordingSession(long sessionIdentifier)
		{
			if (!IsInitialized)
			{
				return false;
			}

			return s_NativeBridge.RemoveSession(sessionIdentifier);
		}

		public static long GetLastRecordingSession()
		{
			if (!IsInitialized)
			{
				// 0 is also the result when the recorder cannot initialize.
				return 0;
			}

			return s_NativeBridge.GetLastRecordingSession();
		}

		public static void ExportRecordingSession(long sessionIdentifier)
		{
			if (IsInitialized)
			{
				s_NativeBridge.ExportRecordingSession(sessionIdentifier);
			}
		}

		public static void ExportRecordingSessionHighlights(long sessionIdentifier, float targetLength)
		{
			if (IsInitialized)
			{
				s_NativeBridge.ExportRecordingSessionHighlights(sessionIdentifier, targetLength);
			}
		}

		public static void ExportRecordingSessionThumbnail(long sessionIdentifier, int maxSideWidth, ThumbnailType type)
		{
			if (IsInitialized)
			{
				s_NativeBridge.ExportRecordingSessionThumbnail(sessionIdentifier, maxSideWidth, (int)type);
			}
		}

		void OnApplicationQuit ()
		{
			if (IsInitialized)
			{
				// Work in progress export video or highlights if application quits unexpectedly.

				GL.IssuePluginEvent(s_NativeBridge.GetIssuePluginEventPtr(), 1);
				s_NativeBridge.UninitializePlugin();
			}
		}

		void OnApplicationFocus (bool focus)
		{
			if (IsInitialized)
			{
				if (focus)
				{
					if (s_PausedByFocus)
					{
						s_PausedByFocus = false;
						s_NativeBridge.ResumeRecording ();
					}
				}
				else
				{
					// Remembers whether recording was active and unpaused, so regaining focus
					// resumes only a pause this method caused. A recording the user had already
					// paused stays paused after focus returns.
					s_PausedByFocus = s_NativeBridge.IsRecording () && !s_NativeBridge.IsPaused ();
					s_NativeBridge.PauseRecording ();
				}
			}
		}

		// Private static members

		static VideoRecorderBase s_VideoRecordingBase = null;
		static AudioRecorderBase s_AudioRecordingBase = null;
		static bool? s_Supported = null;
		static bool s_PausedByFocus = false;
		static GameObject m_GameObject = null;

		static INextGenRecorderNativeBridge s_NativeBridge = null;

		static bool? s_Initialized = null;
		static int s_TargetFrameRate = 60;
		static bool s_FrameSkipping = false;
		static float s_VideoScale = 1.0f;
		static int s_MinDiskSpaceRequired = 300;

		// Events

		[MonoPInvokeCallback(typeof(RecordingStartedCallback))]
		private static void RecordingStartedNative (long sessionId)
		{
			// Native callbacks may arrive off the main thread, so each one enqueues a closure
			// under the same lock that Update uses while draining.
			lock (m_EventQueue)
			{
				m_EventQueue.Enqueue (
					() => {
						if (RecordingStarted != null)
						{
							RecordingStarted(sessionId);
						}
					});
			}
		}

		[MonoPInvokeCallback(typeof(RecordingStoppedCallback))]
		private static void RecordingStoppedNative (long sessionId)
		{
			lock (m_EventQueue)
			{
				m_EventQueue.Enqueue (
					() => {
						if (RecordingStopped != null)
						{
							RecordingStopped(sessionId);
						}
					});
			}
		}

		[MonoPInvokeCallback(typeof(RecordingPausedCallback))]
		private static void RecordingPausedNative (long sessionId)
		{
			lock (m_EventQueue)
			{
				m_EventQueue.Enqueue (
					() => {
						if (RecordingPaused != null)
						{
							RecordingPaused(sessionId);
						}
					});
			}
		}

		[MonoPInvokeCallback(typeof(RecordingResumedCallback))]
		private static void RecordingResumedNative (long sessionId)
		{
			lock (m_EventQueue)
			{
				m_EventQueue.Enqueue (
					() => {
						if (RecordingResumed != null)
						{
							RecordingResumed(sessionId);
						}
					});
			}
		}

		[MonoPInvokeCallback(typeof(CustomVideoBitrateCallback))]
		private static int CustomVideoBitrateNative (long sessionId, int width, int height, int frameRate)
		{
			// Runs synchronously on the calling thread and is not queued like the lifecycle
			// events.
			if (CustomVideoBitrate != null)
			{
				return CustomVideoBitrate(sessionId, width, height, frameRate);
			}

			return 0;
		}

		[MonoPInvokeCallback(typeof(CustomAudioBitrateCallback))]
		private static int CustomAudioBitrateNative (long sessionId, int sampleRate, int channelCount)
		{
			if (CustomAudioBitrate != null)
			{
				return CustomAudioBitrate(sessionId, sampleRate, channelCount);
			}

			return 0;
		}

		[MonoPInvokeCallback(typeof(RecordingExportedCallback))]
		private static void RecordingExportedNative (long sessionId, IntPtr filePath, ErrorCode errorCode)
		{
			string filePathStr = null;

			if (filePath != IntPtr.Zero)
			{
				// The string is converted here rather than in the queued closure, so the closure
				// holds a managed string and not the native pointer. A zero pointer yields a null
				// path.
				filePathStr = Marshal.PtrToStringAnsi (filePath);
			}

			lock (m_EventQueue)
			{
				m_EventQueue.Enqueue (
					() => {
						if (RecordingExported != null)
						{
							RecordingExported(sessionId, filePathStr, errorCode);
						}
					});
			}
		}

		[MonoPInvokeCallback(typeof(HighlightsExportedCallback))]
		private static void HighlightsExportedNative (long sessionId, IntPtr filePath, ErrorCode errorCode)
		{
			string filePathStr = null;

			if (filePath != IntPtr.Zero)
			{
				// Same conversion as for recording exports: the path is copied before queuing, and
				// a zero pointer gives null.
				filePathStr = Marshal.PtrToStringAnsi (filePath);
			}

			lock (m_EventQueue)
			{
				m_EventQueue.Enqueue (
					() => {
						if (HighlightRecordingExported != null)
						{
							HighlightRecordingExported(sessionId, filePathStr, errorCode);
						}
					});
			}
		}

		[MonoPInvokeCallback(typeof(ThumbnailExportedCallback))]
		private static void ThumbnailExportedNative (long sessionId, IntPtr filePath, ErrorCode errorCode)
		{
			string filePathStr = null;

			if (filePath != IntPtr.Zero)
			{
				// Same conversion again, for the thumbnail path.
				filePathStr = Marshal.PtrToStringAnsi (filePath);
			}

			lock (m_EventQueue)
			{
				m_EventQueue.Enqueue (
					() => {
						if (ThumbnailExported != null)
						{
							ThumbnailExported(sessionId, filePathStr, errorCode);
						}
					});
			}
		}

		/// <summary>
		/// Shared by all native callbacks and drained by Update. Every access to it goes through a
		/// lock on the queue itself.
		/// </summary>
		private static readonly Queue<Action> m_EventQueue = new Queue<Action> ();

		void Update ()
		{
			// Dispatch native events to listeners on main thread.

			lock (m_EventQueue)
			{
				// Empties the whole queue each frame in arrival order. Handlers run while the lock
				// is held, so callbacks from other threads wait until they finish.
				while (m_EventQueue.Count > 0)
				{
					m_EventQueue.Dequeue().Invoke();
				}
			}
		}

		// Callbacks

		internal delegate void RecordingStartedCallback(long sessionId);
		/// <summary>
		/// Signatures for the native callbacks; the export variants receive the file path as a raw
		/// IntPtr.
		/// </summary>
		internal delegate void RecordingStoppedCallback(long sessionId);
		internal delegate void RecordingPausedCallback(long sessionId);
		internal delegate void RecordingResumedCallback(long sessionId);
		internal delegate void RecordingExportedCallback(long sessionId, IntPtr filePath, ErrorCode errorCode);
		internal delegate void HighlightsExportedCallback(long sessionId, IntPtr filePath, ErrorCode errorCode);
		internal delegate void ThumbnailExportedCallback(long sessionId, IntPtr filePath, ErrorCode errorCode);
		internal delegate int CustomVideoBitrateCallback(long sessionId, int width, int height, int frameRate);
		internal delegate int CustomAudioBitrateCallback(long sessionId, int sampleRate, int channelCount);
	}
}
