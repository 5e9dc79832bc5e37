/*
 * Merges the optional text value into the parameter dictionary as "Value" and, in debug builds
 * only, writes the event to the Unity log; nothing else is done with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GAWrapper : BaseWrapper {

    protected override void SendAnalytic(string finalEventString, Dictionary<string, object> parameters, string value, float val = float.NaN)
    {
        if (value != string.Empty)
        {
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }

            // Adds to the caller's own dictionary, so a dictionary that already has a "Value" key
            // makes Add throw.
            parameters.Add("Value", value);
        }

        if (Debug.isDebugBuild)
        {
            string debugString = finalEventString + " <Start> \n";
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }
            foreach (var parameter in parameters.Keys)
            {
                debugString += parameter + ":" + parameters[parameter].ToString() + "\n";
            }
            debugString += finalEventString + " <End>";

            Debug.Log(debugString);
        }
    }
}
