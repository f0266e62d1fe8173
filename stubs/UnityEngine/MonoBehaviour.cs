// Stand-in for the Unity engine's MonoBehaviour: messages called by name (Awake, OnEnable, Start,
// Update, ...), SendMessage, coroutines with their yield instructions, and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableSent, started;
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			Runtime.coroutines.Add(c);
			c.Advance();
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var c = StartCoroutine(m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator);
			if (c != null) c.methodName = methodName;
			return c;
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in Runtime.coroutines) if (c.owner == this && c.root == routine) c.Stop();
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Runtime.coroutines) if (c.owner == this && c.methodName == methodName) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (var c in Runtime.coroutines) if (c.owner == this) c.Stop();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Runtime.invokes.Add(new Runtime.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { Runtime.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Runtime.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
		public bool IsInvoking() { return Runtime.invokes.Exists(i => i.owner == this); }
		public bool IsInvoking(string methodName) { return Runtime.invokes.Exists(i => i.owner == this && i.method == methodName); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// Coroutine.Ready has no case for this type, so a coroutine that yields it resumes on the next
	/// frame as after a plain yield, whereas Unity resumes it after the next fixed physics step.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitFor;
		float resumeAt;
		int steppedFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
		internal void Stop() { done = true; stack.Clear(); }

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			switch (waitFor)
			{
				case WaitForSeconds _: return Time.time >= resumeAt;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case WWW w: return w.isDone;
				default: return Time.frameCount > steppedFrame;
			}
		}

		internal void Advance()
		{
			while (stack.Count > 0 && !done)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = y;
				steppedFrame = Time.frameCount;
				if (y is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
				return;
			}
			done = true;
		}
	}

	// Finds and calls script methods by name, as the engine's messages do.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			if (cache.TryGetValue(key, out var m)) return m;
			MethodInfo zero = null, one = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == 0 && zero == null) zero = mi;
					else if (n == 1 && one == null) one = mi;
				}
				if (zero != null || one != null) break;
			}
			m = withArg ? one ?? zero : zero ?? (one != null && one.GetParameters()[0].IsOptional ? one : null);
			cache[key] = m;
			return m;
		}

		// Calls the method on one component; an IEnumerator result runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
		{
			var m = Find(mb.GetType(), name, withArg);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].IsOptional ? ps[0].DefaultValue : null) };
				var r = m.Invoke(mb, args);
				if (r is IEnumerator e && mb.go != null && mb.go.activeInHierarchy) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
			catch (Exception e) { Debug.LogException(e, mb); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
					any |= Call(mb, name, arg, arg != null);
			return any;
		}
	}
}
