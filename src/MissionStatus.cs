/*
 * Serializable class with no fields or members.
 */
using System;

[Serializable]
public class MissionStatus
{
}
