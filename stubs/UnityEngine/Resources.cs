// Stand-in for the Unity engine's Resources and Instantiate: prefabs come from plain descriptions,
// Resources/<name>.json under the program's folder (src/Resources is copied there):
//   { "name": "UILogin", "active": true, "tag": "Untagged",
//     "components": [ "UIPanel", { "type": "Login", "enabled": true,
//                     "fields": { "loginBtn": "Panel/ok", "title": "Hello", "count": 2, "on": true, "btns": ["Panel/ok"] } } ],
//     "children": [ { "name": "Panel", "children": [ { "name": "ok", "components": [ "UIButton" ] } ] } ] }
// Components are class names (simple or full, looked up in every loaded assembly). A field (or settable property)
// holding a GameObject or Component takes the path of an object of the description, relative to its root ("." = the
// root); an array/list takes a JSON array; numbers, bools, strings, enums (name or number), [x,y,z] vectors and
// [r,g,b,a] colours are set as given; { "target": PATH, "method": NAME } makes a class built from a script and a method
// name (NGUI's EventDelegate, as in a popup's "onChange": [ ... ]) call that method of the script at PATH that has it.
// Serialized object fields of the game's scripts left empty get blank placeholders: a child named after the field
// carrying the field's component type when that is an engine or NGUI one (empty arrays/lists for collections);
// a field of a game script's type stays null, as Unity leaves it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			var type = systemTypeInstance;
			if (!cache.TryGetValue(path, out var obj))
			{
				var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				int art = Array.FindIndex(Art, path.StartsWith);
				if (File.Exists(file)) obj = Prefabs.Load(file);
				else if (art >= 2 && (type == null || type == typeof(Object) || type == typeof(GameObject))) obj = Prefabs.Blank(Path.GetFileName(path), art == 4);
				else if (art < 0 && (type == null || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
					Debug.LogWarning("Resources.Load: no description Resources/" + path + ".json");
				cache[path] = obj;
			}
			if (obj is GameObject go && type != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			if (obj != null && (type == null || type.IsInstanceOfType(obj))) return obj;
			if (obj is GameObject || type == typeof(GameObject) || (type != null && typeof(Component).IsAssignableFrom(type))) return null;
			// Art, sound and other assets: an inert stand-in of the asked type.
			var t = type == null || type == typeof(Object) || type == typeof(Texture) ? typeof(Texture2D) : type;
			if (t.IsAbstract) return null;
			// Unity returns null for a missing asset; this stub instead builds an empty instance
			// of the asked type, or of Texture2D when no type or Object or Texture is asked, and
			// caches it only for untyped loads.
			var asset = (Object)Activator.CreateInstance(t, true);
			asset.name = Path.GetFileName(path);
			if (type == null) cache[path] = asset;
			return asset;
		}
		// Art folders: missing art is a blank placeholder, a texture for the first two (icons, textures), an empty object
		// for effects and, for models (the last), an object with its Animator.
		static readonly string[] Art = { "Icons/", "Textures/", "fx/", "FX/", "Cards/" };
		/// <summary>
		/// Always an empty array in this stub, whereas Unity's LoadAll returns every asset found in
		/// the folder at that path.
		/// </summary>
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		/// <summary>
		/// Does nothing in this stub; Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>
		/// Finishes at once here with progress 1, where Unity runs the unload as an asynchronous
		/// operation over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	internal static class Prefabs
	{
		internal static GameObject Load(string file)
		{
			using var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			var assignments = new List<(Component, JsonElement)>();
			GameObject root;
			Runtime.buildingAsset++;
			try
			{
				root = Build(doc.RootElement, null, assignments);
				foreach (var (c, fields) in assignments)
					foreach (var f in fields.EnumerateObject()) Assign(c, f.Name, f.Value, root, file);
			}
			finally { Runtime.buildingAsset--; }
			FillPlaceholders(root);
			return root;
		}

		internal static GameObject Blank(string name, bool model)
		{
			Runtime.buildingAsset++;
			try
			{
				var go = new GameObject(name);
				if (model) go.AddComponent<Animator>();
				return go;
			}
			finally { Runtime.buildingAsset--; }
		}

		static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> assignments)
		{
			var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
			if (parent != null) go.transform.SetParent(parent, false);
			if (e.TryGetProperty("active", out var a)) go.activeSelfFlag = a.GetBoolean();
			if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
			if (e.TryGetProperty("components", out var comps))
				foreach (var ce in comps.EnumerateArray())
				{
					string typeName = ce.ValueKind == JsonValueKind.String ? ce.GetString() : ce.GetProperty("type").GetString();
					var type = Runtime.FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Prefab " + go.name + ": no component class " + typeName); continue; }
					var c = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
					if (ce.ValueKind != JsonValueKind.Object) continue;
					if (ce.TryGetProperty("enabled", out var en) && c is Behaviour b) b.enabledFlag = en.GetBoolean();
					if (ce.TryGetProperty("fields", out var fields)) assignments.Add((c, fields));
				}
			if (e.TryGetProperty("children", out var children))
				foreach (var ch in children.EnumerateArray()) Build(ch, go.transform, assignments);
			return go;
		}

		static void Assign(Component c, string member, JsonElement value, GameObject root, string file)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var t = c.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(member, all | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(c, Convert(value, f.FieldType, root, file)); return; }
				var p = t.GetProperty(member, all | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType, root, file)); return; }
			}
			Debug.LogError(Path.GetFileName(file) + ": " + c.GetType().Name + " has no field " + member);
		}

		static object Convert(JsonElement v, Type type, GameObject root, string file)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var path = v.GetString();
				var t = path == "." || path == "" ? root.transform : root.transform.Find(path);
				if (t == null) { Debug.LogError(Path.GetFileName(file) + ": no object " + path); return null; }
				return type == typeof(GameObject) ? t.gameObject : t.gameObject.GetComponent(type);
			}
			if (type.IsArray)
			{
				var items = v.EnumerateArray().Select(x => Convert(x, type.GetElementType(), root, file)).ToArray();
				var arr = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
				return arr;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var x in v.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], root, file));
				return list;
			}
			if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool)) return v.GetBoolean();
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), type);
			if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
			{
				var n = v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
				float At(int i, float d) => i < n.Length ? n[i] : d;
				if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
				if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
				return new Color(At(0, 1), At(1, 1), At(2, 1), At(3, 1));
			}
			if (v.ValueKind == JsonValueKind.Object && type.GetConstructor(new[] { typeof(MonoBehaviour), typeof(string) }) is ConstructorInfo call)
			{
				var method = v.GetProperty("method").GetString();
				var target = (Convert(v.GetProperty("target"), typeof(GameObject), root, file) as GameObject)?.comps.OfType<MonoBehaviour>()
					.FirstOrDefault(m => m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
				if (target == null) Debug.LogError(Path.GetFileName(file) + ": no script with a method " + method);
				return call.Invoke(new object[] { target, method });
			}
			return JsonSerializer.Deserialize(v.GetRawText(), type, new JsonSerializerOptions { IncludeFields = true });
		}

		internal static bool IsStandIn(Type t) { var n = t.Assembly.GetName().Name; return n == "UnityEngine" || n == "NGUI"; }

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) yield return f;
		}

		static bool IsObjectType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		internal static void FillPlaceholders(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour && !IsStandIn(c.GetType())) Fill(c);
			foreach (var t in go.transform.children.ToArray()) FillPlaceholders(t.gameObject);
		}

		static void Fill(Component c)
		{
			bool asset = c.go.asset;
			if (asset) Runtime.buildingAsset++;
			try
			{
				foreach (var f in SerializedFields(c.GetType()))
				{
					var ft = f.FieldType;
					if (f.GetValue(c) is object v && !(v is Object o && o == null)) continue;
					if (ft.IsArray && IsObjectType(ft.GetElementType())) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsObjectType(ft.GetGenericArguments()[0])) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft == typeof(GameObject) || ft == typeof(Transform) || (IsObjectType(ft) && !ft.IsAbstract && IsStandIn(ft)))
					{
						var child = new GameObject(f.Name);
						child.transform.SetParent(c.transform, false);
						if (ft == typeof(GameObject)) f.SetValue(c, child);
						else if (ft == typeof(Transform)) f.SetValue(c, child.transform);
						else f.SetValue(c, child.AddComponent(ft));
					}
				}
			}
			finally { if (asset) Runtime.buildingAsset--; }
		}
	}

	internal static class Cloner
	{
		static readonly object Skip = new object();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, string name = null)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) { var copy = original.ShallowCopy(); copy.name = original.name + "(Clone)"; return copy; }

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			var pairs = new List<(Component, Component)>();
			Runtime.buildingAsset++;
			GameObject root;
			try { root = CloneGo(srcGo, null, map, made, pairs); }
			finally { Runtime.buildingAsset--; }
			foreach (var (s, d) in pairs) CopyFields(s, d, map);
			foreach (var g in made) { g.asset = false; Runtime.objects.Add(g); }
			root.name = name ?? srcGo.name + "(Clone)";
			if (parent != null) root.transform.SetParent(parent, false);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (root.activeInHierarchy) Runtime.Activate(root);
			return original is Component oc ? (Object)map[oc] : root;
		}

		static GameObject CloneGo(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made, List<(Component, Component)> pairs)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.activeSelfFlag = src.activeSelfFlag;
			made.Add(g);
			map[src] = g;
			map[src.transform] = g.transform;
			var st = src.transform;
			g.transform.localPosition = st.localPosition;
			g.transform.localRotation = st.localRotation;
			g.transform.localScale = st.localScale;
			if (parent != null) g.transform.SetParent(parent, false);
			foreach (var c in src.comps.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				var nc = g.Attach(c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
				map[c] = nc;
				pairs.Add((c, nc));
			}
			foreach (var ch in st.children.ToArray()) CloneGo(ch.gameObject, g.transform, map, made, pairs);
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			bool standIn = Prefabs.IsStandIn(src.GetType());
			var fields = standIn ? AllFields(src.GetType()) : Prefabs.SerializedFields(src.GetType());
			foreach (var f in fields)
			{
				if (f.IsInitOnly) continue;
				var v = Copy(f.GetValue(src), map, 0);
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute))) yield return f;
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string) return v;
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var x = Copy(a.GetValue(i), map, depth + 1); r.SetValue(x == Skip ? null : x, i); }
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { var y = Copy(x, map, depth + 1); r.Add(y == Skip ? null : y); }
				return r;
			}
			// Nested serializable class values are copied only to depth 3 here; deeper ones keep
			// the clone's defaults, or null inside arrays and lists, while Unity copies down to
			// its serialization depth limit of ten.
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && depth < 3 && t.GetConstructor(Type.EmptyTypes) != null)
			{
				var r = Activator.CreateInstance(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					var x = Copy(f.GetValue(v), map, depth + 1);
					if (x != Skip) f.SetValue(r, x);
				}
				return r;
			}
			return Skip;
		}
	}
}
