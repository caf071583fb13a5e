// Stand-in for the Unity engine (UnityEngine) for this project: ParticleSystem (plays for its duration, or until stopped when looping; no particles are drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[System.NonSerialized] bool m_playing, m_paused, m_awakeDone;

		public float duration { get; internal set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1f;
		public float time { get; set; }
		/// <summary>
		/// Always zero in this stub, since no particles exist; Unity counts the live particles.
		/// </summary>
		public int particleCount => 0;
		public bool isPlaying => m_playing && !m_paused;
		public bool isPaused => m_paused;
		public bool isStopped => !m_playing && !m_paused;

		internal override void OnAddedInternal() { Engine.s_tickers.Add(this); }
		internal override void OnActivatedInternal()
		{
			if (playOnAwake && !m_awakeDone) { m_awakeDone = true; PlaySelf(); }
		}
		internal override void OnDeactivatedInternal() { StopSelf(true); m_awakeDone = false; }

		IEnumerable<ParticleSystem> Targets(bool withChildren)
		{
			if (!withChildren) return new[] { this };
			return GetComponentsInChildren<ParticleSystem>(true);
		}
		void PlaySelf() { if (!m_paused) time = 0f; m_playing = true; m_paused = false; }
		void StopSelf(bool clear) { m_playing = false; m_paused = false; if (clear) time = 0f; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.PlaySelf(); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem p in Targets(withChildren)) p.StopSelf(stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear);
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) if (p.m_playing) p.m_paused = true; }
		public void Clear() { Clear(true); }
		/// <summary>
		/// Does nothing in this stub; Unity removes the live particles.
		/// </summary>
		public void Clear(bool withChildren) { }
		public bool IsAlive() { return IsAlive(true); }
		/// <summary>
		/// True while the system is playing; Unity also counts particles that are still alive after
		/// emission has ended.
		/// </summary>
		public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) if (p.m_playing) return true; return false; }
		/// <summary>
		/// Ignores count and emits nothing; Unity emits that many particles at once.
		/// </summary>
		public void Emit(int count) { }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		/// <summary>Moves the time on by t and leaves the system paused there.</summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (restart) p.time = 0f;
				p.m_playing = true; p.m_paused = true;
				p.Advance(t);
			}
		}

		/// <summary>A one-shot system ends when its last particle would die (delay + duration + lifetime).</summary>
		void Advance(float dt)
		{
			time += dt * playbackSpeed;
			if (!loop && time >= startDelay + duration + startLifetime) { m_playing = false; m_paused = false; time = Mathf.Min(time, duration); }
			else if (loop && time >= duration) time %= Mathf.Max(duration, 1e-6f);
		}
		internal override void TickInternal(float dt)
		{
			if (m_playing && !m_paused) Advance(dt);
		}
	}
}
