// Stand-in for the iTween tweening plug-in (plug-in stand-in; see README).
using System;
using System.Collections;
using UnityEngine;

// Each call adds an iTween component to the target; it waits `delay`, takes the start value, then
// moves the value to the target over `time` seconds with the ease (frames of the engine; unscaled
// time with `ignoretimescale`). Hashtable keys read: time, delay, easetype, looptype, ignoretimescale,
// position/rotation/scale (Vector3 or Transform), amount, x, y, z, islocal, space, looktarget,
// oncomplete, oncompletetarget, oncompleteparams (unknown keys are ignored). Looptype none: at the end
// the exact final value is applied, oncomplete is sent (SendMessage) to oncompletetarget or the target
// with oncompleteparams, and the component destroys itself; loop and pingPong keep running. A tween that
// starts stops the running tweens of the same kind on the object. Disabling the component stops it.
public class iTween : MonoBehaviour {
	public enum EaseType {
		linear,
		easeOutExpo,
		easeInOutExpo,
		easeOutBack,
		easeOutBounce,
		easeOutElastic,
	}

	public enum LoopType {
		none,
		loop,
		pingPong,
	}

	enum Kind {
		MoveTo,
		MoveBy,
		ScaleTo,
		RotateTo,
		RotateBy,
		ShakePosition,
		ShakeRotation,
	}

	const float Margin = 1e-5f;

	Kind m_kind;
	Hashtable m_args;
	float m_time = 1f;
	float m_delay;
	EaseType m_ease = EaseType.easeOutExpo;
	LoopType m_loop = LoopType.none;
	bool m_ignoreTimeScale;
	bool m_local;
	Space m_space = Space.Self;

