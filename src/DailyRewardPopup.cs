/*
 * The popup of the daily login reward. MenuHandler.GetDailyRewardPopup makes an inactive copy of
 * the popup prefab and hands out this component for the caller to set up; the daily reward
 * feature is switched off in this version (GameManager.GetDailyRewardObject returns null), so
 * nothing sets it up and it has no behaviour of its own.
 */
using UnityEngine;

public class DailyRewardPopup : MonoBehaviour
{
}
