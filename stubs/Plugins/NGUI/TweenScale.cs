// Stand-in for NGUI's TweenScale (plug-in stand-in; see README).
using UnityEngine;

// Tweens transform.localScale from `from` to `to`.
public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value {
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		value = from * (1f - factor) + to * factor;
	}
}
