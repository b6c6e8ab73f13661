// Stand-in for NGUI's TweenRotation (plug-in stand-in; see README).
using UnityEngine;

// Tweens transform.localRotation through the Euler angles from `from` to `to` (degrees, so a tween to
// 360 turns a full circle).
public class TweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;

	public Quaternion value {
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		value = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}
