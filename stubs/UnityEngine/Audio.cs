// Stand-in for the Unity engine (UnityEngine) for this project: AudioSource, AudioClip, AudioListener, echo and distortion filters (plain state; nothing is heard).
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	/// <summary>A clip: placeholders from Resources have length 0; AudioClip.Create gives samples / frequency seconds.</summary>
	public class AudioClip : Object
	{
		float[] m_data = new float[0];
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public bool isReadyToPlay => true;
		public bool GetData(float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length; i++) { int j = offsetSamples * channels + i; data[i] = j < m_data.Length ? m_data[j] : 0f; }
			return true;
		}
		public bool SetData(float[] data, int offsetSamples)
		{
			int need = offsetSamples * channels + data.Length;
			if (m_data.Length < need) Array.Resize(ref m_data, need);
			Array.Copy(data, 0, m_data, offsetSamples * channels, data.Length);
			return true;
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_data = new float[Math.Max(0, lengthSamples * channels)] };
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return Create(name, lengthSamples, channels, frequency, stream); }
	}

	/// <summary>isPlaying is true from Play until the clip's length has passed (forever when looping), false after Stop or Pause.</summary>
	public class AudioSource : Behaviour
	{
		AudioClip m_clip;
		[NonSerialized] bool m_playing, m_paused;
		[NonSerialized] float m_delay, m_oneShotLeft;
		[NonSerialized] bool m_awakePlayed;
		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int priority { get; set; } = 128;
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public int timeSamples { get { return m_clip != null ? (int)(time * m_clip.frequency) : 0; } set { time = m_clip != null && m_clip.frequency > 0 ? (float)value / m_clip.frequency : 0f; } }
		public float spatialBlend { get; set; }
		public float panStereo { get; set; }
		public float pan { get { return panStereo; } set { panStereo = value; } }
		public float spread { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool bypassEffects { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool isPlaying => (m_playing && !m_paused) || m_oneShotLeft > 0f;

		internal override void OnAddedInternal() { Engine.s_tickers.Add(this); }
		internal override void OnActivatedInternal()
		{
			if (playOnAwake && !m_awakePlayed && m_clip != null && enabled) { m_awakePlayed = true; Play(); }
		}
		internal override void OnDeactivatedInternal() { Stop(); m_awakePlayed = false; }

		public void Play() { m_playing = true; m_paused = false; m_delay = 0f; time = 0f; }
		public void Play(ulong delay) { Play(); m_delay = m_clip != null && m_clip.frequency > 0 ? delay / 44100f : 0f; }
		public void PlayDelayed(float delay) { Play(); m_delay = Math.Max(0f, delay); }
		public void Stop() { m_playing = false; m_paused = false; m_oneShotLeft = 0f; time = 0f; }
		public void Pause() { if (m_playing) m_paused = true; }
		public void UnPause() { m_paused = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			m_oneShotLeft = Math.Max(m_oneShotLeft, clip.length > 0f ? clip.length : Time.deltaTime > 0f ? 1e-6f : 0f);
		}
		/// <summary>
		/// Does nothing in this stub and creates no object. Unity instead makes a temporary object
		/// with an AudioSource at that position, plays the clip, and destroys the object once the
		/// clip has finished.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

		internal override void TickInternal(float dt)
		{
			if (m_oneShotLeft > 0f) m_oneShotLeft = Math.Max(0f, m_oneShotLeft - dt);
			if (!m_playing || m_paused || !enabled) return;
			if (m_delay > 0f) { m_delay -= dt; return; }
			time += dt * Math.Abs(pitch);
			float len = m_clip != null ? m_clip.length : 0f;
			if (time >= len)
			{
				if (loop && len > 0f) time %= len;
				else if (!loop) { m_playing = false; time = 0f; }
			}
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioEchoFilter : Behaviour
	{
		public float delay { get; set; } = 500f;
		public float decayRatio { get; set; } = 0.5f;
		public float wetMix { get; set; } = 1f;
		public float dryMix { get; set; } = 1f;
	}

	public class AudioDistortionFilter : Behaviour
	{
		public float distortionLevel { get; set; } = 0.5f;
	}
}
