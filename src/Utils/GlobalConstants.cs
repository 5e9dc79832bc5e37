/*
 * Numbers shared across the game. A level is 1280 x 720 units, the match camera's largest view
 * (orthographic size 360 in BaseScene). Sudden-death water is measured from the level's bottom
 * edge: it starts at DefaultMinWaterLevel (also where helmets are lost) and rises at most to
 * DefaultMaxWaterLevel. The three ratios scale every car prefab's tyre speed, air rotation and
 * body torque at once (1 keeps the prefab values). FixedDeltaTime is the physics step that slow
 * motion divides and restores.
 */

namespace Utils
{
	public static class GlobalConstants
	{
		public const float LevelWidthInPixels = 1280f;
		public const float LevelHeightInPixels = 720f;

		public const float DefaultMinWaterLevel = 0f;
		public const float DefaultMaxWaterLevel = LevelHeightInPixels / 2f;

		public const double TyreVelocityRatio = 1.0;
		public const double BodyRotationSpeedRatio = 1.0;
		public const double BodyTorqueRatio = 1.0;

		public const float FixedDeltaTime = 1f / 60f;

		/// <summary>
		/// Coins given once for liking the game's Facebook page.
		/// </summary>
		public const int FBLikeRewardAmount = 100;
	}
}
