/*
 * The day's login reward as GameManager would hand it out through GetDailyRewardObject. The daily
 * reward feature is switched off in this version (GetDailyRewardObject returns null), so the type
 * carries no data.
 */
using System;

[Serializable]
public class DailyReward
{
}
