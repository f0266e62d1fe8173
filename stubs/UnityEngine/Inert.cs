// Stand-in for the Unity engine's console, PlayerPrefs, WWW and device members, and for rendering, audio,
// animation, particles, camera, physics and asset bundles: those are inert and keep the values set on them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine("[log] " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.Error.WriteLine("[warn] " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("[exception] " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void Break() { }
		/// <summary>
		/// Always true here; in Unity it is true in the editor and in development builds and false
		/// in release builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
	}

	// Kept in the file "PlayerPrefs.txt" of the current folder, one "key<TAB>kind<TAB>value" a line.
	public static class PlayerPrefs
	{
		const string File = "PlayerPrefs.txt";
		static Dictionary<string, (char kind, string value)> prefs;

		static Dictionary<string, (char, string)> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, (char, string)>();
				if (System.IO.File.Exists(File))
					foreach (var line in System.IO.File.ReadAllLines(File))
					{
						var p = line.Split('\t');
						if (p.Length == 3) prefs[Unescape(p[0])] = (p[1][0], Unescape(p[2]));
					}
				return prefs;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Each set rewrites the whole file at once, where Unity keeps changes in memory until
		/// PlayerPrefs.Save or until the application quits.
		/// </summary>
		static void Set(string key, char kind, string value) { Prefs[key] = (kind, value); Save(); }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Prefs.TryGetValue(key, out var v) && v.Item1 == 'i' && int.TryParse(v.Item2, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			return Prefs.TryGetValue(key, out var v) && v.Item1 == 'f' && float.TryParse(v.Item2, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Prefs.TryGetValue(key, out var v) && v.Item1 == 's' ? v.Item2 : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void Save()
		{
			System.IO.File.WriteAllLines(File, Prefs.Select(p => Escape(p.Key) + "\t" + p.Value.Item1 + "\t" + Escape(p.Value.Item2)));
		}
		internal static void Reload() { prefs = null; }
	}

	// A real HTTP GET (or POST with a form or bytes), done in the background; isDone turns true when it ends.
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		byte[] data;
		string err;
		public string url { get; }

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data ?? new byte[0], form?.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) { req.Content?.Headers.Remove(h.Key); req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value); }
			client.SendAsync(req).ContinueWith(t =>
			{
				try
				{
					var resp = t.Result;
					data = resp.Content.ReadAsByteArrayAsync().Result;
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
				catch (Exception e) { err = (e.InnerException ?? e).Message; data = new byte[0]; }
				done = true;
			});
		}
		public bool isDone { get { return done; } }
		/// <summary>
		/// Jumps from 0 to 1 when the request ends; Unity's WWW reports the fraction downloaded so
		/// far.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done && data != null ? Encoding.UTF8.GetString(data) : ""; } }
		/// <summary>
		/// A new blank 2×2 texture whatever was downloaded, where Unity decodes the downloaded
		/// image into it.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public AssetBundle assetBundle { get { return new AssetBundle(); } }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace('+', ' ')); }
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) { fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319, Mouse0 = 323, Mouse1 = 324 }

	// No key ever arrives; the typed `tap` command is the one finger: its touch begins in one frame and ends in the
	// next at the same point, and the left mouse button goes down and up with it.
	public static class Input
	{
		static readonly Queue<TouchPhase> pending = new Queue<TouchPhase>();
		static Touch[] current = new Touch[0];
		static Vector2 tapAt;
		internal static void Tap(Vector2 position) { tapAt = position; pending.Enqueue(TouchPhase.Began); pending.Enqueue(TouchPhase.Ended); }
		internal static void NextFrame()
		{
			current = pending.Count == 0 ? new Touch[0] : new[] { new Touch { position = tapAt, phase = pending.Dequeue(), tapCount = 1, deltaTime = Time.deltaTime } };
		}
		internal static void Reset() { pending.Clear(); current = new Touch[0]; }
		static bool Phase(TouchPhase phase) { return current.Length > 0 && current[0].phase == phase; }
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= current.Length) throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds.");
			return current[index];
		}
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static Vector3 mousePosition { get { return tapAt; } }
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return button == 0 && Phase(TouchPhase.Began); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Phase(TouchPhase.Began); }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Phase(TouchPhase.Ended); }
		public static float GetAxis(string axisName) { return 0f; }
		public static string inputString { get { return ""; } }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public static class Screen
	{
		/// <summary>
		/// Starts at 1280×720 and changes only when set here, where Unity reports the real window
		/// or device size.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get { return 96f; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
		public static string deviceModel { get { return "stand-in"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
	}

	// Assets: art and sound that nothing draws or plays.
	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// True for any non-empty bytes, and the size stays as it was; Unity decodes PNG or JPG
		/// data, resizes the texture and returns false for data it cannot read.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public void Apply() { }
		public Color GetPixel(int x, int y) { return Color.white; }
		public void SetPixel(int x, int y, Color c) { }
		public byte[] EncodeToPNG() { return new byte[0]; }
	}
	public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}
	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source?.shader; mainTexture = source?.mainTexture; color = source?.color ?? Color.white; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public Color color { get; set; } = Color.white;
		public int renderQueue { get; set; } = 3000;
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public void SetColor(string name, Color c) { props[name] = c; }
		public Color GetColor(string name) { return props.TryGetValue(name, out var v) ? (Color)v : Color.white; }
		public void SetFloat(string name, float f) { props[name] = f; }
		public float GetFloat(string name) { return props.TryGetValue(name, out var v) ? (float)v : 0f; }
		public void SetTexture(string name, Texture t) { props[name] = t; }
		public Texture GetTexture(string name) { return props.TryGetValue(name, out var v) ? (Texture)v : null; }
		public bool HasProperty(string name) { return true; }
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
	}
	public class Mesh : Object { public Bounds bounds { get; set; } }
	public class Font : Object { public Material material { get; set; } }
	public class TextAsset : Object { public string text { get; set; } = ""; public byte[] bytes { get; set; } = new byte[0]; }
	public class AudioClip : Object { public float length { get; set; } }
	public class AnimationClip : Object { public float length { get; set; } public WrapMode wrapMode { get; set; } }
	public class GUISkin : Object { }

	public class AssetBundle : Object
	{
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle(); }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest { assetBundle = new AssetBundle(), isDone = true, progress = 1f }; }
		public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? new AssetBundle() : null; }
		public Object mainAsset { get { return new Texture2D(); } }
		public Object Load(string name) { return new Texture2D { name = name }; }
		/// <summary>
		/// Never reads bundle data: a GameObject gives null, Texture or an abstract type gives a
		/// new Texture2D, and any other type gives a new empty instance; Unity returns the named
		/// asset of that type, or null when it is missing.
		/// </summary>
		public Object Load(string name, Type type) { return type == typeof(GameObject) ? null : (Object)Activator.CreateInstance(type == typeof(Texture) || type.IsAbstract ? typeof(Texture2D) : type, true); }
		public T LoadAsset<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
	public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }

	// Components that show, sound or simulate something: they keep their values.
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Gives the shared material itself, created on first use; Unity's renderer.material makes
		/// a copy for this renderer.
		/// </summary>
		public Material material { get { return sharedMaterial ??= new Material((Shader)null); } set { sharedMaterial = value; } }
		public Material sharedMaterial { get; set; }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
		public Material[] sharedMaterials { get; set; } = new Material[0];
		/// <summary>
		/// Needs only enabled and active here; Unity also requires the renderer to be seen by some
		/// camera.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public Bounds bounds { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public class LineRenderer : Renderer { public void SetPosition(int index, Vector3 position) { } public void SetVertexCount(int count) { } }
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public static Camera main { get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().ToArray(); } }
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		/// <summary>
		/// Taken from the whole screen, ignoring rect; Unity computes it from the camera's pixel
		/// rect.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }
		public RenderTexture targetTexture { get; set; }
		public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = transform.InverseTransformPoint(p);
			float h = orthographic ? orthographicSize : Mathf.Max(l.z, 1e-4f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float h = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return transform.TransformPoint(new Vector3((p.x - 0.5f) * 2f * h * aspect, (p.y - 0.5f) * 2f * h, p.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		public Ray ScreenPointToRay(Vector3 p)
		{
			var v = ScreenToViewportPoint(p);
			var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return orthographic ? new Ray(near, transform.forward) : new Ray(transform.position, near - transform.position);
		}
		public Ray ViewportPointToRay(Vector3 p) { return ScreenPointToRay(ViewportToScreenPoint(p)); }
		public void Render() { }
	}

	public class Light : Behaviour { public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1f; }
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
	public class AudioSource : Behaviour
	{
		float playUntil = -1f;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get { return playUntil >= 0 && (loop || Time.time < playUntil); } }
		/// <summary>
		/// Playing lasts the clip length from now, ignoring pitch and time; in Unity a changed
		/// pitch or start time changes when the sound ends.
		/// </summary>
		public void Play() { playUntil = Time.time + (clip != null ? clip.length : 0f); }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { playUntil = -1f; }
		/// <summary>
		/// Same as Stop here; Unity's Pause keeps the position so that UnPause resumes from it.
		/// </summary>
		public void Pause() { playUntil = -1f; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
		public int layer { get; set; }
	}
	// Plays nothing: a clip "plays" and is done at once.
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return false; } }
		public AnimationState this[string name]
		{
			get
			{
				// Any name gets a state, made here on first use; Unity's indexer returns null for
				// a clip it does not have.
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
				return s;
			}
		}
		/// <summary>
		/// True even for a clip never added; Unity's Animation.Play returns false when the clip
		/// cannot be played.
		/// </summary>
		public bool Play() { return true; }
		public bool Play(string animation) { return true; }
		public bool Play(PlayMode mode) { return true; }
		public bool Play(string animation, PlayMode mode) { return true; }
		public void CrossFade(string animation) { }
		public void CrossFade(string animation, float fadeLength) { }
		public AnimationState PlayQueued(string animation) { return this[animation]; }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return this[animation]; }
		public bool IsPlaying(string name) { return false; }
		public void Stop() { }
		public void Stop(string name) { }
		public void Sample() { }
		public void Rewind() { }
		public void AddClip(AnimationClip c, string newName) { this[newName].clip = c; }
		public AnimationClip GetClip(string name) { return states.TryGetValue(name, out var s) ? s.clip : null; }
		public int GetClipCount() { return states.Count; }
		public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
	}
	public class RuntimeAnimatorController : Object { }
	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; set; }
		public float length { get; set; }
		public int nameHash { get; set; }
		public bool IsName(string name) { return Animator.StringToHash(name) == nameHash; }
		public bool IsTag(string tag) { return false; }
	}
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		int state;
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool applyRootMotion { get; set; }
		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; }
		}
		public void Play(string stateName) { state = StringToHash(stateName); }
		public void Play(string stateName, int layer) { Play(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void Play(int stateNameHash) { state = stateNameHash; }
		public void Play(int stateNameHash, int layer) { state = stateNameHash; }
		public void Play(int stateNameHash, int layer, float normalizedTime) { state = stateNameHash; }
		public void CrossFade(string stateName, float duration) { Play(stateName); }
		/// <summary>
		/// Normalized time is always 1 and length 0, so any state looks finished at once; in Unity
		/// it grows as the state plays.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { nameHash = state, normalizedTime = 1f }; }
		public void SetBool(string name, bool v) { parameters[StringToHash(name)] = v; }
		public void SetBool(int id, bool v) { parameters[id] = v; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return parameters.TryGetValue(id, out var v) && v is bool b && b; }
		public void SetInteger(string name, int v) { parameters[StringToHash(name)] = v; }
		public void SetInteger(int id, int v) { parameters[id] = v; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return parameters.TryGetValue(id, out var v) && v is int i ? i : 0; }
		public void SetFloat(string name, float v) { parameters[StringToHash(name)] = v; }
		public void SetFloat(int id, float v) { parameters[id] = v; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return parameters.TryGetValue(id, out var v) && v is float f ? f : 0f; }
		/// <summary>
		/// The trigger stays set until ResetTrigger, since no transition ever consumes it as
		/// Unity's would.
		/// </summary>
		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void ResetTrigger(string name) { parameters.Remove(StringToHash(name)); }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public bool loop { get; set; }
		public float duration { get; set; } = 1f;
		public float startDelay { get; set; }
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 1f;
		public float startLifetime { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public int particleCount { get { return 0; } }
		/// <summary>
		/// Only a looping system counts as playing; a one-shot is finished at once, where Unity
		/// plays it for its duration.
		/// </summary>
		public void Play() { playing = loop; }
		public void Play(bool withChildren) { Play(); }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Emit(int count) { }
		public bool IsAlive() { return playing; }
		public bool IsAlive(bool withChildren) { return playing; }
	}

	public class TerrainData : Object { public Vector3 size { get; set; } = new Vector3(1000, 600, 1000); }
	public class Terrain : Behaviour
	{
		public static Terrain activeTerrain { get { return FindObjectOfType<Terrain>(); } }
		public TerrainData terrainData { get; set; } = new TerrainData();
		public float SampleHeight(Vector3 worldPosition) { return 0f; }
	}

	// Physics: colliders keep their shape; rays hit the terrain's collider (a flat ground, as SampleHeight has it)
	// and nothing else.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>
		/// Zero-sized at the object's position; Unity gives the world bounds of the collider's
		/// shape.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
	}
	public class TerrainCollider : Collider
	{
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			var size = GetComponent<Terrain>()?.terrainData.size ?? Vector3.zero;
			var p = transform.position;
			if (!new Plane(Vector3.up, p).Raycast(ray, out float d) || d > maxDistance) return false;
			var at = ray.GetPoint(d);
			// Only the flat plane at the terrain's height inside its x and z extent is hit: with a
			// terrain at (0,0,0) of size 1000×600×1000, a ray from (10,100,10) straight down hits
			// (10,0,10) at distance 100; Unity follows the terrain's heights.
			if (at.x < p.x || at.z < p.z || at.x > p.x + size.x || at.z > p.z + size.z) return false;
			hitInfo = new RaycastHit { point = at, normal = Vector3.up, distance = d, collider = this };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
	}
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider?.transform; } }
	}
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		/// <summary>
		/// The layer mask is ignored here, so every collider can be hit; Unity tests only layers in
		/// the mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray, out hitInfo, maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
		/// <summary>
		/// Gives at most the nearest hit; Unity returns every collider the ray crosses.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return Raycast(ray, out var hit, maxDistance) ? new[] { hit } : new RaycastHit[0]; }
		// The nearest hit of the enabled colliders of active objects.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			bool any = false;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.enabled && c.Raycast(ray, out var hit, maxDistance) && (!any || hit.distance < hitInfo.distance)) { hitInfo = hit; any = true; }
			return any;
		}
	}
	public struct LayerMask
	{
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value { get; set; }
		public static int NameToLayer(string layerName)
		{
			int i = layers.IndexOf(layerName);
			// An unknown name is added and gets the next number, so the first new one gets 6, and
			// an empty name finds the unnamed slot 3; Unity returns -1 for a name that is not
			// defined.
			if (i < 0 && !string.IsNullOrEmpty(layerName)) { layers.Add(layerName); i = layers.Count - 1; }
			return i;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < layers.Count ? layers[layer] : ""; }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	// Immediate-mode GUI: nothing is drawn.
	public class GUILayoutOption { }
	public static class GUI
	{
		public static GUISkin skin { get; set; }
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static void Label(Rect position, string text) { }
		/// <summary>
		/// Always false here, as no click reaches it; Unity's returns true on the frame the button
		/// is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
	}
	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
