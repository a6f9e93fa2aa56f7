// Stand-in for the Unity engine (not Unity itself): what only the host calls. The scene registry,
// prefabs, frame stepping, input, mouse events, the screen's text, the log and its exception
// count, dataPath, platform, the prefs file and the seed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// Every Step advances time by this fixed thirtieth of a second, whereas Unity's deltaTime
		/// follows the real, varying frame time.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static GUIElement hitElement;
		internal static bool running = true;
		internal static float unscaledNow;
		static long orderCounter, frame;
		static string prefsFile;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		public static string DataPath = Path.Combine(AppContext.BaseDirectory, "data");
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static bool QuitRequested;
		public static int ExceptionCount;
		public static TextWriter Out = Console.Out;
		public static TextWriter LogWriter = Console.Error;

		public static int Seed { set { Random.generator = new System.Random(value); } }

		/// <summary>The file that PlayerPrefs are kept in; setting it loads what it holds.</summary>
		public static string PrefsFile
		{
			get { return prefsFile; }
			set
			{
				prefsFile = value;
				PlayerPrefs.values.Clear();
				if (value == null || !File.Exists(value)) return;
				foreach (var e in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(value)))
					PlayerPrefs.values[e.Key] = e.Value[0] == "i" ? int.Parse(e.Value[1]) : e.Value[0] == "f" ? float.Parse(e.Value[1], System.Globalization.CultureInfo.InvariantCulture) : (object)e.Value[1];
			}
		}

		internal static void SavePrefs()
		{
			if (prefsFile == null) return;
			var data = PlayerPrefs.values.ToDictionary(e => e.Key, e => e.Value is int i ? new[] { "i", i.ToString() } : e.Value is float f ? new[] { "f", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) } : new[] { "s", (string)e.Value });
			File.WriteAllText(prefsFile, JsonSerializer.Serialize(data));
		}

		/// <summary>Clears the scene, time, input, prefs and log count, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray())
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			scenes.Clear();
			Time.now = Time.delta = Time.unscaledDelta = unscaledNow = 0f;
			Time.timeScale = 1f;
			frame = 0;
			Input.ResetInputAxes();
			Input.typed = "";
			Input.mousePosition = Vector3.zero;
			Application.pendingLevel = null;
			Application.currentLevel = "";
			Screen.fullScreen = false;
			PrefsFile = null;
			Platform = RuntimePlatform.LinuxPlayer;
			DataPath = Path.Combine(AppContext.BaseDirectory, "data");
			QuitRequested = false;
			ExceptionCount = 0;
			hitElement = null;
			Seed = 0;
			running = true;
		}

		internal static long NextOrder() { return ++orderCounter; }

		public static void RegisterScene(string name, Action compose) { scenes[name] = compose; }

		public static AudioClip MakeClip(string name, float length) { return new AudioClip { name = name, clipLength = length }; }
		public static Texture2D MakeTexture(string name) { return new Texture2D { name = name }; }

		/// <summary>Takes a hierarchy out of the scene: a template for Instantiate, never found or updated.</summary>
		public static T MakePrefab<T>(T obj) where T : Object
		{
			GameObject go = obj as GameObject ?? ((Component)(Object)obj).gameObject;
			go.isPrefab = true;
			foreach (Transform child in go.transform) MakePrefab(child.gameObject);
			return obj;
		}

		internal static void Log(string text)
		{
			LogWriter.WriteLine(text);
			LogWriter.Flush();
		}

		internal static void Sound(AudioClip clip)
		{
			Out.WriteLine("sound: " + clip.name);
			Out.Flush();
		}

		static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			ExceptionCount++;
			Debug.LogException(e);
		}

		/// <summary>Components of active scene objects, in creation order.</summary>
		internal static IEnumerable<Component> SceneComponents()
		{
			return objects.Where(g => g.InScene && g.activeSelf).SelectMany(g => g.components).Where(c => c.Alive).ToList();
		}

		static IEnumerable<Transform> Hierarchy()
		{
			IEnumerable<Transform> Walk(Transform t) { return new[] { t }.Concat(t.children.Where(c => c.Alive).SelectMany(Walk)); }
			return objects.Where(g => g.InScene && g.transform.parent == null).SelectMany(g => Walk(g.transform)).ToList();
		}

		internal static void Activate(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			if (c is Behaviour b && b.enabled && c.Alive) Call(c, "OnEnable");
		}

		internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name).ToList();
				MethodInfo withArg = methods.FirstOrDefault(m => m.GetParameters().Length == 1
					&& (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
				MethodInfo without = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
				MethodInfo found = hasValue ? withArg ?? without : without;
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>Calls a method by name on a behaviour; an IEnumerator result runs as a coroutine of that name.</summary>
		static bool Invoke(Component c, string name, object value, bool hasValue)
		{
			MethodInfo method = FindMethod(c.GetType(), name, value, hasValue);
			if (method == null) return false;
			try
			{
				object result = method.Invoke(c, method.GetParameters().Length == 1 ? new[] { value } : null);
				if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine, name);
			}
			catch (Exception e) { LogException(e); }
			return true;
		}

		internal static void Call(Component c, string name)
		{
			if (c is MonoBehaviour) Invoke(c, name, null, false);
		}

		internal static int Send(GameObject go, string name, object value, bool hasValue, bool requireReceiver)
		{
			int received = 0;
			if (go.Alive && go.activeSelf)
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
					if (mb.Alive && Invoke(mb, name, value, hasValue)) received++;
			if (received == 0 && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return received;
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasValue)
		{
			int Down(GameObject g)
			{
				if (!g.activeSelf) return 0;
				return Send(g, name, value, hasValue, false) + g.transform.children.ToArray().Sum(c => Down(c.gameObject));
			}
			if (Down(go) == 0) Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			co.lastFrame = frame;
			co.resumeAt = 0f;
			co.waitingFor = null;
			try
			{
				if (!co.routine.MoveNext())
				{
					Stop(co);
					return;
				}
			}
			catch (Exception e)
			{
				LogException(e);
				Stop(co);
				return;
			}
			if (co.routine.Current is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
			else if (co.routine.Current is Coroutine other) co.waitingFor = other;
		}

		static void Stop(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (var co in coroutines.Where(c => c.owner == owner && (name == null || c.methodName == name)).ToArray()) Stop(co);
		}

		/// <summary>Loads a scene at once: the old objects go, the composer builds the new one, then Awake and OnEnable.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action compose))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var go in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			running = false;
			try { compose(); }
			finally { running = true; }
			Application.currentLevel = name;
			foreach (var c in SceneComponents().OrderBy(c => c.order).ToArray())
				if (c.Alive && c.gameObject.activeSelf) Activate(c);
		}

		/// <summary>Runs one frame: Start and Update, coroutines and Invokes, LateUpdate, Destroys, then a pending level load.</summary>
		public static void Step()
		{
			frame++;
			unscaledNow += FrameTime;
			Time.unscaledDelta = FrameTime;
			Time.delta = FrameTime * Time.timeScale;
			Time.now += Time.delta;

			var behaviours = SceneComponents().OfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
			foreach (var b in behaviours.Where(b => !b.started && b.awoken))
			{
				b.started = true;
				Call(b, "Start");
			}
			foreach (var b in behaviours) if (Updating(b)) Call(b, "Update");

			foreach (var co in coroutines.ToArray())
			{
				if (co.done || co.lastFrame == frame) continue;
				if (!co.owner.Alive || !co.owner.gameObject.activeSelf) continue;
				if (co.waitingFor != null ? !co.waitingFor.done : co.resumeAt > Time.time) continue;
				Resume(co);
			}
			foreach (var inv in invokes.Where(i => i.due <= Time.time).ToArray())
			{
				invokes.Remove(inv);
				if (inv.owner.Alive) Invoke(inv.owner, inv.method, null, false);
			}

			foreach (var b in behaviours) if (Updating(b)) Call(b, "LateUpdate");

			foreach (var d in destroyQueue.Where(d => d.due <= Time.time).ToArray())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}

			Input.pressed.Clear();
			Array.Clear(Input.mousePressed);
			Input.typed = "";
			hitElement = null;

			if (Application.pendingLevel != null)
			{
				string level = Application.pendingLevel;
				Application.pendingLevel = null;
				LoadScene(level);
			}
		}

		/// <summary>
		/// Checks only the object's own activeSelf, not its parents; Unity skips a behaviour whose
		/// parent is inactive, so here a child under a deactivated parent still gets Update and
		/// LateUpdate.
		/// </summary>
		static bool Updating(MonoBehaviour b) { return b.Alive && b.started && b.enabled && b.gameObject.InScene && b.gameObject.activeSelf; }

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.Where(c => !(c is Transform)).ToArray()) DestroyNow(c);
				go.transform.destroyed = true;
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c.gameObject.InScene && c.gameObject.activeSelf && c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
				if (c.awoken) Call(c, "OnDestroy");
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour m)
				{
					StopCoroutines(m, null);
					invokes.RemoveAll(i => i.owner == m);
				}
			}
			obj.destroyed = true;
		}

		/// <summary>Clones the whole hierarchy of original, copying every field and pointing references inside it at the clones.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component from, Component to)>();

			GameObject Copy(GameObject src)
			{
				var dst = new GameObject(src.name) { tag = src.tag };
				dst.activeSelf = src.activeSelf;
				map[src] = dst;
				map[src.transform] = dst.transform;
				dst.transform.localPosition = src.transform.localPosition;
				dst.transform.localScale = src.transform.localScale;
				dst.transform.localRotation = src.transform.localRotation;
				foreach (var c in src.components.Where(c => !(c is Transform) && c.Alive))
				{
					var clone = dst.Attach((Component)Activator.CreateInstance(c.GetType(), true));
					map[c] = clone;
					pairs.Add((c, clone));
				}
				foreach (Transform child in src.transform.children.Where(c => c.Alive).ToArray())
				{
					Transform t = Copy(child.gameObject).transform;
					t.parentTransform = dst.transform;
					dst.transform.children.Add(t);
				}
				return dst;
			}

			GameObject root = Copy(source);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;

			foreach (var (from, to) in pairs)
			{
				for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map));
				// Gives the clone its own material; Unity's Instantiate leaves the copy sharing
				// the original's sharedMaterial.
				if (to is Renderer r && r.sharedMaterial != null) r.sharedMaterial = new Material(r.sharedMaterial);
			}

			// While a scene composer runs, running is false, so clones made then get Awake and
			// OnEnable only in LoadScene's later pass, whereas Unity's Instantiate calls Awake on
			// an active clone at once.
			if (running)
				foreach (var (_, to) in pairs)
					if (to.Alive && to.gameObject.activeSelf) Activate(to);
			return map[original];
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					var array = (Array)a.Clone();
					for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
					return array;
				case IList list when value.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) copy.Add(CopyValue(item, map));
					return copy;
			}
			Type type = value.GetType();
			if (type.IsClass && Attribute.IsDefined(type, typeof(SerializableAttribute)) && type.Namespace != "System" && !(value is Delegate))
			{
				object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(clone, CopyValue(f.GetValue(value), map));
				return clone;
			}
			return value;
		}

		// Input, fed by the host before each frame.
		public static void KeyDown(string name) { Input.held.Add(name); Input.pressed.Add(name); }
		public static void KeyUp(string name) { Input.held.Remove(name); }
		public static void Type(string text) { Input.typed = text; }
		public static void MouseMove(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
		public static void MouseButton(int button, bool down)
		{
			Input.mouseHeld[button] = down;
			if (down) Input.mousePressed[button] = true;
		}

		/// <summary>Sends a mouse event (OnMouseDown, ...) to an object; until its OnMouseExit GUILayer.HitTest answers its element.</summary>
		public static void MouseEvent(GameObject go, string name)
		{
			hitElement = name == "OnMouseExit" ? null : go.GetComponent(typeof(GUIElement)) as GUIElement;
			if (go.Alive && go.activeSelf) Send(go, name, null, false, false);
		}

		public static GameObject FindActive(string name, int nth)
		{
			return Hierarchy().Select(t => t.gameObject).Where(g => g.activeSelf && g.name == name).Skip(nth - 1).FirstOrDefault();
		}

		/// <summary>The screen: a line for each active object that shows a text or a texture, in hierarchy order.</summary>
		public static List<string> ScreenLines()
		{
			var lines = new List<string>();
			foreach (Transform t in Hierarchy())
			{
				GameObject go = t.gameObject;
				if (!go.activeSelf) continue;
				string path = string.Join("/", PathOf(t));
				var guiText = go.GetComponent<GUIText>();
				var mesh = go.GetComponent<TextMesh>();
				var guiTexture = go.GetComponent<GUITexture>();
				var renderer = go.GetComponent<Renderer>();
				if (guiText != null && guiText.enabled && guiText.text != "") lines.Add(path + ": " + guiText.text);
				else if (mesh != null && (renderer == null || renderer.enabled) && mesh.text != "") lines.Add(path + ": " + mesh.text);
				else if (guiTexture != null && guiTexture.enabled || renderer != null && renderer.enabled && mesh == null)
				{
					Vector3 p = ScreenPlace(go);
					lines.Add(path + " @" + (int)p.x + "," + (int)p.y + ": [" + (guiTexture != null && guiTexture.enabled ? guiTexture.texture : renderer.material.mainTexture)?.name + "]");
				}
			}
			return lines;
		}

		/// <summary>Where an object shows on the screen: a GUI element's viewport position times the screen size, else the main camera's screen point.</summary>
		public static Vector3 ScreenPlace(GameObject go)
		{
			Vector3 p = go.transform.position;
			if (go.GetComponent(typeof(GUIElement)) != null) return new Vector3(p.x * Screen.width, p.y * Screen.height, 0);
			return Camera.main != null ? Camera.main.WorldToScreenPoint(p) : p;
		}

		static IEnumerable<string> PathOf(Transform t) { return t.parent == null ? new[] { t.name } : PathOf(t.parent).Append(t.name); }

		/// <summary>Application.Quit's work: OnApplicationQuit on every behaviour.</summary>
		public static void Quit()
		{
			foreach (var c in SceneComponents().ToArray()) Call(c, "OnApplicationQuit");
			SavePrefs();
		}
	}
}
