// Stand-in for the Unity engine's audio (AudioClip, AudioSource, AudioListener): no sound is made; a
// source plays its clip on the host's simulated unscaled time until stopped or the clip's length (at its
// pitch) has passed, unless it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		/// <summary>Seconds the clip lasts.</summary>
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, ignoreListenerVolume;
		public bool playOnAwake = true;
		float pitchValue = 1f;
		[NoCopy] bool playing, paused;
		[NoCopy] float position, lastTime;

		public float pitch { get { return pitchValue; } set { Advance(); pitchValue = value; } }

		/// <summary>Seconds into the clip.</summary>
		public float time
		{
			get { Advance(); return clip == null || clip.length <= 0f ? 0f : loop ? position % clip.length : Mathf.Min(position, clip.length); }
			set { Advance(); position = value; }
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return playing && !paused && clip != null && isActiveAndEnabled && (loop || position < clip.length);
			}
		}

		public void Play() { playing = true; paused = false; position = 0f; lastTime = Time.unscaledTime; }
		public void Stop() { playing = false; paused = false; position = 0f; }
		public void Pause() { Advance(); paused = true; }
		public void UnPause() { Advance(); paused = false; }

		void Advance()
		{
			float now = Time.unscaledTime;
			if (playing && !paused && isActiveAndEnabled) position += (now - lastTime) * Mathf.Abs(pitchValue);
			lastTime = now;
		}

		// Unity starts a play-on-awake source each time it is enabled and stops it when disabled.
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }
	}

	public class AudioListener : Behaviour
	{
		/// <summary>The master volume of every source not set to ignore it.</summary>
		public static float volume = 1f;
	}
}
