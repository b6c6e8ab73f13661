// Stand-in for Unity's UnityEngine.Camera (engine stand-in; see README): nothing is drawn; it keeps its settings and maps points as a plain orthographic camera at its position.

namespace UnityEngine {
	public class Camera : Behaviour {
		// Half the view height in world units (NGUI's UI cameras use 1).
		private const float m_halfHeight = 1f;

		[SerializeField] private int m_cullingMask = -1;

		/// <summary>The first enabled, active camera tagged MainCamera, else the first enabled, active camera.</summary>
		public static Camera main {
			get {
				Camera first = null;
				foreach (GameObject go in EngineHost.AllObjects) {
					if (go == null || !go.activeInHierarchy) {
						continue;
					}
					Camera camera = go.GetComponent<Camera>();
					if (camera == null || !camera.enabled) {
						continue;
					}
					if (go.tag == "MainCamera") {
						return camera;
					}
					if (first == null) {
						first = camera;
					}
				}
				return first;
			}
		}

		public int cullingMask {
			get { return m_cullingMask; }
			set { m_cullingMask = value; }
		}

		private float Aspect {
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		/// <summary>Viewport (0..1, 0..1, distance) of a world point.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 eye = transform.position;
			return new Vector3(0.5f + (position.x - eye.x) / (2f * m_halfHeight * Aspect),
			                   0.5f + (position.y - eye.y) / (2f * m_halfHeight),
			                   position.z - eye.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (position.x - 0.5f) * 2f * m_halfHeight * Aspect,
			                   eye.y + (position.y - 0.5f) * 2f * m_halfHeight,
			                   eye.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float width = Screen.width > 0 ? Screen.width : 1;
			float height = Screen.height > 0 ? Screen.height : 1;
			return ViewportToWorldPoint(new Vector3(position.x / width, position.y / height, position.z));
		}

		/// <summary>A ray from the screen point on the camera's plane, straight ahead (+z).</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
		}
	}
}
