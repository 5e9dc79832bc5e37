/*
 * Every frame, asks the IAP manager how long the configured bundle has left and writes "time_left:
 * MM:SS" into each listed text. It raises an IAPTimeEnded sports event for the SKU; lastTime keeps
 * the previous frame's value for that check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimedIAP : MonoBehaviour {
	[SerializeField]
	private SKUEnum SKUtoCheck;
	[SerializeField]
	private List<UnityEngine.UI.Text> TextsToShowTimer;
	private TimeSpan lastTime;

	// Update is called once per frame
	void Update () {
		TimeSpan time = SingletonBase<NewIAPSetup.IAPManager>.Instance.TimeUntilBundleExpires(SKUtoCheck.ToString());
		// The right side can never be true, so the event fires only on the frame where the time
		// goes from positive to negative.
		if( (lastTime > TimeSpan.Zero && time < TimeSpan.Zero) != (time > TimeSpan.Zero && time < TimeSpan.Zero) ) {
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.IAPTimeEnded, SKUtoCheck.ToString());
		}
		
		lastTime = time;
		string str = FormatTime(lastTime);
		for( int i=0; i<TextsToShowTimer.Count; ++i ) {
			if( TextsToShowTimer[i] != null ) {
				TextsToShowTimer[i].text = str;
			}
		}
	}

	private string FormatTime(TimeSpan span)
	{
		if( span >= TimeSpan.Zero ) {
			// Minutes are total minutes, so 1 h 5 min 9 s shows as 65:09; negative spans show
			// 00:00.
			return SingletonBase<LocalizationManager>.Instance.GetString("time_left")+": "+((int)span.TotalMinutes).ToString("D2")+":"+span.Seconds.ToString("D2");
		} else {
			return SingletonBase<LocalizationManager>.Instance.GetString("time_left")+": "+(0).ToString("D2")+":"+(0).ToString("D2");
		}
	}
}
