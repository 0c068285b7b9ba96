// Stand-in for the Unity player: the host that loads scenes, runs frames and calls each behaviour's
// lifecycle, and the static services a game reads from it (Application, Time, Input, Screen,
// Debug, PlayerPrefs). A scene is a builder that the host registers; the runner and the tests drive
// frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameStep = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool loading;
		static string pendingScene;
		static int frame;

		internal static Vector2 pointer, lastPointer;
		internal static bool pointerDown, wasDown;

		/// <summary>True once the game has called Application.Quit and the frame has ended.</summary>
		public static bool hasQuit { get; private set; }
		internal static bool quitRequested;

		/// <summary>Every live object, in creation order.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o).ToArray(); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Keeps an object out of the scene: no Awake, Start or Update, only copies.</summary>
		public static void Prefab(GameObject go) { go.isPrefab = true; }

		/// <summary>The pointer for the next frame: a screen position and whether it is down.</summary>
		public static void SetPointer(Vector2 screenPosition, bool down)
		{
			pointer = screenPosition;
			pointerDown = down;
		}

		/// <summary>Destroys every object, kept ones too, and sets time, input and chance back.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear();
			pendingScene = null; quitRequested = hasQuit = false; loading = false;
			Time.Reset();
			Screen.SetResolution(1280, 720, true);
			AudioListener.pause = false; AudioListener.volume = 1;
			pointer = lastPointer = Vector2.zero; pointerDown = wasDown = false;
			Random.seed = 0;
		}

		/// <summary>Loads a scene at once: the old one is destroyed and the builder runs.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
			objects.RemoveAll(o => !o);
			Console.WriteLine("scene " + name);
			int first = behaviours.Count;
			loading = true;
			try { scenes[name](); }
			finally { loading = false; }
			foreach (MonoBehaviour b in behaviours.Skip(first).ToArray())
				if (b && b.gameObject.activeInHierarchy) Wake(b);
		}

		/// <summary>One fixed step of 1/60 s of unscaled time.</summary>
		public static void Frame()
		{
			frame++;
			Input.Advance();
			Time.Advance(FrameStep);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b && !b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b && b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.yieldFrame == frame || c.waitingOn is Coroutine) continue;
				if (c.waitingOn is WaitForSeconds && Time.time < c.resumeAt) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			// Physics moves once per frame, after Update and the coroutines, by the scaled frame
			// time. Unity instead steps physics with FixedUpdate at a fixed interval before
			// Update.
			Physics2D.Step(Time.deltaTime);
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			objects.RemoveAll(o => !o);
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadScene(scene);
			}
			if (quitRequested && !hasQuit)
			{
				hasQuit = true;
				Console.WriteLine("quit");
			}
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				behaviours.Add(b);
				if (!loading && go.activeInHierarchy) Wake(b);
			}
			return c;
		}

		// ---- lifecycle ----

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b && b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy)
			{
				b.enableCalled = true;
				Call(b, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour b)
		{
			if (b.enableCalled)
			{
				b.enableCalled = false;
				Call(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (loading || !b.awoken || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(b);
			else Sleep(b);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeSelfFlag == value) return;
			bool before = go.activeInHierarchy;
			go.activeSelfFlag = value;
			bool after = go.activeInHierarchy;
			if (loading || before == after) return;
			if (after) Activate(go.transform);
			else Deactivate(go.transform);
		}

		static void Activate(Transform t)
		{
			foreach (Component c in t.gameObject.components.ToArray())
				if (c is MonoBehaviour && c && t.gameObject.activeInHierarchy) Wake((MonoBehaviour)c);
			foreach (Transform child in t.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child);
		}

		static void Deactivate(Transform t)
		{
			foreach (Component c in t.gameObject.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				Sleep(b);
				StopCoroutines(b);
			}
			foreach (Transform child in t.children.ToArray()) Deactivate(child);
		}

		static void Call(MonoBehaviour b, string name, params object[] args)
		{
			Type type = b.GetType();
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[key] = m;
			}
			if (m == null) return;
			try { m.Invoke(b, args); }
			catch (TargetInvocationException e) { LogError(e.InnerException); }
		}

		internal static void SendCollision(GameObject go, Collision2D collision)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && c) Call((MonoBehaviour)c, "OnCollisionEnter2D", collision);
		}

		static void LogError(Exception e) { Console.Error.WriteLine("error: " + e); }

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Runs a coroutine up to its next yield and notes what it waits for.</summary>
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { LogError(e); more = false; }
				if (!more)
				{
					c.done = true;
					if (c.waiters != null)
						foreach (Coroutine w in c.waiters.ToArray())
							if (!w.done) Step(w);
					return;
				}
				object y = c.routine.Current;
				if (y is IEnumerator) y = StartCoroutine(c.owner, (IEnumerator)y);
				Coroutine child = y as Coroutine;
				if (child != null && child.done) continue;
				if (child != null) (child.waiters = child.waiters ?? new List<Coroutine>()).Add(c);
				c.waitingOn = y;
				c.yieldFrame = frame;
				if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)b) c.done = true;
		}

		// ---- copies and destruction ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool wasLoading = loading;
			loading = true;
			GameObject copy;
			try
			{
				copy = CopyTree(source, null, map);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform))
						Serialized.CopyFields(pair.Key, pair.Value, map);
			}
			finally { loading = wasLoading; }
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (!loading && copy.activeInHierarchy) Activate(copy.transform);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.activeSelfFlag = source.activeSelfFlag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParentKeepLocal(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = AddComponent(go, c.GetType());
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		internal static void Destroy(Object obj)
		{
			if (obj) toDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour) { Sleep((MonoBehaviour)c); StopCoroutines((MonoBehaviour)c); }
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				behaviours.Remove(c as MonoBehaviour);
				return;
			}
			if (go.activeInHierarchy) Deactivate(go.transform);
			else foreach (Component c in go.components) if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
			MarkDestroyed(go.transform);
			go.transform.SetParentKeepLocal(null);
		}

		static void MarkDestroyed(Transform t)
		{
			foreach (Transform child in t.children.ToArray()) MarkDestroyed(child);
			foreach (Component c in t.gameObject.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			}
			t.gameObject.destroyed = true;
		}
	}

	/// <summary>What Instantiate copies: the fields the engine would save with a scene.</summary>
	static class Serialized
	{
		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!IsSerializable(f.FieldType)) continue;
					f.SetValue(to, Copy(f.GetValue(from), map));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			Type element = t.IsArray ? t.GetElementType()
				: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (element != null)
				return !element.IsArray && !(element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(element);
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Copy(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Array array = value as Array;
			if (array != null)
			{
				Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) result.SetValue(Copy(array.GetValue(i), map), i);
				return result;
			}
			IList list = value as IList;
			object copy = Activator.CreateInstance(value.GetType(), true);
			if (list != null)
			{
				foreach (object item in list) ((IList)copy).Add(Copy(item, map));
				return copy;
			}
			CopyFields(value, copy, map);
			return copy;
		}
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		/// <summary>Ends the host after this frame.</summary>
		public static void Quit() { Engine.quitRequested = true; }
		/// <summary>
		/// Prints the address instead of opening it, unlike Unity, which hands it to the system to
		/// open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("url: " + url); }
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += step;
		}
		internal static void Reset() { timeScale = 1; deltaTime = time = realtimeSinceStartup = 0; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; internal set; }
		public Vector2 position { get; internal set; }
	}

	/// <summary>One pointer, set by the host each frame; it is touch 0 too, as a phone reports it.</summary>
	public static class Input
	{
		static bool down, pressed, released;
		internal static void Advance()
		{
			down = Engine.pointerDown;
			pressed = down && !Engine.wasDown;
			released = !down && Engine.wasDown;
			Engine.wasDown = down;
			moved = Engine.pointer.x != Engine.lastPointer.x || Engine.pointer.y != Engine.lastPointer.y;
			Engine.lastPointer = Engine.pointer;
		}
		static bool moved;

		public static Vector3 mousePosition { get { return Engine.pointer; } }
		/// <summary>
		/// Only button 0 ever reports here. Unity reports the other mouse buttons too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
		public static int touchCount { get { return down || released ? 1 : 0; } }
		/// <summary>
		/// The index is ignored, so any index gives the one pointer. Unity throws for an index
		/// outside touchCount.
		/// </summary>
		public static Touch GetTouch(int index)
		{
			TouchPhase phase = pressed ? TouchPhase.Began : released ? TouchPhase.Ended
				: moved ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { phase = phase, position = Engine.pointer };
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>The size the device reports from now on; Engine.Reset goes back to 1280x720.</summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>Kept in memory for the life of the process.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : 0; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
	}
}
