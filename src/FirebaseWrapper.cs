/*
 * Sends an event to Firebase from an event name, an optional parameter dictionary and an optional
 * text value. SendAnalytic sizes one parameter array for both, converts each dictionary entry by
 * its exact runtime type in enumeration order, puts the value in the last slot and logs the event.
 * CollectData passes consent to the base class and to Firebase's collection switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FirebaseWrapper : BaseWrapper
{
    public override void CollectData(bool canCollect)
    {
        base.CollectData(canCollect);

        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(canCollect);
    }

    protected override void SendAnalytic(string finalEventString, Dictionary<string, object> parameters, string value, float val = float.NaN)
    {
        Firebase.Analytics.Parameter[] parameterList = null;

        // size of data variable
        int size = 0;

        // The size is the number of entries plus one for a non-empty value: two entries and the
        // value "5" give an array of three, with entries at 0 and 1 and "Value" at 2.
        if (value != string.Empty)
        {
            size = 1;
        }

        if (parameters != null && parameters.Count > 0)
        {
            size += parameters.Count;
        }

        parameterList = new Firebase.Analytics.Parameter[size];

        if (parameters != null)
        {
            // Convert events to correct data type
            int i = 0;
            foreach (string parameter in parameters.Keys)
            {
                Firebase.Analytics.Parameter firebaseParam = null;

                // A value of any other type leaves firebaseParam null, so that slot is null in the
                // array.
                if (parameters[parameter].GetType() == typeof(int))
                {
                    firebaseParam = new Firebase.Analytics.Parameter(parameter, (int)parameters[parameter]);
                }
                else if (parameters[parameter].GetType() == typeof(float))
                {
                    firebaseParam = new Firebase.Analytics.Parameter(parameter, (float)parameters[parameter]);
                }
                else if (parameters[parameter].GetType() == typeof(string))
                {
                    firebaseParam = new Firebase.Analytics.Parameter(parameter, (string)parameters[parameter]);
                }
                else if (parameters[parameter].GetType() == typeof(bool))
                {
                    // Bools are sent as 1 or 0.
                    firebaseParam = new Firebase.Analytics.Parameter(parameter, (bool)parameters[parameter] ? 1 : 0);
                }

                parameterList[i] = firebaseParam;

                i++;
            }
        }

        if (value != string.Empty)
        {
            // Value parameter
            Firebase.Analytics.Parameter valueParam = new Firebase.Analytics.Parameter("Value", value);

            // Set last param as value
            parameterList[parameterList.Length - 1] = valueParam;
        }

        // Debug builds print every parameter between start and end markers before the event is
        // logged.
        if(Debug.isDebugBuild)
        {
            string debugString = "Firebase->" + finalEventString + " <Start> \n";
            foreach(var parameter in parameterList)
            {
                debugString += parameter.ToString() + "\n";
            }
            debugString += "Firebase->" + finalEventString + " <End>";
            Debug.Log(debugString);
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent(finalEventString, parameterList);
    }
}
