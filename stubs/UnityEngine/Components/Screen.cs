// Stand-in for Unity's UnityEngine.Screen and SleepTimeout (engine stand-in; see README): a 1280x720 screen that keeps its sleep setting.
namespace UnityEngine {
	public sealed class Screen {
		private static int m_sleepTimeout = SleepTimeout.SystemSetting;

		public static int width {
			get { return 1280; }
		}

		public static int height {
			get { return 720; }
		}

		public static int sleepTimeout {
			get { return m_sleepTimeout; }
			set { m_sleepTimeout = value; }
		}
	}

	public sealed class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
