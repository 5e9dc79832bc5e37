/*
 * Holds an editable list that pairs each replay quality level with a recorder configuration, and
 * is created from the asset menu. Callers only ever see a copy of the list, so they can search it
 * without touching the serialized data.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "RecorderConfigByReplayQualityAsset", menuName = "Data/Replays/Recorder Configs by Replay Quality asset")]
public class RecorderConfigByReplayQuality : ScriptableObject
{
    [SerializeField]
    private RecorderConfigByReplayQualityEntry[] _recorderConfigs;

    public RecorderConfigByReplayQualityEntry[] RecorderConfigs
    {
        get
        {
            // Each read returns a new array, so edits to it never reach the asset. The entries are
            // structs, so each one is copied by value too.
            RecorderConfigByReplayQualityEntry[] result = new RecorderConfigByReplayQualityEntry[_recorderConfigs.Length];
            _recorderConfigs.CopyTo(result, 0);
            return result;
        }
    }
}

[Serializable]
public struct RecorderConfigByReplayQualityEntry
{
    [SerializeField]
    private RecorderConfig _recorderConfig;

    [SerializeField]
    private ReplayQuality _replayQuality;

    public RecorderConfig RecorderConfig
    {
        get
        {
            return _recorderConfig;
        }
    }

    public ReplayQuality ReplayQuality
    {
        get
        {
            return _replayQuality;
        }
    }
}
