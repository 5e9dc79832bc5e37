/*
 * Sends events to Unity Analytics. The text value is added to the parameter dictionary as "Value",
 * the event is printed in debug builds, and it is then sent with Analytics.CustomEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class UnityWrapper : BaseWrapper
{
    bool consent = true;

    public override void CollectData(bool canCollect)
    {
        base.CollectData(canCollect);

        // Refusing collection turns on Unity's user-tracking limit, and allowing it turns the
        // limit off.
        Analytics.limitUserTracking = !canCollect;
    }

    protected override void SendAnalytic(string finalEventString, Dictionary<string, object> parameters, string value, float val = float.NaN)
    {
        if (value != string.Empty)
        {
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }

            // Modifies the caller's dictionary, so an existing "Value" key makes Add throw.
            parameters.Add("Value", value);
        }

        if (Debug.isDebugBuild)
        {
            string debugString = DDExtensionMethods.DDExtensions.ToColored("UnityAnalytics->" + finalEventString + " <Start> ", "Green") + "\n";
            if (parameters != null)
            {
                foreach (var parameter in parameters.Keys)
                {
                    debugString += parameter + ":" + parameters[parameter].ToString() + "\n";
                }
            }
            debugString += "UnityAnalytics->" + finalEventString + " <End>";
            Debug.Log(debugString);
        }

        Analytics.CustomEvent(finalEventString, parameters);
    }
}
