// Stand-in for the Unity engine's player loop, scenes, Time and Application.
// Host/test API (namespace UnityEngine.Internal):
//   Player.RegisterScene(name, build)  build() creates that scene's objects (level index = order of registration)
//   Player.LoadScene(name)             loads a scene now (the first scene); Application.LoadLevel(Async) loads on the next frame
//   Player.Frame()                     one frame: scene load, Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate,
//                                      end-of-frame coroutines, due Destroy calls; Time advances a fixed 1/30 s (x timeScale),
//                                      in Run by the wall time since the last frame (at most maximumDeltaTime)
//   Player.Command(line, output)       one typed command: screen | click PATH | press PATH | release PATH | type PATH TEXT |
//                                      world | tap PATH | wait N | quit; false on quit
//   Player.Run(input, output)          the frame loop: a frame every ~10 ms, commands as lines arrive, ends on quit,
//                                      end of input or Application.Quit
//   Player.Build(resourceName)         instantiates a description of src/Resources into the scene under its own name
//   Player.FillPlaceholders(go)        gives empty object fields of go's scripts blank placeholders (as Resources.Load does)
//   Player.Reset()                     drops all objects, scenes, timers and state (between tests)
// PATH is the object's hierarchy path as `screen` prints it ("UI Root/Login/loginBtn"); a trailing part of it
// ("Login/loginBtn") finds the object too. `screen` prints "PATH = text" for each active object whose enabled
// component implements IScreenText; `click` sends OnClick; `press`/`release` send OnPress(true)/OnPress(false); `type` calls
// ITypeTarget.TypeText; `world` prints the objects drawn in the world with their position; `tap` touches the screen where
// the main camera shows the object (Input).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace UnityEngine.Internal
{
	public interface IScreenText { string ScreenText { get; } }
	public interface ITypeTarget { void TypeText(string text); }

	public static class Player
	{
		public static void RegisterScene(string name, Action build)
		{
			if (!Runtime.scenes.ContainsKey(name)) Runtime.sceneOrder.Add(name);
			Runtime.scenes[name] = build;
		}
		public static void LoadScene(string name) { Runtime.LoadScene(name); }
		public static void Frame() { Runtime.Frame(); }
		public static GameObject Build(string resourceName)
		{
			var prefab = Resources.Load(resourceName) as GameObject;
			if (prefab == null) throw new FileNotFoundException("no description Resources/" + resourceName + ".json");
			return (GameObject)Cloner.Clone(prefab, null, null, null, prefab.name);
		}
		public static void FillPlaceholders(GameObject go) { Prefabs.FillPlaceholders(go); }

		public static void Reset()
		{
			foreach (var go in Runtime.objects.ToArray()) if (go.transform.parent == null) Runtime.DestroyNow(go);
			Runtime.objects.Clear();
			Runtime.behaviours.Clear();
			Runtime.coroutines.Clear();
			Runtime.invokes.Clear();
			Runtime.pendingDestroys.Clear();
			Runtime.scenes.Clear();
			Runtime.sceneOrder.Clear();
			Runtime.pendingScene = null;
			Runtime.quitRequested = false;
			Resources.cache.Clear();
			PlayerPrefs.Reload();
			Time.Reset();
			Input.Reset();
			Application.loadedLevelName = "";
		}

		public static bool Command(string line, TextWriter output)
		{
			line = line.Trim();
			if (line.Length == 0) return true;
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			switch (cmd)
			{
				case "quit": return false;
				case "screen": Screen(output); break;
				case "wait":
					int n = int.TryParse(rest, out var v) ? v : 1;
					for (int i = 0; i < n && !Runtime.quitRequested; i++) { Runtime.Frame(); Thread.Sleep(FrameMs); }
					break;
				case "click":
				{
					var go = Target(rest, output);
					// A tap: pressed, released, then clicked, as a touch screen delivers it.
					if (go != null)
					{
						go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
						go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
						go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					}
					break;
				}
				case "press":
				case "release":
				{
					// A finger held on the object, and lifted from it.
					var go = Target(rest, output);
					if (go != null) go.SendMessage("OnPress", cmd == "press", SendMessageOptions.DontRequireReceiver);
					break;
				}
				case "tap":
				{
					// A finger on the object's point of the main camera's view: the game's own touch code and ray take it.
					var go = Target(rest, output);
					if (go == null) break;
					var at = Camera.main == null ? Vector3.zero : Camera.main.WorldToScreenPoint(go.transform.position);
					if (at.z <= 0 || at.x < 0 || at.y < 0 || at.x > UnityEngine.Screen.width || at.y > UnityEngine.Screen.height)
						output.WriteLine("not in the camera's view: " + Runtime.PathOf(go));
					else Input.Tap(at);
					break;
				}
				case "world": World(output); break;
				case "type":
				{
					var go = TargetWithText(rest, out var text, output);
					if (go == null) break;
					bool any = false;
					foreach (var c in go.comps.ToArray())
						if (c is ITypeTarget t && !c.destroyed) { any = true; t.TypeText(text); }
					if (!any) output.WriteLine("nothing to type into at " + Runtime.PathOf(go));
					break;
				}
				default: output.WriteLine("unknown command: " + cmd + " (screen, click PATH, press PATH, release PATH, type PATH TEXT, world, tap PATH, wait N, quit)"); break;
			}
			output.Flush();
			return true;
		}

		internal const int FrameMs = 10;

		public static void Run(TextReader input, TextWriter output)
		{
			var lines = new BlockingCollection<string>();
			var reader = new Thread(() =>
			{
				string l;
				while ((l = input.ReadLine()) != null) lines.Add(l);
				lines.CompleteAdding();
			}) { IsBackground = true };
			reader.Start();
			Time.WallClock();
			// One command a frame at most, after that frame: typed input that arrives at once still
			// sees the screen that the commands before it left.
			while (!Runtime.quitRequested)
			{
				Runtime.Frame();
				Thread.Sleep(FrameMs);
				if (lines.TryTake(out var line))
				{
					try { if (!Command(line, output)) return; }
					catch (Exception e) { Debug.LogException(e); }
				}
				else if (lines.IsCompleted) return;
			}
		}

		static void Screen(TextWriter output)
		{
			foreach (var root in Runtime.objects.Where(g => g.transform.parent == null).ToArray()) Print(root, output);
		}
		static void Print(GameObject go, TextWriter output)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.comps.ToArray())
				if (c is IScreenText st && st.ScreenText != null && !c.destroyed && (!(c is Behaviour b) || b.enabled))
					output.WriteLine(Runtime.ShownPath(go) + " = " + st.ScreenText.Replace("\r", "").Replace("\n", "\\n"));
			foreach (Transform t in go.transform) Print(t.gameObject, output);
		}

		// The objects drawn in the world (a renderer or an animator on them) with their position.
		static void World(TextWriter output)
		{
			foreach (var go in Runtime.objects.ToArray())
				if (go.activeInHierarchy && go.comps.Any(c => (c is Renderer || c is Animator) && !c.destroyed))
				{
					var p = go.transform.position;
					output.WriteLine(Runtime.ShownPath(go) + " at " + p.x.ToString("0.0") + " " + p.y.ToString("0.0") + " " + p.z.ToString("0.0"));
				}
		}

		static GameObject Target(string path, TextWriter output)
		{
			var go = Runtime.FindPath(path);
			if (go == null) { output.WriteLine("no object " + path); return null; }
			if (!go.activeInHierarchy) { output.WriteLine("object is inactive: " + Runtime.PathOf(go)); return null; }
			return go;
		}
		// The path may hold spaces: the longest prefix that names an object is the path, the rest the text.
		static GameObject TargetWithText(string rest, out string text, TextWriter output)
		{
			text = "";
			for (int i = rest.Length; i > 0; i = rest.LastIndexOf(' ', i - 1))
			{
				if (i < rest.Length && rest[i] != ' ') continue;
				var go = Runtime.FindPath(rest.Substring(0, i));
				if (go == null) continue;
				text = i < rest.Length ? rest.Substring(i + 1) : "";
				if (!go.activeInHierarchy) { output.WriteLine("object is inactive: " + Runtime.PathOf(go)); return null; }
				return go;
			}
			output.WriteLine("no object " + rest);
			return null;
		}
	}
}

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static string pendingScene;
		internal static AsyncOperation pendingOp;
		internal static bool quitRequested;
		internal static int buildingAsset;
		internal static GameObject constructingFor;

		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float at, rate;
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var t)) return t;
			t = Search(name);
			if (t == null)
			{
				// A class of an assembly nothing has touched yet: load what the loaded ones reference.
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().ToArray())
					foreach (var r in asm.GetReferencedAssemblies())
						try { System.Reflection.Assembly.Load(r); } catch (Exception) { }
				t = Search(name);
			}
			if (t != null) types[name] = t;
			return t;
		}

		static Type Search(string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = asm.GetType(name, false);
				if (t == null)
				{
					try { t = asm.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
					catch (System.Reflection.ReflectionTypeLoadException) { }
				}
				if (t != null) return t;
			}
			return null;
		}

		internal static string PathOf(GameObject go)
		{
			var p = go.transform.parent;
			return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
		}
		// The path as `screen` shows it and commands take it: clones without their "(Clone)" suffix,
		// and siblings of one name told apart as name#1, name#2...
		internal static string ShownPath(GameObject go)
		{
			string name = go.name.Replace("(Clone)", "");
			var p = go.transform.parent;
			var same = (p == null ? objects.Where(g => g.transform.parent == null) : p.Cast<Transform>().Select(t => t.gameObject))
				.Where(g => g.name.Replace("(Clone)", "") == name).ToList();
			if (same.Count > 1) name += "#" + (same.IndexOf(go) + 1);
			return p == null ? name : ShownPath(p.gameObject) + "/" + name;
		}

		// Full path from a root first, then any object whose path ends with the given one (active ones first).
		internal static GameObject FindPath(string path)
		{
			path = path.Trim().TrimStart('/');
			if (path.Length == 0) return null;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (var root in objects.Where(g => g.transform.parent == null && g.name == first).ToArray())
			{
				var t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
				if (t != null) return t.gameObject;
			}
			var all = objects.Where(g =>
			{
				string shown = "/" + ShownPath(g);
				return PathOf(g).EndsWith("/" + path) || shown.EndsWith("/" + path)
					|| System.Text.RegularExpressions.Regex.Replace(shown, "#[0-9]+", "").EndsWith("/" + path);
			}).ToList();
			return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				behaviours.Add(mb);
				Messages.Call(mb, "Awake", null, false);
			}
			if (mb.enabledFlag && !mb.enableSent && !mb.destroyed && mb.go.activeInHierarchy) CallEnable(mb);
		}
		internal static void CallEnable(MonoBehaviour mb)
		{
			mb.enableSent = true;
			Messages.Call(mb, "OnEnable", null, false);
		}
		internal static void CallDisable(MonoBehaviour mb)
		{
			if (!mb.enableSent) return;
			mb.enableSent = false;
			Messages.Call(mb, "OnDisable", null, false);
		}

		internal static void Activate(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
			}
			foreach (var t in go.transform.children.ToArray())
				if (t.gameObject.activeInHierarchy) Activate(t.gameObject);
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour mb)
				{
					CallDisable(mb);
					foreach (var co in coroutines) if (co.owner == mb) co.Stop();
				}
			foreach (var t in go.transform.children.ToArray()) Deactivate(t.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				Destroyed(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the Transform component is not allowed."); return; }
				if (c is MonoBehaviour mb) { CallDisable(mb); Gone(mb); }
				c.destroyed = true;
				c.go?.comps.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void Destroyed(GameObject go)
		{
			foreach (var t in go.transform.children.ToArray()) Destroyed(t.gameObject);
			foreach (var c in go.comps.ToArray())
			{
				if (c is MonoBehaviour mb) Gone(mb);
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}
		static void Gone(MonoBehaviour mb)
		{
			foreach (var co in coroutines) if (co.owner == mb) co.Stop();
			invokes.RemoveAll(i => i.owner == mb);
			if (mb.awoken) Messages.Call(mb, "OnDestroy", null, false);
			behaviours.Remove(mb);
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.go != null && mb.go.activeInHierarchy; }

		static void Each(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && Live(mb) && Messages.Find(mb.GetType(), message, false) != null)
					Messages.Call(mb, message, null, false);
		}

		internal static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
			for (int round = 0; round < 10; round++)
			{
				var toStart = behaviours.Where(mb => !mb.started && Live(mb)).ToArray();
				if (toStart.Length == 0) break;
				foreach (var mb in toStart)
					if (!mb.started && Live(mb)) { mb.started = true; Messages.Call(mb, "Start", null, false); }
			}
			Each("FixedUpdate");
			Each("Update");
			foreach (var inv in invokes.ToArray())
			{
				if (Time.time < inv.at || !invokes.Contains(inv)) continue;
				if (inv.rate >= 0) inv.at = Time.time + Math.Max(inv.rate, 0.0001f);
				else invokes.Remove(inv);
				if (!inv.owner.destroyed && !Messages.Call(inv.owner, inv.method, null, false))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
			RunCoroutines(false);
			Each("LateUpdate");
			RunCoroutines(true);
			foreach (var d in pendingDestroys.ToArray())
				if (Time.time >= d.at) { pendingDestroys.Remove(d); DestroyNow(d.obj); }
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
				if (c.Ready(endOfFrame)) c.Advance();
			coroutines.RemoveAll(c => c.done);
		}

		internal static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToArray()) DestroyNow(go);
			pendingDestroys.RemoveAll(d => d.obj.destroyed);
			Application.loadedLevelName = name;
			Time.LevelLoaded();
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			var op = pendingOp;
			pendingOp = null;
			if (op != null) { op.progress = 1f; op.isDone = true; }
			foreach (var mb in behaviours.ToArray())
				if (Live(mb) && Messages.Find(mb.GetType(), "OnLevelWasLoaded", true) != null)
					Messages.Call(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
		}
	}

	public static class Time
	{
		const float Step = 1f / 30f;
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static float levelStart;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; } = Step;
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; } = Step;
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return time; } }
		public static float maximumDeltaTime { get; set; } = 0.33f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		// The wall-clock time of the last frame once Run has started; before that (and in tests) a frame is a fixed step.
		static double lastFrame = -1;
		internal static void WallClock() { lastFrame = clock.Elapsed.TotalSeconds; }
		internal static void Advance()
		{
			frameCount++;
			float step = Step;
			if (lastFrame >= 0)
			{
				double now = clock.Elapsed.TotalSeconds;
				step = Math.Min((float)(now - lastFrame), maximumDeltaTime);
				lastFrame = now;
			}
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			time += deltaTime;
			unscaledTime += step;
		}
		internal static void LevelLoaded() { levelStart = time; }
		internal static void Reset() { lastFrame = -1; time = 0; unscaledTime = 0; frameCount = 0; levelStart = 0; timeScale = 1f; deltaTime = Step; unscaledDeltaTime = Step; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese = 6, English = 10, Unknown = 43, ChineseSimplified = 40, ChineseTraditional = 41 }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }
		public static string temporaryCachePath { get { return Directory.GetCurrentDirectory(); } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "4.6.0"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get { return Runtime.sceneOrder.IndexOf(loadedLevelName); } }
		public static int levelCount { get { return Runtime.sceneOrder.Count; } }
		public static bool isLoadingLevel { get { return Runtime.pendingScene != null; } }

		public static void LoadLevel(string name) { Runtime.pendingScene = name; }
		public static void LoadLevel(int index) { LoadLevel(Runtime.sceneOrder[index]); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Runtime.pendingScene = name;
			return Runtime.pendingOp = new AsyncOperation();
		}
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Runtime.sceneOrder[index]); }
		public static void Quit() { Runtime.quitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void CaptureScreenshot(string filename) { }
		public static void CaptureScreenshot(string filename, int superSize) { }
	}
}