	bool m_configured;
	bool m_begun;
	bool m_done;
	float m_percentage;
	float m_direction = 1f;
	Vector3 m_start;
	Vector3 m_end;
	Vector3 m_applied;

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, args, Kind.MoveTo);
	}

	public static void MoveBy(GameObject target, Hashtable args) {
		Launch(target, args, Kind.MoveBy);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, args, Kind.ScaleTo);
	}

	public static void RotateTo(GameObject target, Hashtable args) {
		Launch(target, args, Kind.RotateTo);
	}

	public static void RotateBy(GameObject target, Hashtable args) {
		Launch(target, args, Kind.RotateBy);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time) {
		Hashtable args = new Hashtable();
		args["amount"] = amount;
		args["time"] = time;
		Launch(target, args, Kind.ShakePosition);
	}

	public static void ShakeRotation(GameObject target, Vector3 amount, float time) {
		Hashtable args = new Hashtable();
		args["amount"] = amount;
		args["time"] = time;
		Launch(target, args, Kind.ShakeRotation);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind) {
		if (target == null) {
			return;
		}
		Hashtable copy = new Hashtable();
		if (args != null) {
			foreach (DictionaryEntry e in args) {
				copy[e.Key.ToString().ToLowerInvariant()] = e.Value;
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Configure(copy, kind);
	}

	void Configure(Hashtable args, Kind kind) {
		m_args = args;
		m_kind = kind;
		m_time = Math.Max(0f, GetFloat("time", 1f));
		m_delay = Math.Max(0f, GetFloat("delay", 0f));
		if (args["easetype"] is EaseType) {
			m_ease = (EaseType)args["easetype"];
		}
		if (args["looptype"] is LoopType) {
			m_loop = (LoopType)args["looptype"];
		}
		m_ignoreTimeScale = args["ignoretimescale"] != null && Convert.ToBoolean(args["ignoretimescale"]);
		m_local = args["islocal"] != null && Convert.ToBoolean(args["islocal"]);
		if (args["space"] is Space) {
			m_space = (Space)args["space"];
		}
		m_configured = true;
	}

	void Start() {
		if (m_configured && !m_begun && m_delay <= 0f) {
			Begin();
		}
	}

	void Update() {
		if (!m_configured || m_done) {
			return;
		}
		float delta = m_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_begun) {
			m_delay -= delta;
			if (m_delay > 0f) {
				return;
			}
			delta = -m_delay;
			m_delay = 0f;
			Begin();
		}
		Step(delta);
	}

	void Begin() {
		m_begun = true;
		StopOthersOfSameKind();
		Transform t = transform;
		m_applied = Vector3.zero;
		switch (m_kind) {
		case Kind.MoveTo:
			m_start = m_local ? t.localPosition : t.position;
			m_end = TargetVector("position", m_start, true);
			break;
		case Kind.ScaleTo:
			m_start = t.localScale;
			m_end = TargetVector("scale", m_start, false);
			break;
		case Kind.RotateTo:
			m_start = m_local ? t.localEulerAngles : t.eulerAngles;
			m_end = TargetVector("rotation", m_start, false);
			// The short way round on each axis.
			m_end = new Vector3(
				m_start.x + Mathf.DeltaAngle(m_start.x, m_end.x),
				m_start.y + Mathf.DeltaAngle(m_start.y, m_end.y),
				m_start.z + Mathf.DeltaAngle(m_start.z, m_end.z));
			break;
		case Kind.MoveBy:
			m_start = Vector3.zero;
			m_end = Amount();
			break;
		case Kind.RotateBy:
			// RotateBy amounts are in whole turns.
			m_start = Vector3.zero;
			m_end = Amount() * 360f;
			break;
		case Kind.ShakePosition:
			m_start = m_local ? t.localPosition : t.position;
			m_end = Amount();
			break;
		case Kind.ShakeRotation:
			m_start = t.localEulerAngles;
			m_end = Amount();
			break;
		}
	}

	void Step(float delta) {
		m_percentage += m_direction * (m_time > 0f ? delta / m_time : 1f);
		bool ended = false;
		// (The small margin absorbs float sums, so 30 frames of 1/30 s end a 1 s tween.)
		if (m_loop == LoopType.none) {
			if (m_percentage >= 1f - Margin) {
				m_percentage = 1f;
				ended = true;
			}
		} else if (m_loop == LoopType.loop) {
			if (m_percentage >= 1f) {
				// Start the move over from its start.
				Apply(1f, true);
				m_percentage -= Mathf.Floor(m_percentage);
				Restart();
			}
		} else {
			while (m_percentage > 1f || m_percentage < 0f) {
				if (m_percentage > 1f) {
					m_percentage = 2f - m_percentage;
				} else {
					m_percentage = -m_percentage;
				}
				m_direction = -m_direction;
			}
		}

		if (ended) {
			Apply(1f, true);
			Complete();
		} else {
			Apply(m_percentage, false);
		}
	}

	// The By kinds take back what they moved, so the next round repeats the same move.
	void Restart() {
		if (m_kind == Kind.MoveBy) {
			Translate(-m_applied);
		} else if (m_kind == Kind.RotateBy) {
			Rotate(-m_applied);
		}
		m_applied = Vector3.zero;
	}

	void Apply(float percentage, bool exact) {
		Transform t = transform;
		float e = exact ? 1f : Ease(m_ease, percentage);
		Vector3 value = m_start + (m_end - m_start) * e;
		switch (m_kind) {
		case Kind.MoveTo:
			if (m_local) {
				t.localPosition = value;
			} else {
				t.position = value;
			}
			break;
		case Kind.ScaleTo:
			t.localScale = value;
			break;
		case Kind.RotateTo:
			if (m_local) {
				t.localEulerAngles = value;
			} else {
				t.eulerAngles = value;
			}
			break;
		case Kind.MoveBy:
			Translate(value - m_applied);
			m_applied = value;
			break;
		case Kind.RotateBy:
			Rotate(value - m_applied);
			m_applied = value;
			break;
		case Kind.ShakePosition: {
				Vector3 pos = exact ? m_start : m_start + RandomOffset(1f - percentage);
				if (m_local) {
					t.localPosition = pos;
				} else {
					t.position = pos;
				}
				break;
			}
		case Kind.ShakeRotation:
			t.localEulerAngles = exact ? m_start : m_start + RandomOffset(1f - percentage);
			break;
		}
		LookAtTarget();
	}

	Vector3 RandomOffset(float strength) {
		return new Vector3(
			UnityEngine.Random.Range(-m_end.x, m_end.x) * strength,
			UnityEngine.Random.Range(-m_end.y, m_end.y) * strength,
			UnityEngine.Random.Range(-m_end.z, m_end.z) * strength);
	}

	void Translate(Vector3 delta) {
		Transform t = transform;
		t.position = t.position + (m_space == Space.Self ? t.rotation * delta : delta);
	}

	void Rotate(Vector3 euler) {
		Transform t = transform;
		Quaternion q = Quaternion.Euler(euler);
		if (m_space == Space.Self) {
			t.localRotation = t.localRotation * q;
		} else {
			t.rotation = q * t.rotation;
		}
	}

	void LookAtTarget() {
		if (m_kind != Kind.MoveTo && m_kind != Kind.MoveBy) {
			return;
		}
		object look = m_args["looktarget"];
		Transform lookTransform = look as Transform;
		if (lookTransform != null) {
			transform.LookAt(lookTransform);
		} else if (look is Vector3) {
			transform.LookAt((Vector3)look);
		}
	}

	void Complete() {
		m_done = true;
		object method = m_args["oncomplete"];
		if (method != null) {
			GameObject receiver = m_args["oncompletetarget"] as GameObject;
			if (receiver == null) {
				receiver = gameObject;
			}
			object param = m_args["oncompleteparams"];
			if (param != null) {
				receiver.SendMessage(method.ToString(), param);
			} else {
				receiver.SendMessage(method.ToString());
			}
		}
		enabled = false;
		Destroy(this);
	}

	void StopOthersOfSameKind() {
		iTween[] tweens = GetComponents<iTween>();
		for (int i = 0; i < tweens.Length; i++) {
			iTween other = tweens[i];
			if (other != this && other.m_begun && !other.m_done && other.m_kind == m_kind) {
				other.m_done = true;
				other.enabled = false;
				Destroy(other);
			}
		}
	}

	float GetFloat(string key, float fallback) {
		object v = m_args[key];
		return v != null ? Convert.ToSingle(v) : fallback;
	}

	// The key's Vector3 (or the Transform's position / euler angles / scale), with x, y, z overriding
	// single axes; axes not given keep `current`.
	Vector3 TargetVector(string key, Vector3 current, bool isPosition) {
		Vector3 v = current;
		object given = m_args[key];
		Transform tr = given as Transform;
		if (tr != null) {
			if (key == "position") {
				v = m_local ? tr.localPosition : tr.position;
			} else if (key == "rotation") {
				v = m_local ? tr.localEulerAngles : tr.eulerAngles;
			} else {
				v = tr.localScale;
			}
		} else if (given is Vector3) {
			v = (Vector3)given;
		}
		return WithAxes(v);
	}

	Vector3 Amount() {
		return WithAxes(m_args["amount"] is Vector3 ? (Vector3)m_args["amount"] : Vector3.zero);
	}

	// v with the axes the keys x, y, z give.
	Vector3 WithAxes(Vector3 v) {
		v.x = GetFloat("x", v.x);
		v.y = GetFloat("y", v.y);
		v.z = GetFloat("z", v.z);
		return v;
	}

	static float Ease(EaseType ease, float t) {
		switch (ease) {
		case EaseType.linear:
			return t;
		case EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.easeInOutExpo:
			if (t <= 0f) {
				return 0f;
			}
			if (t >= 1f) {
				return 1f;
			}
			return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
		case EaseType.easeOutBack: {
				const float s = 1.70158f;
				float u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			}
		case EaseType.easeOutBounce:
			return UITweener.Bounce(t);
		case EaseType.easeOutElastic:
			if (t <= 0f) {
				return 0f;
			}
			if (t >= 1f) {
				return 1f;
			}
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		default:
			return t;
		}
	}
}
