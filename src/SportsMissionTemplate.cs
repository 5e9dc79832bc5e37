/*
 * Keeps a serialized list of mission templates. Loading one by id resets GameManager's match
 * settings to defaults and then applies each of the mission's settings in list order. Each
 * SportsMissionSetting pairs a type with a string parameter whose format depends on the type,
 * mostly numbers joined by underscores or commas. LoadMission is the only path that changes
 * currentMission and the match settings; GetMission only looks a template up.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// One mission rule set in the inspector; the type defaults to ScoreP1_P2, and the parameter is
/// parsed only when the mission loads.
/// </summary>
[Serializable]
public class SportsMissionSetting
{
    [SerializeField]
    private string MissionSettingParameter;
    [SerializeField]
    private SportsMissionSettingType MissionSettingType = SportsMissionSettingType.ScoreP1_P2;

    public SportsMissionSettingType GetMissionSettingType
    {
        get { return MissionSettingType;}
    }

    public string GetMissionSettingParameter
    {
        get { return MissionSettingParameter;}
    }

    public SportsMissionSetting() : base()
    {
    }
}

public class NewSportsMissionManager : SingletonBase<NewSportsMissionManager>
{
#pragma warning disable CS0649
    [SerializeField]
    private List<SportsMissionTemplate> SportsMissions;
#pragma warning restore CS0649
    /// <summary>
    /// Null until LoadMission finds a matching id; a failed lookup leaves the previous mission in
    /// place.
    /// </summary>
    private SportsMissionTemplate currentMission;

    public SportsMissionTemplate CurrentMission
    {
        get { return GetCurrentMission(); } 
    }

    public SportsMissionTemplate GetCurrentMission()
    {
        return currentMission;
    }

    /// <summary>
    /// Returns the first template with a matching MissionID, skipping null slots; when nothing
    /// matches it returns null and changes no settings.
    /// </summary>
    public SportsMissionTemplate LoadMission(int missionID)
    {
        foreach (SportsMissionTemplate missionTemplate in SportsMissions)
        {
            if (missionTemplate == null)
            {
                continue;
            }
            if (missionTemplate.MissionID == missionID)
            {
                // currentMission has to be set before SetupMissionParameters, which reads it.
                currentMission = missionTemplate;
                SetupMissionParameters();
                return missionTemplate;
            }
        }

        return null;
    }

    public SportsMissionTemplate GetMission(int id)
    {
        foreach (SportsMissionTemplate sportsMissionTemplate in SportsMissions)
        {
            if (sportsMissionTemplate == null)
            {
                continue;
            }
            if (sportsMissionTemplate.MissionID == id)
            {
                return sportsMissionTemplate;
            }
        }
        return null;
    }

    /// <summary>
    /// Defaults are written first, so values from a previously loaded mission never carry over.
    /// Mission settings then override them in list order, and if two settings of the same type
    /// occur the later one wins.
    /// </summary>
    private void SetupMissionParameters()
    {

        GameManager gameManager = SingletonBase<GameManager>.instance;
        gameManager.matchSettings.p1AIOn = false;
        gameManager.matchSettings.p2AIOn = true;
        gameManager.footballScore1 = 0;
        gameManager.footballScore2 = 0;
        gameManager.matchSettings.p2Helmet = 5;
        gameManager.matchSettings.p1Helmet = 5;
        gameManager.matchSettings.ballScale = 1f;
        gameManager.matchSettings.timer = 0f;
        gameManager.matchSettings.p1Scale = 1f;
        gameManager.matchSettings.p2Scale = 1f;
        gameManager.matchLength = 3;
        // Level is a string on the template; a non-numeric value throws FormatException before any
        // mission setting is applied.
        gameManager.matchSettings.level = int.Parse(currentMission.Level);

        // Default sudden-death time, replaced only by a SuddenDeathAfterXSeconds setting.
        SingletonBase<GameManager>.instance.matchSettings.suddenDeathTime = 12f;

        foreach (SportsMissionSetting missionSettings in currentMission.MissionSettings)
        {
            string parameter = missionSettings.GetMissionSettingParameter;
            switch (missionSettings.GetMissionSettingType)
            {
                // Several types change nothing here; they are listed so that the default case
                // throws only for enum values the switch does not name.
                case SportsMissionSettingType.CollectItems:
                    break;
                case SportsMissionSettingType.ScoreP1_P2:
                    SetScores(parameter);
                    break;
                case SportsMissionSettingType.ScaleP1_P2:
                    ScaleCars(parameter);
                    break;
                case SportsMissionSettingType.CarAmountP1_P2:
                    break;
                case SportsMissionSettingType.SuddenDeathAfterXSeconds:
                    SingletonBase<GameManager>.instance.matchSettings.suddenDeathTime = float.Parse(parameter);
                    break;
                case SportsMissionSettingType.EndAfterTime_PlayerToWin:
                    Timed(parameter);
                    break;
                case SportsMissionSettingType.CarsForP1:
                    CertainCarForYou(parameter);
                    break;
                case SportsMissionSettingType.CarsForP2:
                    CertainCarForEnemy(parameter);
                    break;
                case SportsMissionSettingType.FallingIsDeath_ForBoth:
                    break;
                case SportsMissionSettingType.ScoreIsCollectable:
                    break;
                case SportsMissionSettingType.AIDifficulty:
                    // Stored on PlayerData rather than on matchSettings.
                    gameManager.PlayerData.AIDifficultyChallenges = int.Parse(parameter);
                    break;
                case SportsMissionSettingType.NoEnemy:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Takes ids separated by commas, or by underscores when there is no comma, and picks one at
    /// random; the integer Random.Range excludes its upper bound, so every entry can be chosen.
    /// "3,7,9" gives 3, 7 or 9, "3_7" gives 3 or 7, and "5" always gives 5.
    /// </summary>
    private void CertainCarForYou(string param)
    {
        string[] allParams = param.Split(',');
        if (allParams.Length <= 1)
        {
            allParams = param.Split('_');
        }
        int carIndex = Int32.Parse(allParams[Random.Range(0, allParams.Length)]);
        SingletonBase<GameManager>.instance.matchSettings.p1Car = carIndex;
    }

    private void CertainCarForEnemy(string param)
    {
        string[] allParams = param.Split(',');
        if (allParams.Length <= 1)
        {
            allParams = param.Split('_');
        }
        int carIndex = Int32.Parse(allParams[Random.Range(0, allParams.Length)]);
        SingletonBase<GameManager>.instance.matchSettings.p2Car = carIndex;
    }

    private void ScaleCars(string parameter)
    {
        // Expects "p1_p2": "1.5_0.5" sets p1Scale to 1.5 and p2Scale to 0.5. With fewer than two
        // parts it throws IndexOutOfRangeException.
        string[] allParams = parameter.Split('_');
        SingletonBase<GameManager>.instance.matchSettings.p1Scale = float.Parse(allParams[0]);
        SingletonBase<GameManager>.instance.matchSettings.p2Scale = float.Parse(allParams[1]);
    }

    private void ScaleBalls(float scale)
    {
        GameManager.Instance.matchSettings.ballScale = scale;
    }

    private void Timed(string param)
    {
        // Only the first part is used, so "60_1" sets timer to 60.
        string[] allParams = param.Split('_');
        SingletonBase<GameManager>.instance.matchSettings.timer = float.Parse(allParams[0]);
    }

    private void SetScores(string parameter)
    {
        // Format "length_flag": the first part replaces the default matchLength of 3, and a flag
        // of exactly "1" sets foundFlawless while anything else clears it. "5_1" gives matchLength
        // 5 with foundFlawless true.
        string[] allParams = parameter.Split('_');
        SingletonBase<GameManager>.instance.matchLength =Int32.Parse(allParams[0]);
        if (allParams[1] == "1")
        {
            SingletonBase<GameManager>.instance.foundFlawless = true;
        }
        else
        {
            SingletonBase<GameManager>.instance.foundFlawless = false;
        }
    }
}
