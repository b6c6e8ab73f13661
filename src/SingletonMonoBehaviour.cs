using UnityEngine;

/// <summary>
/// One instance of T per app. Instance returns the live instance of T in the scene (one a scene
/// file built, found by FindObjectOfType), or else creates a GameObject named after T with a T
/// on it, kept across scene loads. It does not rely on its own Awake, which subclasses hide.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;

	public static T Instance {
		get {
			// A destroyed instance compares equal to null, so it is looked up or made again.
			if (m_instance == null) {
				m_instance = (T)FindObjectOfType(typeof(T));
				if (m_instance == null) {
					// Built inactive, so the instance is known before its Awake runs and an Awake
					// that reads Instance finds this one instead of making a second.
					GameObject go = new GameObject(typeof(T).Name);
					go.SetActive(false);
					DontDestroyOnLoad(go);
					m_instance = go.AddComponent<T>();
					go.SetActive(true);
				}
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Makes sure the singleton exists; reading Instance to call it has already done that.
	/// </summary>
	public virtual void Init()
	{
	}

	[SerializeField] private bool m_isDebug = false;

	/// <summary>
	/// Verbose logging for this manager: the inspector flag, or the app-wide debug setting.
	/// </summary>
	public bool IsDebug {
		get { return m_isDebug || AppSettings.Instance.IsDebug; }
		set { m_isDebug = value; }
	}
}
