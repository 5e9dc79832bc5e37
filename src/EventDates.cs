/*
 * The dates of the game's seasonal events. Halloween runs each year from 20 October to 2 November,
 * both days included; the check uses the game's clock (server time when known, else the device's)
 * and compares whole days, as the themed buttons do.
 */
using System;

public static class EventDates
{
	private const int HalloweenStartMonth = 10;
	private const int HalloweenStartDay = 20;
	private const int HalloweenEndMonth = 11;
	private const int HalloweenEndDay = 2;

	/// <summary>
	/// The first day of this year's Halloween event, at midnight.
	/// </summary>
	public static DateTime HalloweenStartsOn()
	{
		return new DateTime(Today().Year, HalloweenStartMonth, HalloweenStartDay);
	}

	/// <summary>
	/// The last day of this year's Halloween event, at midnight (the day itself still counts).
	/// </summary>
	public static DateTime HalloweenEndsOn()
	{
		return new DateTime(Today().Year, HalloweenEndMonth, HalloweenEndDay);
	}

	public static bool IsHalloween()
	{
		DateTime today = Today();
		return today >= HalloweenStartsOn() && today <= HalloweenEndsOn();
	}

	private static DateTime Today()
	{
		return SingletonBase<GameManager>.Instance.GetServerOrDeviceTime().Date;
	}
}
