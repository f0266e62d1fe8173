// Stand-in for NGUI's helpers (NGUITools, NGUIMath, RealTime, EventDelegate) over the stand-in engine's object model.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, Object prefab)
	{
		return AddChild(parent, prefab as GameObject);
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddChild<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// Empty here: NGUI resizes the object's box collider to fit its widget, while this stub leaves
	/// any collider as it is.
	/// </summary>
	public static void UpdateWidgetCollider(GameObject go) { }
}

public static class NGUIMath
{
	// Exponential decay of the velocity; returns the distance covered over deltaTime.
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		float k = Mathf.Exp(-strength * deltaTime);
		Vector3 offset = velocity * ((1f - k) / strength);
		velocity = velocity * k;
		return offset;
	}
}

public static class RealTime
{
	/// <summary>
	/// Scaled game time here; NGUI's RealTime tracks real time that keeps running when
	/// Time.timeScale is zero.
	/// </summary>
	public static float deltaTime { get { return Time.deltaTime; } }
}

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	MonoBehaviour mTarget;
	string mMethodName;

	public EventDelegate() { }

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		// Only methods with no parameters are found here; NGUI's EventDelegate can also pass
		// parameters.
		MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
		if (m == null) return false;
		m.Invoke(mTarget, null);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = list.Find(d => d.mCallback == callback);
		if (del != null) return del;
		del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (!list.Contains(ev)) list.Add(ev);
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(d => d.mCallback == callback) > 0;
	}
}
