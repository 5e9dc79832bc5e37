/*
 * Drives the in-arena screen, whose camera shows the whole scene or follows a target. Every second
 * rendered frame is recorded into a 15 by 20 grid of cells in recordTexture by moving recordCamera
 * so the screen quad lands in the next cell, wrapping after 300 cells like a ring buffer. For
 * playback the screen camera is turned round and stepped across a quad showing recordTexture,
 * while a progress bar moves on a canvas over the background screen. Leaving playback through
 * StopPlayback empties the recording.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class BgScreen : MonoBehaviour
{
	public Camera screenCamera;
	public Camera recordCamera;
	public Transform bgScreenQuad;
		
	public float closeUpCameraSize;
	public float farAwayCameraSize;
	public float replayCameraSize;

	public RenderTexture bufferRtx1;
	public RenderTexture bufferRtx2;
	public RenderTexture recordTexture;

	private Transform _cameraTransform;
	private Transform _recordCameraTransform;
	private Transform _transformToFollow;
	private bool _following = false;

	private bool _playback = false;

	//playbackHead: pos. of the next frame to be displayed
	private int _playbackHead = 0;
	//count of the frames that have been played in current playback
	private int _recordedFramesPlayed = 0;

	private bool _recordingAlreadyViewed = false;

	//width and height of a region on bgScreenQuad 
	//that is displayed in one frame
	private const int _bgScreenWidth = 118;
	private const int _bgScreenHeight = 50;

	//number of frames in the record-atlas in x- and y-dir
	private const int _recordingWidth = 15;
	private const int _recordingHeight = 20;

	//head: pos. in the recording atlas of the next frame to be recorded	
	private int _recordingHead = 0;
	//flag that is set when all frames have been recorded once
	private bool _recordingFull = false;

	//count of the frames in the atlas
	private int _recordedFrameCount = 0;

	//flag that shows if the previous frame was skipped
	private bool _previousFrameSkipped = false;

	private GameObject _recordQuad;
	public Material recordScreenMaterial;
	private Material _recordQuadMaterial;
	private Texture2D _recordQuadTexture2D;

	//canvas for the replay progress bar in live mode
	private GameObject _canvas;
	public GameObject canvasPrefab;

	void Awake()
	{
		_cameraTransform = transform;

		_recordQuadPos = new Vector3(0, -2000, 0);
		// The quad is 1770 by 1000 units centred on (0, -2000), so this corner works out to (885,
		// -2500).
		_recordQuadLowerRight = new Vector3(_recordQuadPos.x + (_recordingWidth*_bgScreenWidth*0.5f),
		                                    _recordQuadPos.y -(_recordingHeight*_bgScreenHeight*0.5f),
		                                    0);
		
		_recordQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
		_recordQuad.transform.localScale = new Vector3(_recordingWidth*_bgScreenWidth, _recordingHeight * _bgScreenHeight, 1);
		_recordQuad.transform.position = _recordQuadPos;
		_recordQuad.transform.eulerAngles = new Vector3(0,180,0);
		_recordQuad.GetComponent<Renderer>().sharedMaterial = recordScreenMaterial;
		_recordQuadMaterial = _recordQuad.GetComponent<Renderer>().sharedMaterial;
		_recordQuadMaterial.SetTexture("_MainTex", recordTexture);

		recordCamera.targetTexture = recordTexture;
		// Integer arithmetic gives 20 / 2 * 50 = 500, a half-height matching the quad's 1000-unit
		// height.
		recordCamera.orthographicSize = _recordingHeight/2*_bgScreenHeight;

		_recordCameraTransform = recordCamera.transform;
	}

	// Use this for initialization
	void Start ()
	{
		GetCanvas ();
		ViewWholeScene ();
	}

	void OnPreRender()
	{
		//don't record when game is paused
		if (Time.timeScale == 0) return;

		if(_following)
		{
			// A destroyed follow target compares equal to null, which drops the camera back to the
			// whole-scene view.
			if(_transformToFollow == null)
			{
				_following = false;
				ViewWholeScene();
			}
			else
			{
				_cameraTransform.position = new Vector3(_transformToFollow.position.x,
				                                        _transformToFollow.position.y,
				                                        _cameraTransform.position.z);
			}
		}

		//don't record every frame (while in live replays)
		if (_playback)
		{
			// Playback advances one cell on every second rendered frame, the same rate at which
			// frames are recorded, so replays run at recording speed.
			if(_previousFrameSkipped)
			{
				PlayRecordedFrame();
				_previousFrameSkipped = false;
			}
			else
			{
				_previousFrameSkipped = true;
			}
		}
		else
		{
			// Frames that record render into bufferRtx1, and skipped frames render into
			// bufferRtx2.
			if(_previousFrameSkipped)
			{
				screenCamera.targetTexture = bufferRtx1;
				RecordFrame ();
				_previousFrameSkipped = false;
			}
			else
			{
				screenCamera.targetTexture = bufferRtx2;
				_previousFrameSkipped = true;
			}
		}
	}

	public void FollowTransform(Transform t)
	{
		_transformToFollow = t;
		screenCamera.orthographicSize = closeUpCameraSize;
		_following = true;
		
		// Switching views ends a running playback, which also empties the recording.
		StopPlayback();
	}
	
	public void ViewWholeScene()
	{
		screenCamera.orthographicSize = farAwayCameraSize;
		_cameraTransform.position = new Vector3(0, 0, _cameraTransform.position.z);
		_following = false;

		StopPlayback ();
	}

	public void StartPlayback()
	{
		// enable canvas with progress bar
		if (!GetCanvas ().activeSelf)
		{
			GetCanvas ().SetActive (true);
		}
		
		_playback = true;
		
		_recordedFramesPlayed = 0;
		_recordingAlreadyViewed = true;

		_following = false;
		//necessary because _recordQuad is flipped 180 deg. around y-axis
		_cameraTransform.eulerAngles = new Vector3(0,180,0);
		_cameraTransform.position = new Vector3(_cameraTransform.position.x,
		                                        _cameraTransform.position.y,
		                                        10);
		
		screenCamera.targetTexture = bufferRtx1;

		if(!_recordingFull)
		{
			_playbackHead = 0;
		}
		else
		{
			// After wrapping, playback starts one cell past the next cell to be written: with
			// _recordingHead at 10 it begins at 11, and 299 + 1 wraps to 0.
			_playbackHead = _recordingHead + 1;
			if(_playbackHead >= _recordingWidth*_recordingHeight)
			{
				_playbackHead = 0;
			}
		}

		screenCamera.orthographicSize = replayCameraSize;
	}

	public bool CanShowRecording()
	{
		// True until a playback starts, and again once StopPlayback resets the recording.
		if(!_recordingAlreadyViewed)
		{
			return true;
		}
		return false;
	}

	public float GetRecordingDuration()
	{
		var ts = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
		// One cell is recorded every second frame, so at 60 fps 299 recorded cells give 9.97 s.
		return _recordedFrameCount / (ts / 2f);
	}

	private void StopPlayback()
	{
		// Only a running playback resets state, so switching views while live keeps the recording.
		if (_playback)
		{
			_playback = false;

			_recordedFrameCount = 0;
			_recordingHead = 0;
			_recordingFull = false;
			_recordingAlreadyViewed = false;
			_cameraTransform.eulerAngles = new Vector3(0,0,0);
			_cameraTransform.position = new Vector3(_cameraTransform.position.x,
			                                        _cameraTransform.position.y,
			                                        -10);
		}
	}

	private void PlayRecordedFrame()
	{

		// display progress bar
		float width = GetCanvas ().GetComponent<CanvasScaler> ().referenceResolution.x;
		// Progress runs from 0 up to just below 1, moving the bar from -width/2 towards width/2.
		var progress = (float)(_recordedFramesPlayed) / this._recordedFrameCount;
		GetCanvas ().transform.Find ("ProgressBar").GetComponent<RectTransform> ().localPosition = new Vector3 (-width / 2 + (width * (progress)), 0, 0);

		int frameX = _playbackHead % _recordingWidth;
		int frameY = _playbackHead / _recordingWidth;
		
		// Cells are read from the lower-right corner leftward and upward: cell 16 is column 1, row
		// 0, giving (767, -2475) with the 25-unit half-cell offset.
		float camX = _recordQuadLowerRight.x - frameX*_bgScreenWidth;
		float camY = _recordQuadLowerRight.y + frameY*_bgScreenHeight + _bgScreenHeight/2;
		
		_cameraTransform.position = new Vector3(camX, camY, _cameraTransform.position.z);
		
		_playbackHead++;
		_recordedFramesPlayed++;
		if(_playbackHead >= _recordingWidth*_recordingHeight)
		{
			_playbackHead = 0;
		}

		if(_recordedFramesPlayed >= _recordedFrameCount)
		{
			// Ending through ViewWholeScene also stops playback and clears the recording, so each
			// recording is shown once.
			ViewWholeScene();
		}
	}


	private void RecordFrame()
	{
		int frameX = _recordingHead % _recordingWidth;
		int frameY = _recordingHead / _recordingWidth;

		SetRecordCameraPosition(frameX, frameY);

		_recordingHead++;
		// Reaching 300 cells wraps the head to 0 and marks the ring full, and the count stops
		// growing at 300.
		if(_recordingHead >= _recordingWidth*_recordingHeight)
		{
			_recordingHead = 0;
			_recordingFull = true;
		}

		if(_recordedFrameCount < _recordingWidth*_recordingHeight)
		{
			_recordedFrameCount++;
		}
	}

	private void SetRecordCameraPosition(int frameX, int frameY)
	{
		// Each column moves the camera 118 units left and each row 50 units down, so the screen
		// quad appears one cell further right or up in the record camera's view.
		var camPosX = bgScreenQuad.position.x
			+ recordCamera.pixelRect.width / 2
			- frameX*_bgScreenWidth + 59;
		
		var camPosY = bgScreenQuad.position.y
			+ recordCamera.pixelRect.height / 2
				- frameY*_bgScreenHeight + _bgScreenHeight/2;
		
		_recordCameraTransform.position = new Vector3(camPosX, camPosY, _recordCameraTransform.position.z);
	}

	/// <summary>
	/// Gets the canvas with the progress bar.
	/// </summary>
	/// <returns>The canvas.</returns>
	private GameObject GetCanvas() {
		// The canvas is rebuilt when it is missing or has no parent, then placed over the arena
		// background's screen and scaled to the 118 by 50 cell size; this needs an ArenaBackground
		// in the scene.
		if (_canvas == null || _canvas.transform.parent == null) {
			if (_canvas != null) {
				Destroy (_canvas.gameObject);
				_canvas = null;
			}

			_canvas = GameObject.Instantiate(canvasPrefab);

			ArenaBackground background = FindObjectOfType<ArenaBackground>();
			_canvas.transform.SetParent(background.screenPlaceHolder.transform.parent);
			_canvas.transform.position = background.GetScreenPosition();
			_canvas.transform.localScale = new Vector3(_bgScreenWidth, _bgScreenHeight, 1);
		}

		return _canvas;
	}
}
