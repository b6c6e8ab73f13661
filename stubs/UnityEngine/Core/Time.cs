// Stand-in for Unity's UnityEngine.Time (engine stand-in; see README): the clock advances only in EngineHost.Step.
namespace UnityEngine {
	public class Time {
		internal static float s_time;
		internal static float s_unscaledTime;
		internal static float s_deltaTime;
		internal static float s_unscaledDeltaTime;
		internal static float s_smoothDeltaTime;
		internal static float s_timeScale = 1f;
		internal static int s_frameCount;

		public static float time { get { return s_time; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float smoothDeltaTime { get { return s_smoothDeltaTime; } }
		public static int frameCount { get { return s_frameCount; } }

		public static float timeScale {
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float deltaTime) {
			s_frameCount++;
			s_unscaledDeltaTime = deltaTime;
			s_deltaTime = deltaTime * s_timeScale;
			s_time += s_deltaTime;
			s_unscaledTime += deltaTime;
			s_smoothDeltaTime = s_frameCount <= 1 ? s_deltaTime : s_smoothDeltaTime + (s_deltaTime - s_smoothDeltaTime) * 0.2f;
		}

		internal static void ResetClock() {
			s_time = 0f;
			s_unscaledTime = 0f;
			s_deltaTime = 0f;
			s_unscaledDeltaTime = 0f;
			s_smoothDeltaTime = 0f;
			s_timeScale = 1f;
			s_frameCount = 0;
		}
	}
}
