/*
 * Where the match camera stands in an arena: the standard view or the motordrome view.
 */

namespace Utils
{
	public enum LevelCameraPosition
	{
		Standard,
		Motordrome
	}
}
