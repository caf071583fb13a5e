// Stand-in for the Unity engine (UnityEngine) for this project: Animation, AnimationState, AnimationClip, AnimationCurve, Animator (states advance in time; nothing is posed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0; }
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
		public int tangentMode { get; set; }
	}

	/// <summary>Hermite curve through its keys, as Unity evaluates it (tangents in value per second).</summary>
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_keys = new List<Keyframe>();
		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return m_keys.ToArray(); }
			set { m_keys = new List<Keyframe>(value ?? new Keyframe[0]); m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public int length => m_keys.Count;
		public Keyframe this[int index] => m_keys[index];

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key)
		{
			foreach (Keyframe k in m_keys) if (k.time == key.time) return -1;
			int i = 0;
			while (i < m_keys.Count && m_keys[i].time < key.time) i++;
			m_keys.Insert(i, key);
			return i;
		}
		public int MoveKey(int index, Keyframe key) { m_keys.RemoveAt(index); return AddKey(key); }
		public void RemoveKey(int index) { m_keys.RemoveAt(index); }
		public void SmoothTangents(int index, float weight)
		{
			if (index <= 0 || index >= m_keys.Count - 1) return;
			Keyframe a = m_keys[index - 1], b = m_keys[index + 1], k = m_keys[index];
			float t = (b.value - a.value) / (b.time - a.time);
			k.inTangent = k.outTangent = t;
			m_keys[index] = k;
		}

		public float Evaluate(float time)
		{
			int n = m_keys.Count;
			if (n == 0) return 0f;
			if (n == 1) return m_keys[0].value;
			float t0 = m_keys[0].time, t1 = m_keys[n - 1].time, span = t1 - t0;
			if (time < t0) time = Wrap(time, t0, span, preWrapMode);
			else if (time > t1) time = Wrap(time, t0, span, postWrapMode);
			if (time <= t0) return m_keys[0].value;
			if (time >= t1) return m_keys[n - 1].value;
			int i = 1;
			while (i < n - 1 && m_keys[i].time < time) i++;
			Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
		static float Wrap(float time, float t0, float span, WrapMode mode)
		{
			if (span <= 0f) return t0;
			if (mode == WrapMode.Loop) return t0 + Mathf.Repeat(time - t0, span);
			if (mode == WrapMode.PingPong) return t0 + Mathf.PingPong(time - t0, span);
			return time;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
		public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
		{
			return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
		}
	}

	/// <summary>A clip: length 0 unless made from data (placeholders from Resources are empty).</summary>
	public class AnimationClip : Object
	{
		internal float m_length;
		public float length => m_length;
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
		public bool empty => m_length <= 0f;
		public bool isLooping => wrapMode == WrapMode.Loop;
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (curve != null && curve.length > 0) m_length = Mathf.Max(m_length, curve[curve.length - 1].time);
		}
		public void ClearCurves() { m_length = 0f; }
		/// <summary>
		/// Empty here, so the GameObject is never posed, unlike Unity, which samples the clip at
		/// that time onto the object's animated properties.
		/// </summary>
		public void SampleAnimation(GameObject go, float time) { }
	}

	public class AnimationState
	{
		internal Animation m_owner;
		internal float m_time, m_lastTime;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length => clip != null ? clip.length : 0f;
		public float time { get { return m_time; } set { m_time = value; m_lastTime = value; } }
		public float normalizedTime { get { return length > 0f ? m_time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
	}

	/// <summary>Legacy animation: playing states advance with the frame time and stop at the clip's end unless looping.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }

		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); }
		}

		internal override void OnAddedInternal() { Engine.s_tickers.Add(this); }
		internal override void OnActivatedInternal() { if (playAutomatically && m_clip != null && enabled) Play(); }
		internal override void OnDeactivatedInternal() { Stop(); }

		AnimationState GetState(string n)
		{
			foreach (AnimationState s in m_states) if (s.name == n) return s;
			return null;
		}
		public AnimationState this[string name] => GetState(name);
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
		public int GetClipCount() { return m_states.Count; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState s = GetState(newName);
			if (s == null) { s = new AnimationState { m_owner = this, name = newName }; m_states.Add(s); }
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
		}
		/// <summary>
		/// The frame range is ignored and the whole clip is registered under the new name, where
		/// Unity builds a new clip from only frames firstFrame to lastFrame.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }
		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { return GetState(name)?.clip; }

		public bool isPlaying { get { foreach (AnimationState s in m_states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = GetState(name); return s != null && s.enabled; }

		public bool Play() { return m_clip != null && Play(m_clip.name, PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return m_clip != null && Play(m_clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = GetState(animation);
			if (s == null || gameObject == null || !gameObject.activeInHierarchy) return false;
			foreach (AnimationState o in m_states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0f; }
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}
		/// <summary>
		/// Switches at once with no fade, where Unity fades the named state in and the others out
		/// over fadeLength.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		/// <summary>
		/// Sets the weight at once and ignores fadeLength, where Unity moves the weight toward
		/// targetWeight over that time.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = GetState(animation);
			if (s == null) return;
			if (!s.enabled) s.time = 0f;
			s.enabled = true; s.weight = targetWeight;
		}
		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			if (queue == QueueMode.PlayNow || !isPlaying) { Play(animation, mode); return GetState(animation); }
			AnimationState s = GetState(animation);
			if (s != null) m_queue.Add((animation, mode));
			return s;
		}
		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue, mode); }
		readonly List<(string name, PlayMode mode)> m_queue = new List<(string, PlayMode)>();

		public void Stop() { foreach (AnimationState s in m_states) { s.enabled = false; s.time = 0f; } m_queue.Clear(); }
		public void Stop(string name) { AnimationState s = GetState(name); if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in m_states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = GetState(name); if (s != null) s.time = 0f; }
		/// <summary>
		/// Does nothing here; Unity applies the current state of every playing animation to the
		/// object immediately.
		/// </summary>
		public void Sample() { }
		public void SyncLayer(int layer) { }

		internal override void TickInternal(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.enabled) continue;
				s.m_time += dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
				if ((s.speed >= 0f && s.m_time >= s.length) || (s.speed < 0f && s.m_time <= 0f))
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			if (m_queue.Count > 0 && !isPlaying)
			{
				var next = m_queue[0];
				m_queue.RemoveAt(0);
				Play(next.name, next.mode);
			}
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClip this[string name] { get { return m_overrides.TryGetValue(name, out AnimationClip c) ? c : null; } set { m_overrides[name] = value; } }
		public AnimationClip this[AnimationClip clip] { get { return clip != null ? this[clip.name] : null; } set { if (clip != null) this[clip.name] = value; } }
	}

	public struct AnimatorStateInfo
	{
		internal int m_name, m_path, m_tag;
		internal float m_normalizedTime, m_length, m_speed;
		internal bool m_loop;
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_name || h == m_path; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_tag; }
		public int fullPathHash => m_path;
		public int nameHash => m_path;
		public int shortNameHash => m_name;
		public int tagHash => m_tag;
		public float normalizedTime => m_normalizedTime;
		public float length => m_length;
		public float speed => m_speed;
		/// <summary>
		/// Always 1 here; Unity reports the value of the state's speed multiplier parameter.
		/// </summary>
		public float speedMultiplier => 1f;
		public bool loop => m_loop;
	}

	/// <summary>
	/// Keeps its parameters, and per layer the state last played; a state lasts one second (no clips here),
	/// its normalizedTime grows with the frame time times speed. A state whose clip carries an event (the views
	/// table declares it, View.ClipEvent) calls the event's method as the player does (SendMessage) once it has
	/// played that many frames.
	/// </summary>
	public class Animator : Behaviour
	{
		sealed class LayerState { public string name = ""; public int hash; public float time; public float weight = 1f; public float played; public int fired; }

		/// <summary>A clip event: after that many frames (30 a second) of the state, while the int parameter has
		/// that value (when one is named); the state's time holds while its loop bool (when named) is true.</summary>
		internal struct ClipEvent { public string state, method, param, loop; public int frames, value; }
		internal List<ClipEvent> m_events = new List<ClipEvent>();
		readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
		readonly Dictionary<int, LayerState> m_layers = new Dictionary<int, LayerState>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool isInitialized => gameObject != null && gameObject.activeInHierarchy;
		public int layerCount => Math.Max(1, m_layers.Count);
		public bool logWarnings { get; set; } = true;
		public bool fireEvents { get; set; } = true;

		internal override void OnAddedInternal() { Engine.s_tickers.Add(this); }

		/// <summary>CRC-32 of the UTF-8 text, as a signed int.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return (int)(crc ^ 0xFFFFFFFFu);
		}

		LayerState Layer(int layer)
		{
			if (layer < 0) layer = 0;
			if (!m_layers.TryGetValue(layer, out LayerState s)) { s = new LayerState(); m_layers[layer] = s; }
			return s;
		}

		public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_params[id] = true; }
		public void ResetTrigger(string name) { m_params[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_params[id] = false; }
		public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_params[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return m_params.TryGetValue(id, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { m_params[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_params[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return m_params.TryGetValue(id, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_params[id] = value; }
		/// <summary>
		/// The damping arguments are ignored and the value is set at once, where Unity moves the
		/// parameter toward the value over dampTime.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return m_params.TryGetValue(id, out object v) && v is float f ? f : 0f; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			LayerState s = Layer(layer);
			string shortName = stateName ?? "";
			int dot = shortName.LastIndexOf('.');
			if (dot >= 0) shortName = shortName.Substring(dot + 1);
			bool same = s.name == shortName;
			s.name = shortName;
			s.hash = StringToHash(shortName);
			if (!float.IsNegativeInfinity(normalizedTime)) s.time = normalizedTime;
			else if (!same) s.time = 0f;
			if (!same || !float.IsNegativeInfinity(normalizedTime)) { s.played = 0f; s.fired = 0; }	// played (again): its events come again
		}
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			LayerState s = Layer(layer);
			bool same = s.hash == stateNameHash;
			if (!same) s.name = null;
			s.hash = stateNameHash;
			if (!float.IsNegativeInfinity(normalizedTime)) s.time = normalizedTime;
			else if (!same) s.time = 0f;
		}
		/// <summary>
		/// No transition runs: the state starts at once, unlike Unity, which blends from the
		/// current state into the new one over the transition.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateNameHash, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, fixedTime); }
		/// <summary>
		/// Answers true for any state id, where Unity returns true only when that layer holds a
		/// state with that id.
		/// </summary>
		public bool HasState(int layerIndex, int stateID) { return true; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState s = Layer(layerIndex);
			return new AnimatorStateInfo
			{
				m_name = s.hash, m_path = s.name != null ? StringToHash(GetLayerName(layerIndex) + "." + s.name) : s.hash,
				m_normalizedTime = s.time, m_length = 1f, m_speed = speed
			};
		}
		/// <summary>
		/// No transition ever runs here, so the next state info is always empty and IsInTransition
		/// always false; Unity reports the target state and true while a transition plays.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
		public bool IsInTransition(int layerIndex) { return false; }
		public string GetLayerName(int layerIndex) { return layerIndex <= 0 ? "Base Layer" : "Layer " + layerIndex; }
		/// <summary>
		/// Only the base layer is found by name, where Unity returns the index of any layer with
		/// that name and -1 only when none has it.
		/// </summary>
		public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
		public float GetLayerWeight(int layerIndex) { return Layer(layerIndex).weight; }
		public void SetLayerWeight(int layerIndex, float weight) { Layer(layerIndex).weight = weight; }
		public void Rebind() { m_layers.Clear(); }
		public void Update(float deltaTime) { Advance(deltaTime); }

		void Advance(float dt)
		{
			foreach (LayerState s in m_layers.Values) s.time += dt * speed;
			if (m_events.Count == 0) return;
			foreach (LayerState s in new List<LayerState>(m_layers.Values))	// an event may play a state on a new layer
			{
				bool held = false;
				foreach (ClipEvent e in m_events) held |= e.state == s.name && e.loop != null && GetBool(e.loop);
				if (!held) s.played += dt * speed;
				for (int i = 0; i < m_events.Count; i++)
				{
					ClipEvent e = m_events[i];
					if (e.state != s.name || (s.fired & 1 << i) != 0 || s.played * 30f < e.frames) continue;
					s.fired |= 1 << i;
					if (fireEvents && (e.param == null || GetInteger(e.param) == e.value)) gameObject.SendMessage(e.method);
				}
			}
		}
		internal override void TickInternal(float dt)
		{
			if (enabled) Advance(dt);
		}
	}
}
