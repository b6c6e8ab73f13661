// Stand-in for Unity's legacy UnityEngine.Animation, AnimationState, TrackedReference and WrapMode (engine stand-in; see README): nothing moves; each named state keeps its clock (game time x speed) so IsPlaying and normalizedTime read as in Unity.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public enum WrapMode {
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	public class TrackedReference {
	}

	public class Animation : Behaviour {
		// The states of each Animation, kept outside the component so that a copy made by Instantiate
		// starts with its own (Unity does not copy runtime state).
		private static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> s_states = new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();

		private Dictionary<string, AnimationState> m_states {
			get { return s_states.GetValue(this, owner => new Dictionary<string, AnimationState>()); }
		}

		/// <summary>The state of that name; made on demand with a 1 s clip of the same name (missing art).</summary>
		public AnimationState this[string name] {
			get {
				AnimationState state;
				if (!m_states.TryGetValue(name, out state)) {
					state = new AnimationState(name);
					m_states.Add(name, state);
				}
				return state;
			}
		}

		/// <summary>Plays the clip and stops every other; an already playing clip is not rewound.</summary>
		public bool Play(string animation) {
			AnimationState target = this[animation];
			foreach (AnimationState state in m_states.Values) {
				if (state != target) {
					state.Stop();
				}
			}
			target.Start();
			return true;
		}

		/// <summary>Fading is not drawn, so a cross-fade is a Play.</summary>
		public void CrossFade(string animation) {
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength) {
			Play(animation);
		}

		/// <summary>Starts the clip next to the ones playing (they keep playing).</summary>
		public void Blend(string animation) {
			this[animation].Start();
		}

		public bool IsPlaying(string name) {
			AnimationState state;
			return m_states.TryGetValue(name, out state) && state.IsPlaying;
		}
	}

	public class AnimationState : TrackedReference {
		private readonly AnimationClip m_clip;
		private WrapMode m_wrapMode = WrapMode.Default;
		private float m_speed = 1f;
		private bool m_playing;
		// Clip time (seconds) at the game time m_sampledAt.
		private float m_time;
		private float m_sampledAt;

		internal AnimationState(string name) {
			m_clip = new AnimationClip();
			m_clip.name = name;
		}

		public AnimationClip clip {
			get { return m_clip; }
		}

		public float length {
			get { return m_clip.length; }
		}

		/// <summary>WrapMode.Default reads the clip's wrap mode (Once if that is Default too).</summary>
		public WrapMode wrapMode {
			get { return m_wrapMode; }
			set { m_wrapMode = value; }
		}

		public float speed {
			get { return m_speed; }
			set {
				Advance();
				m_speed = value;
			}
		}

		public float time {
			get {
				Advance();
				return m_time;
			}
			set {
				Advance();
				m_time = value;
			}
		}

		public float normalizedTime {
			get {
				float clipLength = length;
				return clipLength > 0f ? time / clipLength : 0f;
			}
			set { time = value * length; }
		}

		internal bool IsPlaying {
			get {
				Advance();
				return m_playing;
			}
		}

		internal void Start() {
			Advance();
			if (!m_playing) {
				m_playing = true;
				m_sampledAt = Time.time;
			}
		}

		internal void Stop() {
			m_playing = false;
			m_time = 0f;
		}

		private bool Loops {
			get {
				WrapMode mode = m_wrapMode != WrapMode.Default ? m_wrapMode : m_clip.wrapMode;
				return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever;
			}
		}

		// Moves the clip time on to the current game time; a clip that does not loop stops (and
		// rewinds) when it runs past its end.
		private void Advance() {
			float now = Time.time;
			if (!m_playing) {
				m_sampledAt = now;
				return;
			}
			m_time += (now - m_sampledAt) * m_speed;
			m_sampledAt = now;
			if (!Loops && (m_time >= length || (m_speed < 0f && m_time <= 0f))) {
				Stop();
			}
		}
	}

	public class AnimationClip : Object {
		private readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
		private WrapMode m_wrapMode = WrapMode.Default;
		private float m_length = 1f;

		public AnimationClip() {
		}

		public WrapMode wrapMode {
			get { return m_wrapMode; }
			set { m_wrapMode = value; }
		}

		/// <summary>Seconds; a blank clip (missing art) lasts 1 s.</summary>
		public float length {
			get { return m_length; }
		}

		/// <summary>Kept with the clip; nothing is animated, so the events are not sent.</summary>
		public void AddEvent(AnimationEvent evt) {
			m_events.Add(evt);
		}
	}

	public class AnimationEvent {
		public AnimationEvent() {
		}

		public float time { get; set; }
		public string functionName { get; set; }
	}
}
