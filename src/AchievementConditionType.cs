/*
 * The saved statistic an achievement is measured against (GameManager.CheckAchievementCondition).
 */

public enum AchievementConditionType
{
	FlawlessVictories,
	GamesPlayed1PScore,
	GamesPlayed2PScore,
	MissionsCompleted
}
