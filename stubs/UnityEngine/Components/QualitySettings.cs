// Stand-in for UnityEngine.QualitySettings (Unity engine), not the real thing: the quality level is a number kept here, among Unity's six default levels (0 "Very Low" to 5 "Ultra"), starting at 3 ("High"); nothing is rendered differently.
namespace UnityEngine
{
	public static class QualitySettings
	{
		const int LevelCount = 6;
		static int level = 3;

		public static int GetQualityLevel() { return level; }
		public static void IncreaseLevel() { if (level < LevelCount - 1) level++; }
		public static void DecreaseLevel() { if (level > 0) level--; }
	}
}
