// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine), not the real thing: keeps its URL, speed and play
// state, and its frame moves on with the frame loop's unscaled clock while it plays (at 30 frames a second times
// playbackSpeed), stopping on the last frame; nothing is decoded or shown. There is no decoder to read a video's
// length, so, not Unity's: StandInFrameCounts says how many frames the video at a URL holds (a URL it doesn't
// name holds none, as an unprepared video has none).
using System.Collections.Generic;

namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour
	{
		/// <summary>Not Unity's: URL → how many frames the video there holds.</summary>
		public static readonly Dictionary<string, ulong> StandInFrameCounts = new Dictionary<string, ulong>();

		const float FrameRate = 30f;

		string videoUrl;
		float speed = 1f;
		bool playing;
		// While playing, the frame is startFrame plus the frames the clock has run since startTime.
		double startFrame;
		float startTime;

		public string url
		{
			get { return videoUrl; }
			set
			{
				// A new source starts over, stopped at its first frame.
				videoUrl = value;
				playing = false;
				startFrame = 0;
			}
		}

		public ulong frameCount
		{
			get { return videoUrl != null && StandInFrameCounts.TryGetValue(videoUrl, out ulong count) ? count : 0; }
		}

		public long frame
		{
			// The clock adds up 1/60 s steps in float, so a whole frame can land a hair short: a tolerance of a
			// thousandth of a frame keeps 60 steps at 30 fps on frame 30.
			get { return (long)(Position() + 1e-3); }
			set { Anchor(value); }
		}

		public float playbackSpeed
		{
			get { return speed; }
			set
			{
				Anchor(Position());
				speed = value;
			}
		}

		public void Play()
		{
			if (playing) return;
			// Played again after the end, it starts from the beginning.
			if (frameCount > 0 && startFrame >= frameCount - 1) startFrame = 0;
			Anchor(startFrame);
			playing = true;
		}

		public void Pause()
		{
			Anchor(Position());
			playing = false;
		}

		double Position()
		{
			double last = frameCount > 0 ? frameCount - 1 : 0;
			double at = startFrame;
			if (playing) at += (Time.unscaledTime - startTime) * FrameRate * speed;
			if (at >= last)
			{
				// The end was reached: the player stops there.
				at = last;
				if (playing)
				{
					playing = false;
					startFrame = last;
				}
			}
			return at < 0 ? 0 : at;
		}

		void Anchor(double position)
		{
			double last = frameCount > 0 ? frameCount - 1 : 0;
			startFrame = position < 0 ? 0 : position > last ? last : position;
			startTime = Time.unscaledTime;
		}
	}
}
