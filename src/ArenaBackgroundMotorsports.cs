/*
 * Builds and animates the stunt arena backdrop. SetBackgroundWidth sizes the sky, tiles audience
 * segments across half the given width, caps the row with an end piece and scatters clouds.
 * SetAsStatic instead moves the end pieces to fixed offsets and stops Update. InitForegroundClouds
 * attaches the foreground cloud layer to the camera, and only after it runs does Update move that
 * layer. Each frame the layer moves with a parallax and a random wind, and wraps to stay near the
 * camera.
 */
using UnityEngine;

public class ArenaBackgroundMotorsports : MonoBehaviour 
{	
	public GameObject audienceMiddle;
	/// <summary>
	/// The x step between tiled audience copies.
	/// </summary>
	private float audienceMiddleWidth = 56;
	public GameObject audienceEnd;
	public GameObject sky;
	public GameObject[] clouds;
	public GameObject foregroundClouds;

	/// <summary>
	/// The camera's horizontal movement is multiplied by this value, while vertical movement is
	/// divided by parallaxFactorY.
	/// </summary>
	public float parallaxFactor = 1.25f;   // parallax speed for background
	public float parallaxFactorY = 5f;   // parallax speed for background
	public float windTimer = 3;
	public float windDir = 0;
	private Camera _camera;
	private bool foregroundCloudsInitialized = false;
	private float _cameraLastPosition;
	private float _cameraLastPositionY;
	private float foregroundCloudLastPosition;
	private float foregroundCloudLastPositionY;
	private float foregroundCloudYOriginalPosition;
	private bool isStaticBackground = false;
	private bool foregroundCloudsHidden = false;

	void Start()
	{	
		_camera = Camera.main;
	}

	public void SetAsStatic()
	{
		isStaticBackground = true;
		Transform audienceLeft = this.transform.Find("motorsports_audience_left");
		Vector3 audiencePos = audienceLeft.localPosition;
		// Moves the left audience 150 left, then places the end piece 600 to the right of that new
		// spot.
		audiencePos.x -= 150;
		audienceLeft.localPosition = audiencePos;

		audiencePos.x += 600;
		audienceEnd.transform.localPosition = audiencePos;
	}

	public void SetBackgroundWidth(float width)
	{
		//auxialiary - the original values were careful measured assuming this is a half value, one part of the background,
		//but since later I refactored, I took the width over 2, and filled the rest with this code
		float multiplier = 2f;
		// The width is halved first, so for example 1000 becomes 500.
		width /= multiplier;

		float scaleFactor = 2000;
		// The sky is stretched 2000 beyond the half width and centred on it.
		sky.transform.localScale = new Vector3(width + scaleFactor, 1f, 1f);
		sky.transform.position = new Vector3 (width / 2f, sky.transform.position.y, sky.transform.position.z);

		float placedWidth = 0;
		Vector3 nextAudiencePosition = new Vector3 (audienceMiddle.transform.position.x + audienceMiddleWidth,  audienceMiddle.transform.position.y, audienceMiddle.transform.position.z);
		// Copies are placed until the covered width reaches the half width minus 50. For a half
		// width of 500 that takes 9 copies, covering 504, because 8 copies cover only 448.
		while (placedWidth < width - 50)
		{
			GameObject temp = GameObject.Instantiate (audienceMiddle, nextAudiencePosition, Quaternion.identity);
			temp.transform.SetParent (this.transform);
			nextAudiencePosition = new Vector3 (temp.transform.position.x + audienceMiddleWidth, temp.transform.position.y, temp.transform.position.z);
			placedWidth += audienceMiddleWidth;
		}

		// The end piece sits 30 beyond the half width, for example at 530.
		audienceEnd.transform.position =  new Vector3 (width + 30,  audienceEnd.transform.position.y, audienceEnd.transform.position.z);

		for (int i = 0; i < clouds.Length; i++)
		{
			// Each cloud's x lies between 200 left of the half width over 2.5 and the origin, and
			// its y lies between 100 and 200. With a half width of 500 both bounds are 200, so x
			// is 0.
			clouds [i].transform.position = new Vector3 (width / 2.5f - Random.Range (200, width / 2.5f), Random.Range (100, 200), clouds [i].transform.position.z);
		}
	}

