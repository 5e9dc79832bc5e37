/*
 * How the replay recorder records at one replay quality: frame rate, video scale and the motion factor
 * of the bitrate estimate.
 */
using System;

[Serializable]
public class RecorderConfig
{
	public int TargetFrameRate = 30;
	public float VideoScale = 1f;
	public float MotionFactor = 1f;
}
