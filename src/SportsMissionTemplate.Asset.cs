/*
 * One sports mission as an editor-made asset (SportsMissionTemplate.cs holds the manager that
 * lists them): its id, the level it is played on (a level id as text), the localization keys of
 * its name and description, the help text shown before the match with the values put into it, and
 * the rules (SportsMissionSetting) that NewSportsMissionManager applies to the match settings.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SportsMission", menuName = "GameData/SportsMission")]
public class SportsMissionTemplate : ScriptableObject
{
	[SerializeField] private int _missionID;
	[SerializeField] private string _level = "1";
	[SerializeField] private string _missionName = string.Empty;
	[SerializeField] private string _missionDescription = string.Empty;
	[SerializeField] private string _overrideHelpText = string.Empty;
	[SerializeField] private string[] _overrideHelpTextReplaceKeys = new string[0];
	[SerializeField] private List<SportsMissionSetting> _missionSettings = new List<SportsMissionSetting>();

	public int MissionID
	{
		get { return _missionID; }
		set { _missionID = value; }
	}

	/// <summary>
	/// The level id as text; NewSportsMissionManager parses it into the match settings.
	/// </summary>
	public string Level
	{
		get { return _level; }
		set { _level = value; }
	}

	/// <summary>
	/// Localization key of the mission's name.
	/// </summary>
	public string MissionName
	{
		get { return _missionName; }
		set { _missionName = value; }
	}

	/// <summary>
	/// Localization key of the mission's description.
	/// </summary>
	public string MissionDescrption
	{
		get { return _missionDescription; }
		set { _missionDescription = value; }
	}

	/// <summary>
	/// Localization key of the help text shown before the mission's match.
	/// </summary>
	public string OverrideHelpText
	{
		get { return _overrideHelpText; }
		set { _overrideHelpText = value; }
	}

	/// <summary>
	/// The values put into the help text's placeholders, in order.
	/// </summary>
	public string[] OverrideHelpTextReplaceKeys
	{
		get { return _overrideHelpTextReplaceKeys; }
		set { _overrideHelpTextReplaceKeys = value; }
	}

	public List<SportsMissionSetting> MissionSettings
	{
		get { return _missionSettings; }
		set { _missionSettings = value; }
	}
}
