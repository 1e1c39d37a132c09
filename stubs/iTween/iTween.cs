// Stand-in for iTween: Hash, ScaleTo/ScaleFrom, MoveTo/MoveFrom, RotateTo, Stop and the ease curves. Each tween is
// a component on its object, advanced by its own Update with Time.deltaTime.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeOutExpo, easeInOutBack, easeOutBack, easeOutBounce }
	enum Kind { Scale, Move, Rotate }

	Kind kind;
	bool isLocal, begun;
	Vector3 from, to;	// a NaN axis of `to` keeps the value the object has when the tween begins
	float time, delay, elapsed;
	EaseType ease;
	string oncomplete;
	GameObject target;
	object param;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		// A trailing odd argument is dropped silently; iTween logs an error for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, false);
	public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, true);
	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, false);
	public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, true);
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, false);
	public static void Stop(GameObject target) {
		foreach (var c in target.components.ToArray()) if (c is iTween t) t.Remove();
	}

	/// <summary>
	/// Reads only the keys below; keys that iTween itself honours, such as speed, looptype,
	/// onstart, onupdate and ignoretimescale, have no effect here.
	/// </summary>
	static void Launch(GameObject go, Hashtable args, Kind kind, bool isFrom) {
		var t = go.AddComponent<iTween>();
		t.kind = kind;
		t.isLocal = args["islocal"] is bool local && local;
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
		var e = args["easetype"];
		t.ease = e is EaseType et ? et : e is string s ? Enum.Parse<EaseType>(s) : EaseType.easeOutExpo;
		t.oncomplete = args["oncomplete"] as string;
		t.target = args["oncompletetarget"] as GameObject ?? go;
		t.param = args["oncompleteparams"];
		var v = args[kind == Kind.Scale ? "scale" : kind == Kind.Move ? "position" : "rotation"] is Vector3 w ? w : new Vector3(float.NaN, float.NaN, float.NaN);
		if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
		t.to = v;
		if (!isFrom) return;
		t.Begin();
		(t.from, t.to) = (t.to, t.from);
		t.Set(t.from);
	}

	Vector3 Current => kind == Kind.Scale ? transform.localScale : kind == Kind.Rotate ? transform.localEulerAngles : isLocal ? transform.localPosition : transform.position;

	void Set(Vector3 v) {
		if (kind == Kind.Scale) transform.localScale = v;
		else if (kind == Kind.Rotate) transform.localEulerAngles = v;
		else if (isLocal) transform.localPosition = v;
		else transform.position = v;
	}

	// Takes the start value and ends the object's older tweens of the same kind.
	void Begin() {
		begun = true;
		from = Current;
		to = new Vector3(float.IsNaN(to.x) ? from.x : to.x, float.IsNaN(to.y) ? from.y : to.y, float.IsNaN(to.z) ? from.z : to.z);
		foreach (var c in gameObject.components.ToArray())
			if (c is iTween other && other != this && other.begun && other.kind == kind && other.enabled) other.Remove();
	}

	void Remove() { enabled = false; Destroy(this); }

	void Update() {
		if (delay > 0 && (delay -= Time.deltaTime) > 0) return;
		if (!begun) Begin();
		elapsed += Time.deltaTime;
		float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		Set(p >= 1 ? to : from + (to - from) * Ease(ease, p));
		if (p < 1) return;
		Remove();
		if (oncomplete == null) return;
		if (param == null) target.SendMessage(oncomplete);
		else target.SendMessage(oncomplete, param);
	}

	static float Ease(EaseType type, float p) {
		const float s = 1.70158f, s2 = s * 1.525f;
		switch (type) {
		case EaseType.linear: return p;
		case EaseType.easeInQuad: return p * p;
		case EaseType.easeOutQuad: return p * (2 - p);
		case EaseType.easeOutExpo: return 1 - Mathf.Pow(2, -10 * p);
		case EaseType.easeOutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
		case EaseType.easeInOutBack:
			p *= 2;
			if (p < 1) return 0.5f * p * p * ((s2 + 1) * p - s2);
			p -= 2;
			return 0.5f * (p * p * ((s2 + 1) * p + s2) + 2);
		default:
			if (p < 1 / 2.75f) return 7.5625f * p * p;
			if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
			if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
			p -= 2.625f / 2.75f;
			return 7.5625f * p * p + 0.984375f;
		}
	}
}
