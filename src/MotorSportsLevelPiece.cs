/*
 * A marker component whose boolean flags tell MotorSportsArena which levels may keep a piece
 * prefab when its lists are filtered.
 */
using UnityEngine;

public class MotorSportsLevelPiece : MonoBehaviour {

    //Decide for which levels this should spawn specifically.
    public bool Level135 = false;
    public bool Level136 = false;
    public bool Level137 = false;
    public bool Level138 = false;
    public bool Level139 = false;
    public bool Level140 = false;

    public bool Level309 = false;
    public bool Level310 = false;
    public bool Level312 = false;
    public bool Level313 = false;
    public bool Level314 = false;
    public bool Level315 = false;
    public bool Level316 = false;
    public bool Level317 = false;
    public bool Level318 = false;
    public bool Level319 = false;
    public bool Level320 = false;
    public bool Level324 = false;

    /// <summary>
    /// backgroundLevel and Level132 to Level134 default to true, so a piece is kept on levels 5 and
    /// 132 to 134 unless unchecked; the flags above are opt-in.
    /// </summary>
    public bool backgroundLevel = true;
    public bool Level132 = true;
    public bool Level133 = true;
    public bool Level134 = true;

    //This script is mostly just being searched for so the track knows this is something to delete if it is not for the current level
    //as a result we do not need anything here
}
