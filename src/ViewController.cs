using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every screen. ViewControllerManager stacks screens: it sets Intent (and the result
/// callback) before CreateContents, calls HideContents when another screen is pushed over this
/// one, and on removal calls DestroyContents, then hands IntentReturn to onIntentResultCallBack.
/// </summary>
public class ViewController : MonoBehaviour
{
	public delegate void OnIntentCallBack(Dictionary<string, object> intentReturn);

	/// <summary>
	/// Normal hides the screens below; Transparent leaves them visible behind this one.
	/// </summary>
	public enum RenderType {
		Normal,
		Transparent,
	}

	/// <summary>
	/// Set per prefab (a serialized field, e.g. "RenderTypeInfo = Transparent").
	/// </summary>
	public RenderType RenderTypeInfo = RenderType.Normal;

	/// <summary>
	/// Called by the manager with IntentReturn when the screen is removed.
	/// </summary>
	public OnIntentCallBack onIntentResultCallBack = null;

	private Dictionary<string, object> m_intent = null;
	private Dictionary<string, object> m_intentReturn = null;

	/// <summary>
	/// The input data the screen was opened with.
	/// </summary>
	public Dictionary<string, object> Intent {
		get { return m_intent; }
		set { m_intent = value; }
	}

	/// <summary>
	/// The result handed to the opener's callback and to the screen below.
	/// </summary>
	public Dictionary<string, object> IntentReturn {
		get { return m_intentReturn; }
		set { m_intentReturn = value; }
	}

	/// <summary>
	/// What the screen shows, with its root UIPanel (set per view): the controller's own object, or a
	/// child of it for a root screen that keeps running (and reading Back) while the manager hides it.
	/// </summary>
	public GameObject RootView;

	/// <summary>
	/// Builds or refreshes the screen: on push and whenever it becomes the top screen again.
	/// </summary>
	public virtual void CreateContents()
	{
	}

	/// <summary>
	/// Another screen was pushed over this one.
	/// </summary>
	public virtual void HideContents()
	{
	}

	/// <summary>
	/// The screen is being removed; runs before the result callback.
	/// </summary>
	public virtual void DestroyContents()
	{
	}
}