	public void InitForegroundClouds()
	{
		if (_camera == null)
			_camera = Camera.main;
		
		// At quality level 0 the layer is never initialized, so Update leaves it still.
		if (SingletonBase<QualitySettingsManager>.Instance.GetQualityLevel() != 0)
		{
			foregroundCloudsInitialized = true;
			// Keeps its world position while reparenting, so from now on it is no longer destroyed
			// along with this object.
			foregroundClouds.transform.SetParent (_camera.transform, true);
			
			_cameraLastPosition = _camera.transform.position.x;
			foregroundCloudLastPosition = _cameraLastPosition;
			
			_cameraLastPositionY = _camera.transform.position.y;
			foregroundCloudYOriginalPosition = foregroundClouds.transform.position.y;
			foregroundCloudLastPositionY = foregroundCloudYOriginalPosition;
		}
	}

	void Update()
	{
		if (isStaticBackground)
			return;
		
		if (_camera == null)
			_camera = Camera.main;
		
		if (foregroundCloudsInitialized)
		{
			windTimer -= Time.deltaTime;
			if (windTimer <= 0)
			{
				// The integer ranges give a timer of 2 to 5 seconds. The sign is negative for 10
				// of the 12 values from -10 to 1.
				windTimer = Random.Range (2, 6);
				windDir = Random.Range (-10, 2);
				windDir = windDir < 0 ? -1 : 1;
				// The strength is ((a/5)^3 + 2b/5)/10 for random a and b from 0 to 10, ranging
				// from 0 up to (8 + 4)/10 = 1.2 per frame.
				windDir *= (Mathf.Pow (Random.Range (0, 11) / 5f, 3f) +  (Random.Range (0, 11) * 2 / 5f))/10f;
			}
			// Deltas are the last camera position minus the current one. For example, a camera
			// moving 10 right gives -12.5, plus the wind, to the cloud x.
			float delta = _cameraLastPosition - _camera.transform.position.x;
			float deltaY = _cameraLastPositionY - _camera.transform.position.y;
			Vector3 newPosition = foregroundClouds.transform.position;
			delta *= parallaxFactor;
			delta += windDir;
			// The y delta is divided by 5 and subtracted, so a camera rising 10 lifts the clouds
			// 2. They are capped at 60 above where they started.
			deltaY /= parallaxFactorY;
			
			newPosition.x = foregroundCloudLastPosition + delta;
			newPosition.y = foregroundCloudLastPositionY - deltaY;
			if (newPosition.y - foregroundCloudYOriginalPosition > 60)
				newPosition.y = foregroundCloudYOriginalPosition + 60;
			
			//infinite scrolling
			if (Mathf.Abs (_camera.transform.position.x - foregroundClouds.transform.position.x) > 301)
			{
				// When the layer is more than 301 from the camera, a jump of more than 401 this
				// frame snaps it onto the camera's x; otherwise it shifts 301 toward the camera.
				if (Mathf.Abs(newPosition.x - foregroundClouds.transform.position.x) > 401)
				{
					newPosition.x = _camera.transform.position.x;
				}
				else if (_camera.transform.position.x - foregroundClouds.transform.position.x > 0)
				{
					newPosition.x += 301;
				}
				else
				{
					newPosition.x -= 301;
				}
			}
			
			foregroundClouds.transform.position = newPosition;
			
			//save last camera and cloud position
			foregroundCloudLastPosition = newPosition.x;
			// The next frame's deltas are measured from these saved positions, not from the live
			// transform.
			foregroundCloudLastPositionY = newPosition.y;
			_cameraLastPosition = _camera.transform.position.x;
			_cameraLastPositionY = _camera.transform.position.y;
		}
	}
	/// <summary>
	/// The clouds may be parented to the camera, so they are hidden here and destroyed in OnDestroy
	/// explicitly; otherwise they would outlive this backdrop.
	/// </summary>
	void OnDisable()
	{
		//hide the foreground clouds attached to the camera
		if (foregroundClouds != null)
		{
			foregroundClouds.SetActive (false);
			foregroundCloudsHidden = true;
		}
	}

	void OnEnable()
	{
		if (foregroundCloudsHidden && foregroundClouds != null)
			foregroundClouds.SetActive (true);
		foregroundCloudsHidden = false;
	}
	
	void OnDestroy()
	{
		if (foregroundClouds != null)
			Destroy (foregroundClouds);
	}
}
