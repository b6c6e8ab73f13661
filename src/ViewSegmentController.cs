using System.Collections.Generic;

/// <summary>
/// A panel inside a root screen (ready, result, match ...), not on the manager's stack. The root
/// shows it with CreateContents(intent, callback); the panel closes itself with HideContents,
/// which hands IntentReturn to that callback.
/// </summary>
public class ViewSegmentController : ViewController
{
	/// <summary>
	/// Stores the intent and the callback, clears the last result and shows the panel.
	/// </summary>
	public virtual void CreateContents(Dictionary<string, object> intent, OnIntentCallBack intentCallBack)
	{
		Intent = intent;
		IntentReturn = null;
		onIntentResultCallBack = intentCallBack;
		RootView.SetActive(true);
	}

	public void CreateContents(Dictionary<string, object> intent)
	{
		CreateContents(intent, null);
	}

	/// <summary>
	/// Hides a shown panel and hands IntentReturn to the callback. A panel already hidden stays
	/// quiet, so a root that hides it again (e.g. on retry) does not get the old result twice.
	/// </summary>
	public override void HideContents()
	{
		if (RootView.activeSelf == false) {
			return;
		}
		RootView.SetActive(false);
		if (onIntentResultCallBack != null) {
			onIntentResultCallBack(IntentReturn);
		}
	}
}
