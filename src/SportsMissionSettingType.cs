/*
 * The kinds of rule a sports mission can set (SportsMissionSetting). The parameter string that goes
 * with each is read by NewSportsMissionManager and the match scenes, e.g. ScoreP1_P2 "5_1",
 * ScaleP1_P2 "1.5_0.5", CarsForP1 "3,7,9", SuddenDeathAfterXSeconds "20", AIDifficulty "4".
 */

public enum SportsMissionSettingType
{
	CollectItems,
	ScoreP1_P2,
	ScaleP1_P2,
	CarAmountP1_P2,
	SuddenDeathAfterXSeconds,
	EndAfterTime_PlayerToWin,
	CarsForP1,
	CarsForP2,
	FallingIsDeath_ForBoth,
	ScoreIsCollectable,
	AIDifficulty,
	NoEnemy
}
