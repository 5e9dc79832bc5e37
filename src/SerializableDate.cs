/*
 * Stores a calendar date as three saved ints and converts it to a DateTime.
 */
using System;
using UnityEngine;
using Utils;

[Serializable]
public class SerializableDate
{
	[SerializeField] int Year = 2017;
	[SerializeField] int Month = 8;
	[SerializeField] int Day = 20;


	public SerializableDate(){}

    /// <summary>
    /// Offsets are added to the parts before the DateTime is built, so a month or day pushed out of
    /// range throws instead of rolling over. Hours are added afterwards and do roll over.
    /// </summary>
    public DateTime GetDate(int AddYear = 0, int AddMonth = 0, int AddDay = 0, int addHour = 0 )
	{
		DateTime dateTimeObj = new DateTime( Year + AddYear, Month + AddMonth, Day + AddDay);
		dateTimeObj = dateTimeObj.AddHours(addHour);
		return dateTimeObj;
	}
}
