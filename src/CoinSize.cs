/*
 * Grows a UI coin by a fixed step for each collected coin and shrinks it back over time. It scales
 * the rect size captured in Start by a factor kept between minSize and maxSize.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CoinSize : MonoBehaviour
{
    private RectTransform _transform;

    public float minSize = 1;
    public float maxSize = 2;

    public float sizeIncreasePerCoin = 0.1f;
    public float sizeDecreasePerSecond = 1f;
    private float _size = 1;

    // Use this for initialization
    void Start () {
        _transform = GetComponent<RectTransform>();

        _size = minSize;

        _origSize = _transform.rect.size;
    }
	
    // Update is called once per frame
	void Update ()
	{
	    // Unscaled time keeps the coin shrinking while the game is paused. With the defaults, ten
	    // IncreaseSize calls take the factor from 1 to 2, and it decays back to 1 in one second.
	    _size -= sizeDecreasePerSecond * Time.unscaledDeltaTime;
	    _size = Mathf.Clamp(_size, minSize, maxSize);

        _transform.sizeDelta = _origSize * _size;
	}

    public void IncreaseSize()
    {
        // The increase is not clamped here; the next Update clamps it to maxSize.
        _size += sizeIncreasePerCoin;
    }
}
