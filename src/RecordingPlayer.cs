/*
 * Drives the replay screen: the video player, play/pause toggle, speed toggle, scrub slider, close
 * and share buttons. Static events link it to whatever recorder subscribes. Start raises
 * ReplayUIOpened so a subscriber can set the URL and begin playback. Close raises ReplayUIClosed
 * and unloads ReplayScene, and Share raises ReplayUIShareClicked. Update keeps the slider in step
 * with playback, except while a drag marked by OnDragBegin and OnDragEnd is in progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class RecordingPlayer : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer _videoPlayer;
    [SerializeField]
    private GameObject _playButton;
    [SerializeField]
    private GameObject _pauseButton;
    [SerializeField]
    private Text _speedText;
    [SerializeField]
    private Slider _slider;

    private bool _isSliderDragged = false;

    public delegate void ReplayUIOpenedDelegate();
    /// <summary>
    /// The empty default delegate lets the event be raised even when nothing has subscribed.
    /// </summary>
    public static event ReplayUIOpenedDelegate ReplayUIOpened = delegate { };

    public delegate void ReplayUIClosedDelegate();
    public static event ReplayUIClosedDelegate ReplayUIClosed = delegate { };

    public delegate void ReplayUIShareClickedDelegate();
    public static event ReplayUIShareClickedDelegate ReplayUIShareClicked;

    private Speed speed = Speed.normal;

    private bool _paused = true;

    private void Start() 
    {
        ReplayUIOpened();
    }

    private void Update() 
    {
        // Example: frame 150 of 300 with maxValue 1 gives a slider value of 0.5. Skipping this
        // while dragging stops the playback position from fighting the user's thumb.
        if (!_isSliderDragged && _videoPlayer.frameCount > 0)
        {
            // Sync slider with video progress.
            _slider.value = (float)_videoPlayer.frame / (float)_videoPlayer.frameCount * _slider.maxValue;
        }
    }

    public void SetVideoURL(string url) 
    {
        _videoPlayer.url = url;
    }

    /// <summary>
    /// Toggles on _paused, which starts true, so the first call plays and the next pauses. The
    /// buttons are swapped so only the matching one shows.
    /// </summary>
    public void PlayRecording() 
    {
        if(_paused) 
        {
            _videoPlayer.Play();

            _pauseButton.SetActive(true);
            _playButton.SetActive(false);
            _paused = false;
        } else 
        {
            _videoPlayer.Pause();
            
            _pauseButton.SetActive(false);
            _playButton.SetActive(true);
            _paused = true;
        }
    }

    public void PauseRecording()
    {
        _videoPlayer.Pause();

        _pauseButton.SetActive(false);
        _playButton.SetActive(true);
        _paused = true;
    }

    public void Close()
    {
        ReplayUIClosed();
        SceneManager.UnloadSceneAsync("ReplayScene");
    }

    /// <summary>
    /// ReplayUIShareClicked has no empty default, so this call throws if no handler is subscribed.
    /// </summary>
    public void Share() 
    {
        ReplayUIShareClicked();
    }

    /// <summary>
    /// Flips only between normal and slow. The enum value divided by 100 becomes the speed, so slow
    /// is 50 → 0.5 and shows as "0.5x".
    /// </summary>
    public void SetSpeed() 
    {
        if (speed == Speed.normal) 
        {
            speed = Speed.slow;
        }
        else if (speed == Speed.slow)
        {
            speed = Speed.normal;
        }

        float s = (float)speed / 100;
        _videoPlayer.playbackSpeed = s;
        _speedText.text = s.ToString("0.0") + "x";        
    }
    
    /// <summary>
    /// The reverse of the Update mapping: a slider at a quarter of maxValue on a 400-frame video
    /// seeks to frame 100.
    /// </summary>
    public void OnDrag()
    {
        float slidValue = _slider.value / _slider.maxValue;

        _videoPlayer.frame = (int)(slidValue * _videoPlayer.frameCount);
    }

    public void OnDragBegin()
    {
        _isSliderDragged = true;
    }

    // Slider dragged ending event.
    public void OnDragEnd()
    {
        _isSliderDragged = false;
    }
    

    /// <summary>
    /// Values are percentages of normal speed.
    /// </summary>
    private enum Speed 
    {
        slowest = 25,
        slow = 50,
        normal = 100,
        fast = 150,
        fastest = 200
    }
}
