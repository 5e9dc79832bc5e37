/*
 * The anchors of one slot in a shop layout, as fractions of the parent's rect.
 */
using System;

[Serializable]
public struct AnchorPoints
{
	public float _minX;
	public float _minY;
	public float _maxX;
	public float _maxY;
}
