/*
 * Wraps the Next Gen Recorder plugin behind IVideoRecorder and supplies components that feed it
 * frames. Initialize must come first, because it subscribes to export completion and sets frame
 * rate, scale and bitrate. StartRecording begins capture and hooks RecordingPlayer's static opened
 * and share events. PlayLastRecording exports the last session. When the export succeeds,
 * RecordingExported stores the path in _videoPath and additively loads ReplayScene. That scene's
 * RecordingPlayer raises ReplayUIOpened on Start, and PlayReplay then gives it the path and starts
 * playback. Share and GetVideoURL read the same stored path.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace renrilix
{
	[AddComponentMenu("Next Gen Recorder/Audio Recorder")]
	public class AudioSourceRecorder : NextGenRecorder.AudioSourceRecorderBase {}

	/// <summary>
	/// Forces the camera to render into a texture, then after every render copies that texture into
	/// the recording.
	/// </summary>
	[AddComponentMenu("Next Gen Recorder/Camera Recorder")]
	public class CameraRecorder : NextGenRecorder.VideoRecorderBase {

		private Camera m_Camera;

		void Awake() {
			m_Camera = GetComponent<Camera>();
			m_Camera.forceIntoRenderTexture = true;
		}
		void OnPostRender() {
			// The active texture can change, for example on resize, so it is rechecked every frame
			// before blitting.
			if (RecordingTexture != m_Camera.activeTexture) RecordingTexture = m_Camera.activeTexture;
			BlitRecordingTexture();
		}
	}

	[AddComponentMenu("Next Gen Recorder/Image Effect Recorder")]
	public class ImageEffectRecorder : NextGenRecorder.VideoRecorderBase {

		/// <summary>
		/// Captures the image-effect input each frame. The dest texture must still be written, or
		/// nothing from this camera reaches the next stage or the screen.
		/// </summary>
		void OnRenderImage(RenderTexture src, RenderTexture dest) {
			if (RecordingTexture != src) RecordingTexture = src;
			BlitRecordingTexture();
			// Do not remove next line!
			Graphics.Blit(src, dest);
		}
	}

	[AddComponentMenu("Next Gen Recorder/Virtual Screen")]
	public class VirtualScreen : NextGenRecorder.VirtualScreenBase {}
}

public class DorvarixRecorder : IVideoRecorder
{
    /// <summary>
    ///     Config
    /// </summary>
    private RecorderConfig _recorderConfig;
    public RecorderConfig RecorderConfig { get => _recorderConfig; private set => _recorderConfig = value; }

    /// <summary>
    ///     Width for recording videos with full HD resolution.
    /// </summary>
    private int fullHDWidth = 1920;

    /// <summary>
    ///     The absolute path of the recorded video on the device.
    /// </summary>
    private string _videoPath = string.Empty;
    

    /// <summary>
    ///     Checks if video recording is supported.
    /// </summary>
    /// <returns>True if recording is supported. Otherwise false.</returns>
    public bool IsSupported()
    {
        return renrilix.NextGenRecorder.IsSupported;
    }

    /// <summary>
    /// Each call adds RecordingExported to the export event again, so calling it twice makes each
    /// export run the handler twice.
    /// </summary>
    public void Initialize(RecorderConfig recorderConfig)
    {
        RecorderConfig = recorderConfig;
        renrilix.NextGenRecorder.RecordingExported += RecordingExported;
        
        // Fast / Slow motion logic.
        if (Application.targetFrameRate < 0 || Application.targetFrameRate > RecorderConfig.TargetFrameRate)
        {
            // Example: the app targets 60 and the config 30, so recording runs at 30 with frame
            // skipping. If the app targets 30 and the config 60, recording uses 30 with no
            // skipping.
            renrilix.NextGenRecorder.TargetFrameRate = RecorderConfig.TargetFrameRate;
            renrilix.NextGenRecorder.FrameSkipping = true;
        }
        else
        {
            renrilix.NextGenRecorder.TargetFrameRate = Application.targetFrameRate;
            renrilix.NextGenRecorder.FrameSkipping = false;
        }

        renrilix.NextGenRecorder.VideoScale = RecorderConfig.VideoScale;
        // if device screen resolution is too high then half the VideoScale.
        if(Mathf.Max(Screen.width, Screen.height) > fullHDWidth)
        {
            // Only the longer screen side counts. A 2560x1440 screen gives 2560 > 1920 and halves
            // the scale, while 1920x1080 is not greater and keeps the configured scale.
            renrilix.NextGenRecorder.VideoScale = RecorderConfig.VideoScale * 0.5f;
        } else
        {
            renrilix.NextGenRecorder.VideoScale = RecorderConfig.VideoScale;
        }

        // Set video bitrate.
        renrilix.NextGenRecorder.CustomVideoBitrate = MyCustomVideoBitrate;

        Debug.Log("###RECORDING: videoScale: " + renrilix.NextGenRecorder.VideoScale + " screenResolution: " + Screen.width + "x" + Screen.height +
                  " targetFrameRate: " + renrilix.NextGenRecorder.TargetFrameRate + " motionFactor: " + RecorderConfig.MotionFactor);
    }

    /// <summary>
    /// Computes the bitrate as pixels per second × MotionFactor × 0.07, rounded in thousands, so
    /// the result is always a multiple of 1000. Example: 30 fps, 1280x720, factor 1 gives
    /// 27,648,000 × 0.07 × 0.001 = 1935.36, which becomes 1935 × 1000 = 1,935,000.
    /// </summary>
    private int MyCustomVideoBitrate(long sessionId, int width, int height, int frameRate) 
    {
		return Mathf.RoundToInt(frameRate * width * height * RecorderConfig.MotionFactor * 0.07f * 0.001F) * 1000; 
	}
	
	/// <summary>
	/// The path is stored only on success. On failure _videoPath keeps the previous export's path,
	/// or stays empty.
	/// </summary>
	private void RecordingExported(long sessionId, string path, renrilix.NextGenRecorder.ErrorCode errorCode)
	{
		if (errorCode == renrilix.NextGenRecorder.ErrorCode.NoError)
		{
			_videoPath = path;

			// Start replay.
            SceneManager.LoadSceneAsync("ReplayScene", LoadSceneMode.Additive);
		}
		else 
		{
            Debug.Log("DorvarixRecorder: Recording exporting failed!");
		}
    }

    public void SetMetaData() 
    {
		
    }
    
    /// <summary>
    ///     Plays the successfully recorded video inside the ReplayScene.
    /// </summary>
    private void PlayReplay()
    {
        // Needs a GameObject named ReplayCanvas with a RecordingPlayer in the loaded scene. If
        // Find returns null, the GetComponent call throws. PlayRecording toggles, and it plays
        // here because the player starts paused.
        GameObject uiCanvas = GameObject.Find("ReplayCanvas");
        RecordingPlayer player = uiCanvas.GetComponent<RecordingPlayer>();

        player.SetVideoURL(_videoPath);
        player.PlayRecording();
    }

    /// <summary>
    /// Removing each handler before adding it keeps a single subscription, however often recording
    /// is started. Unsupported devices return without subscribing.
    /// </summary>
    public void StartRecording()
    {
        if(!IsSupported())
        {
            return;
        }

        renrilix.NextGenRecorder.StartRecording();

        RecordingPlayer.ReplayUIOpened -= PlayReplay;
        RecordingPlayer.ReplayUIOpened += PlayReplay;

		RecordingPlayer.ReplayUIShareClicked -= Share;
		RecordingPlayer.ReplayUIShareClicked += Share;
	}

	/// <summary>
	/// Stop, pause and resume all return silently on unsupported devices, matching StartRecording.
	/// </summary>
	public void StopRecording()
	{
        if (!IsSupported())
        {
            return;
        }

        renrilix.NextGenRecorder.StopRecording();
    }

    public void PauseRecording()
    {
        if (!IsSupported())
        {
            return;
        }

        renrilix.NextGenRecorder.PauseRecording();
    }

    public void ResumeRecording()
    {
        if (!IsSupported())
        {
            return;
        }

        renrilix.NextGenRecorder.ResumeRecording();
    }

    public void StartBroadcasting()
	{
		
	}

	public void StopBroadcasting()
	{
		
	}

	public Sprite GetThumbnail() 
	{
		return null;
	}

	
	public void GetClips(string searchQuery, System.Action callback)
	{

	}

	/// <summary>
	/// Opens the share sheet only after a successful export has set the path; before that it just
	/// logs.
	/// </summary>
	public void Share() 
	{
        if (!_videoPath.Equals(string.Empty))
        {
            renrilix.NextGenRecorderSharing.ShowShareSheet(_videoPath);
        } 
		else 
		{
			Debug.Log("DorvarixRecorder: Video path is empty!");
		}
	}
	
	/// <summary>
	/// videoEncodingStarted fires as soon as the export is requested, before it completes. The
	/// result arrives later through RecordingExported.
	/// </summary>
	public void PlayLastRecording(System.Action videoEncodingStarted = null, System.Action videoEncodingFinished = null)
	{
        long sessionId = renrilix.NextGenRecorder.GetLastRecordingSession();
        renrilix.NextGenRecorder.ExportRecordingSession(sessionId);

        videoEncodingStarted?.Invoke();
    }
    
    /// <summary>
    ///     Returns the absolute path of the recorded video.
    /// </summary>
    /// <returns>The absolute path of the recorded video.</returns>
    public string GetVideoURL()
	{
        // Before any successful export this logs and returns an empty string.
        if (_videoPath.Equals(string.Empty))
        {
            Debug.Log("DorvarixRecorder: Video path is empty!");
        }

        return _videoPath;
	}
}
