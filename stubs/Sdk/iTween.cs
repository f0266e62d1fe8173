// Stands in for the iTween tween library: each call adds a component that changes the target's transform over frames
// and at the end sends "oncomplete" to "oncompletetarget" (or the target) with "oncompleteparams".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}

	enum Kind { Move, Scale, Rotate, ShakePosition, ShakeScale }

	static readonly System.Random random = new System.Random();

	Kind kind;
	Hashtable args;
	float time;
	float delay;
	bool islocal;
	bool linear;
	float elapsed;
	bool started;
	bool done;
	Vector3 from;
	Vector3 to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakePosition); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakeScale); }

	// A new tween replaces a running one of the same kind on the same object.
	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.kind == kind && !old.done)
				old.Stop();
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = Number(args, "time", 1f);
		tween.delay = Number(args, "delay", 0f);
		tween.islocal = args["islocal"] is bool && (bool)args["islocal"];
		// Only the EaseType value linear is recognized; an easetype given as a name string, which
		// iTween accepts, is ignored here.
		tween.linear = args["easetype"] is EaseType && (EaseType)args["easetype"] == EaseType.linear;
	}

	static float Number(Hashtable args, string key, float defaultValue)
	{
		object v = args[key];
		return v == null ? defaultValue : Convert.ToSingle(v);
	}

	// Starts from current values; "position"/"scale"/"rotation"/"amount" and then "x", "y", "z" name the goal.
	static Vector3 Goal(Hashtable args, string key, Vector3 start)
	{
		Vector3 v = args[key] is Vector3 ? (Vector3)args[key] : start;
		return new Vector3(Number(args, "x", v.x), Number(args, "y", v.y), Number(args, "z", v.z));
	}

	Vector3 Current
	{
		get
		{
			switch (kind)
			{
				case Kind.Scale:
				case Kind.ShakeScale:
					return transform.localScale;
				case Kind.Rotate:
					return islocal ? transform.localEulerAngles : transform.eulerAngles;
				default:
					return islocal ? transform.localPosition : transform.position;
			}
		}
		set
		{
			switch (kind)
			{
				case Kind.Scale:
				case Kind.ShakeScale:
					transform.localScale = value;
					break;
				case Kind.Rotate:
					if (islocal)
						transform.localEulerAngles = value;
					else
						transform.eulerAngles = value;
					break;
				default:
					if (islocal)
						transform.localPosition = value;
					else
						transform.position = value;
					break;
			}
		}
	}

	void Begin()
	{
		started = true;
		from = Current;
		switch (kind)
		{
			case Kind.Move:
				to = Goal(args, "position", from);
				break;
			case Kind.Scale:
				to = Goal(args, "scale", from);
				break;
			case Kind.Rotate:
				to = Goal(args, "rotation", from);
				to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
				break;
			default:
				to = Goal(args, "amount", new Vector3(0f, 0f, 0f));
				break;
		}
	}

	static float Lerp(float a, float b, float t)
	{
		return a + (b - a) * t;
	}

	static float Shake(float amount, float left)
	{
		return amount * left * (float)(random.NextDouble() * 2.0 - 1.0);
	}

	void Update()
	{
		if (done)
			return;
		elapsed += Time.deltaTime;
		if (elapsed < delay)
			return;
		if (!started)
			Begin();
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		if (kind == Kind.ShakePosition || kind == Kind.ShakeScale)
		{
			float left = 1f - t;
			Current = new Vector3(from.x + Shake(to.x, left), from.y + Shake(to.y, left), from.z + Shake(to.z, left));
		}
		else
		{
			// Any ease but linear is an ease-out quadratic here, so t 0.5 gives 0.75; iTween's
			// default ease is easeOutExpo, and it has many other ease types.
			float e = linear ? t : 1f - (1f - t) * (1f - t);
			Current = new Vector3(Lerp(from.x, to.x, e), Lerp(from.y, to.y, e), Lerp(from.z, to.z, e));
		}
		if (t >= 1f)
			Complete();
	}

	void Complete()
	{
		if (kind == Kind.ShakePosition || kind == Kind.ShakeScale)
			Current = from;
		done = true;
		Destroy(this);
		string method = args["oncomplete"] as string;
		if (method == null)
			return;
		GameObject target = args["oncompletetarget"] as GameObject;
		if (target == null)
			target = gameObject;
		object param = args["oncompleteparams"];
		if (param == null)
			target.SendMessage(method);
		else
			target.SendMessage(method, param);
	}

	void Stop()
	{
		if (started && (kind == Kind.ShakePosition || kind == Kind.ShakeScale))
			Current = from;
		done = true;
		Destroy(this);
	}
}
