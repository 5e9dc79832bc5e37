/*
 * Serializable anchor rectangle for a RectTransform; the default of 0 to 1 on both axes stretches
 * it over the whole parent.
 */
using UnityEngine;

[System.Serializable]
public class RectTransformAnchors
{
	public float xMin;
	public float xMax;
	public float yMin;
	public float yMax;

	public RectTransformAnchors()
	{
		this.xMin = 0;
		this.xMax = 1;
		this.yMin = 0;
		this.yMax = 1;
	}

	/// <summary>
	/// The Vector4 order is x = xMin, y = xMax, z = yMin, w = yMax, the same order AsVector4
	/// returns.
	/// </summary>
	public RectTransformAnchors(Vector4 anchorPoints)
	{
		this.xMin = anchorPoints.x;
		this.xMax = anchorPoints.y;
		this.yMin = anchorPoints.z;
		this.yMax = anchorPoints.w;
	}

	public RectTransformAnchors(float xmin, float xmax, float ymin, float ymax)
	{
		this.xMin = xmin;
		this.xMax = xmax;
		this.yMin = ymin;
		this.yMax = ymax;
	}

	public Vector4 AsVector4()
	{
		return new Vector4(this.xMin, this.xMax, this.yMin, this.yMax);
	}
}
