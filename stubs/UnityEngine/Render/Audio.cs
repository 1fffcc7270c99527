// Stand-in for the Unity engine: silent audio on a clock driven by engine time.
using System;

namespace UnityEngine
{
	public static class AudioListener
	{
		public static float volume = 1;
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[NonSerialized]
		bool m_Playing;
		[NonSerialized]
		float m_StartTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool playOnAwake { get; set; } = true;

		// Seconds since Play, clamped to exactly the clip's length when it ends.
		public float time
		{
			get { return m_Playing && clip != null ? Mathf.Min(Time.time - m_StartTime, clip.length) : 0; }
			set { m_StartTime = Time.time - value; }
		}

		public bool isPlaying
		{
			get { return m_Playing && clip != null && time < clip.length; }
		}

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.time;
		}
	}
}
