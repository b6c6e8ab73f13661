// Stand-in for Unity's UnityEngine.AudioClip and AudioSource (engine stand-in; see README): no sound is made; a source keeps its clip and settings and reads as playing for the clip's length.
namespace UnityEngine {
	public class AudioClip : Object {
		private float m_length = 1f;

		/// <summary>Seconds; a blank clip (missing sound) lasts 1 s.</summary>
		public float length {
			get { return m_length; }
		}

		public bool UnloadAudioData() {
			return true;
		}
	}

	public class AudioSource : Behaviour {
		[SerializeField] private AudioClip m_clip;
		[SerializeField] private bool m_loop;
		private bool m_playing;
		// Game-clock times at which the clip started by Play and the latest one-shot end.
		private float m_playStarted;
		private float m_oneShotEnds = float.NegativeInfinity;

		public AudioClip clip {
			get { return m_clip; }
			set { m_clip = value; }
		}

		/// <summary>True while the clip started by Play, or a one-shot, has not run its length (a looping clip until Stop).</summary>
		public bool isPlaying {
			get {
				if (!enabled || !gameObject.activeInHierarchy) {
					return false;
				}
				float now = Now;
				if (m_playing) {
					if (m_clip == null) {
						m_playing = false;
					} else if (m_loop || now < m_playStarted + m_clip.length) {
						return true;
					} else {
						m_playing = false;
					}
				}
				return now < m_oneShotEnds;
			}
		}

		/// <summary>Starts the clip from its beginning; without a clip nothing plays.</summary>
		public void Play() {
			if (m_clip == null || !enabled || !gameObject.activeInHierarchy) {
				m_playing = false;
				return;
			}
			m_playing = true;
			m_playStarted = Now;
		}

		/// <summary>Stops the clip and the one-shots.</summary>
		public void Stop() {
			m_playing = false;
			m_oneShotEnds = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip) {
			if (clip == null || !enabled || !gameObject.activeInHierarchy) {
				return;
			}
			m_oneShotEnds = Mathf.Max(m_oneShotEnds, Now + clip.length);
		}

		// Sound runs in real time, whatever Time.timeScale is.
		private static float Now {
			get { return Time.unscaledTime; }
		}
	}
}
