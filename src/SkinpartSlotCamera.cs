/*
 * The camera of a skin preview slot. Initialise gives it a render texture of its own, which the
 * preview then shows in a UI image, so previews at different places do not share a picture.
 */
using UnityEngine;

public class SkinpartSlotCamera : MonoBehaviour
{
	[SerializeField] private int _textureWidth = 512;
	[SerializeField] private int _textureHeight = 512;

	private RenderTexture _renderTexture;

	public RenderTexture RenderTexture
	{
		get { return _renderTexture; }
	}

	public void Initialise()
	{
		if (_renderTexture == null)
		{
			_renderTexture = new RenderTexture(_textureWidth, _textureHeight, 16, RenderTextureFormat.ARGB32);
			_renderTexture.Create();
		}

		Camera cam = GetComponent<Camera>();
		if (cam != null)
		{
			cam.targetTexture = _renderTexture;
		}
	}

	private void OnDestroy()
	{
		if (_renderTexture != null)
		{
			_renderTexture.Release();
			_renderTexture = null;
		}
	}
}
