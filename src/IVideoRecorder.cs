/*
 * A replay recorder as RecordingManager drives it (DorvarixRecorder wraps the recorder plug-in):
 * whether the device can record, start and stop a recording, and play back the last one, calling
 * back when the video's encoding starts and when it has finished.
 */
public interface IVideoRecorder
{
	bool IsSupported();
	void StartRecording();
	void StopRecording();
	void PlayLastRecording(System.Action videoEncodingStarted = null, System.Action videoEncodingFinished = null);
}
