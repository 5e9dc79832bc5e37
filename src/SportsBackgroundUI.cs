/*
 * One layer of the menu background: the images that show a SportsBackground set (SB). The menu
 * keeps two such layers and cross-fades between them. Enable and Disable show and hide the layer;
 * SetOpacity sets the images' alpha, where keepBackgroundOpaque leaves the full-screen background
 * at full alpha (so a layer fading out underneath another never lets the screen behind show
 * through) and keepArenaOpaque does the same for the arena strip.
 */
using UnityEngine;
using UnityEngine.UI;

public class SportsBackgroundUI : MonoBehaviour
{
	public Image Background;
	public Image ArenaLeft;
	public Image ArenaRight;
	public Image ArenaRepeatable;

	/// <summary>
	/// The set this layer shows, or null before one is put in.
	/// </summary>
	public SportsBackground SB;

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void SetOpacity(float opacity, bool keepBackgroundOpaque, bool keepArenaOpaque)
	{
		float alpha = Mathf.Clamp01(opacity);
		SetAlpha(Background, keepBackgroundOpaque ? 1f : alpha);
		float arenaAlpha = keepArenaOpaque ? 1f : alpha;
		SetAlpha(ArenaLeft, arenaAlpha);
		SetAlpha(ArenaRight, arenaAlpha);
		SetAlpha(ArenaRepeatable, arenaAlpha);
	}

	private static void SetAlpha(Image image, float alpha)
	{
		if (image == null)
		{
			return;
		}
		Color color = image.color;
		color.a = alpha;
		image.color = color;
	}
}
