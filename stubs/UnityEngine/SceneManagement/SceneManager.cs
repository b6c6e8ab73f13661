// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager and Scene (engine stand-in; see README):
// a scene is the scene list EngineHost.ScenesRoot/<name>.scene, loaded at the end of the frame.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		readonly string m_name;

		internal Scene(string name) {
			m_name = name;
		}

		public string name { get { return m_name; } }
	}

	public class SceneManager {
		struct Request {
			public string m_name;
			public AsyncOperation m_operation;
		}

		static readonly List<Request> s_pending = new List<Request>();
		static string s_activeName;

		public static Scene GetActiveScene() {
			return new Scene(s_activeName);
		}

		static string SceneFile(string sceneName) {
			return Path.Combine(EngineHost.ScenesRoot, sceneName + ".scene");
		}

		static bool CanLoad(string sceneName) {
			if (!string.IsNullOrEmpty(sceneName) && File.Exists(SceneFile(sceneName))) {
				return true;
			}
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}

		// The scene is loaded at the end of the frame.
		public static void LoadScene(string sceneName) {
			if (CanLoad(sceneName)) {
				s_pending.Add(new Request { m_name = sceneName });
			}
		}

		// Done once the scene is built at the end of the frame; null (and an error) for an unknown scene.
		public static AsyncOperation LoadSceneAsync(string sceneName) {
			if (!CanLoad(sceneName)) {
				return null;
			}
			var op = new AsyncOperation();
			s_pending.Add(new Request { m_name = sceneName, m_operation = op });
			return op;
		}
		// At the end of the frame: the last requested scene is loaded.
		internal static void RunPendingLoad() {
			if (s_pending.Count == 0) {
				return;
			}
			Request[] requests = s_pending.ToArray();
			s_pending.Clear();
			LoadNow(requests[requests.Length - 1].m_name);
			foreach (Request r in requests) {
				if (r.m_operation != null) {
					r.m_operation.Complete();
				}
			}
		}

		// Destroys what is not kept across loads, builds the scene, then wakes its active objects (parents first).
		internal static void LoadNow(string sceneName) {
			string file = SceneFile(sceneName);
			if (!File.Exists(file)) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no file " + file);
				return;
			}
			foreach (GameObject root in EngineCore.LiveRoots()) {
				if (!root.m_destroyed && !root.m_dontDestroyOnLoad) {
					EngineCore.DestroyGameObject(root, true);
				}
			}
			EngineCore.Compact();
			s_activeName = sceneName;
			List<GameObject> roots = ViewBuilder.BuildScene(file);
			foreach (GameObject root in roots) {
				EngineCore.MakeLiveTree(root);
			}
			foreach (GameObject root in roots) {
				EngineCore.Activated(root);
			}
		}

		internal static void ResetScenes() {
			s_pending.Clear();
			s_activeName = null;
		}
	}
}
