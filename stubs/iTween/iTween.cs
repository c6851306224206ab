// Stand-in for the iTween tweening library: a tween is an iTween component on the tweened object
// whose Update interpolates over the simulated clock (easing is linear for every easetype). At the
// end the exact final value is set and oncomplete (with oncompleteparams) is sent to
// oncompletetarget, by default the tweened object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;   // move, rotate, rotateby, scale, value (rotate and rotateby replace each other)
	Dictionary<string, object> args;
	bool started, done;
	float time, delay, elapsed;
	bool local;
	Vector3 from, to;
	Quaternion fromRot;
	float fromF, toF;
	bool isFloat;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "rotateby", args); }
	public static void RotateBy(GameObject target, Vector3 amount, float time) { RotateBy(target, Hash("amount", amount, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	// Ends every tween on the object where it stands, without callbacks.
	public static void Stop(GameObject target)
	{
		foreach (iTween tw in target.GetComponents<iTween>()) { tw.done = true; Destroy(tw); }
	}

	static string Family(string kind) { return kind == "rotateby" ? "rotate" : kind; }

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (!old.done && Family(old.kind) == Family(kind)) { old.done = true; Destroy(old); }
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) tw.args[e.Key.ToString()] = e.Value;
		// Only time sets the length of a tween: speed is never read, unlike iTween, which can
		// derive the time from it, and looptype is never read either, so every tween runs once
		// where iTween would repeat with loop or pingPong.
		tw.time = tw.Num("time", 1f);
		tw.delay = tw.Num("delay", 0f);
		tw.local = kind == "scale" || Convert.ToBoolean(tw.Arg("islocal") ?? false);
	}

	object Arg(string key) { object v; return args.TryGetValue(key, out v) ? v : null; }

	float Num(string key, float dflt) { object v = Arg(key); return v == null ? dflt : Convert.ToSingle(v); }

	// The target vector: a whole Vector3 under vecKey, else the current value with x/y/z replaced.
	Vector3 Target(string vecKey, Vector3 current)
	{
		if (Arg(vecKey) is Vector3) return (Vector3)Arg(vecKey);
		return new Vector3(Num("x", current.x), Num("y", current.y), Num("z", current.z));
	}

	void Begin()
	{
		Transform t = transform;
		if (kind == "move") { from = local ? t.localPosition : t.position; to = Target("position", from); }
		else if (kind == "rotate") { from = local ? t.localEulerAngles : t.eulerAngles; to = Target("rotation", from); }
		else if (kind == "rotateby") { fromRot = t.localRotation; to = Target("amount", Vector3.zero) * 360f; }
		else if (kind == "scale") { from = t.localScale; to = Target("scale", from); }
		else
		{
			isFloat = !(Arg("from") is Vector3);
			if (isFloat) { fromF = Num("from", 0f); toF = Num("to", 0f); }
			else { from = (Vector3)Arg("from"); to = (Vector3)Arg("to"); }
		}
	}

	void Apply(float f)
	{
		Transform t = transform;
		if (kind == "move") { Vector3 p = Vector3.Lerp(from, to, f); if (local) t.localPosition = p; else t.position = p; }
		else if (kind == "rotate")
		{
			Vector3 e = new Vector3(Mathf.LerpAngle(from.x, to.x, f), Mathf.LerpAngle(from.y, to.y, f), Mathf.LerpAngle(from.z, to.z, f));
			if (f >= 1f) e = to;
			if (local) t.localEulerAngles = e; else t.eulerAngles = e;
		}
		else if (kind == "rotateby") t.localRotation = fromRot * Quaternion.Euler(to * f);
		else if (kind == "scale") t.localScale = Vector3.Lerp(from, to, f);
	}

	void Send(string callback, object param)
	{
		string method = Arg(callback) as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = (Arg(callback + "target") as GameObject) ?? gameObject;
		if (target == null) return;
		if (param == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}

	public void Update()
	{
		if (done) return;
		if (delay > 0f) { delay -= Time.deltaTime; return; }
		// No onstart callback is sent when a tween begins, unlike iTween, which sends onstart to
		// onstarttarget with onstartparams.
		if (!started) { started = true; Begin(); }
		elapsed += Time.deltaTime;
		float f = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(f);
		if (kind == "value") Send("onupdate", isFloat ? (object)Mathf.Lerp(fromF, toF, f) : Vector3.Lerp(from, to, f));
		else Send("onupdate", Arg("onupdateparams"));
		if (f < 1f) return;
		done = true;
		Destroy(this);
		Send("oncomplete", Arg("oncompleteparams"));
	}
}
