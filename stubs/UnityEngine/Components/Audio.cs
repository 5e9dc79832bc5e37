// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener, AudioSettings, AudioConfiguration, and the mixer group an AudioSource is routed to) (Unity engine), not the real thing: sources keep their clip, volume, pitch and whether they were told to play or stop; no sound is made and no time passes for a clip, so a played source plays until stopped.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		AudioClip() { }

		/// <summary>The clip's duration in seconds; a clip loaded here holds no sound, so it is 0.</summary>
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panStereo { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		/// <summary>A one-shot plays over whatever plays; nothing is heard, and isPlaying is not changed.</summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioListener : Behaviour { }

	public struct AudioConfiguration
	{
		public int sampleRate;
	}

	public static class AudioSettings
	{
		/// <summary>The output a phone usually runs at: 48 kHz.</summary>
		public static AudioConfiguration GetConfiguration() { return new AudioConfiguration { sampleRate = 48000 }; }
	}
}

namespace UnityEngine.Audio
{
	/// <summary>A group of a mixer that a source's output goes to; the mixer itself (AudioMixer) hands these out.</summary>
	public class AudioMixerGroup : Object
	{
		internal AudioMixerGroup() { }
	}
}
