/*
 * Guards start, stop and playback calls to a NextGenRecorder IVideoRecorder, and only logs when no
 * recorder is set. isRecording turns repeated starts or repeated stops into no-ops, and it changes
 * only when a recorder handled the call. Init sets up the game's recorder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using renrilix;

public class RecordingManager : SingletonBase<RecordingManager> {
    private bool isRecording = false;
    private IVideoRecorder ActiveVideoRecorder;

    public IEnumerator Init() {
        DorvarixRecorder recorder = new DorvarixRecorder();
        recorder.Initialize(new RecorderConfig());
        ActiveVideoRecorder = recorder;

        yield return null;
    }

    /// <summary>
    /// Reports false when no recorder is set.
    /// </summary>
    public bool IsSupported() {
        if (ActiveVideoRecorder != null) {
            return ActiveVideoRecorder.IsSupported();
        }

        return false;
    }

    public void StartRecordingVideo() {
        if (isRecording) {
            Debug.Log("Already Recording");
            return;
        }

        if (ActiveVideoRecorder != null) {
            ActiveVideoRecorder.StartRecording();
            isRecording = true;

            Debug.Log("Start Recording");
        } else {
            Debug.Log("Recorder not found: Start");
        }
    }

    public void StopRecordingVideo() {
        if (!isRecording) {
            Debug.Log("Not recording, so can't stop");
            return;
        }

        if (ActiveVideoRecorder != null) {
            ActiveVideoRecorder.StopRecording();
            isRecording = false;

            Debug.Log("Stop Recording");
        } else {
            Debug.Log("Recorder not found: Stop");
        }
    }

    public void ShowRecordedVideo() {
        if (ActiveVideoRecorder != null) {
            // PauseGame is handed to the recorder as the playback callback.
            ActiveVideoRecorder.PlayLastRecording(PauseGame);
            Debug.Log("Showing recorded video");
        } else {
            Debug.Log("Recorder not found: Show");
        }
    }

    public void PauseGame() {
    }

    public void LateStopRecording(float time) {
        // Invoke finds the method by its name string after time seconds, so the string must match
        // StopRecordingVideo; when the call fires, the isRecording check still applies.
        Invoke("StopRecordingVideo", time);
    }
}
