// Stand-in for the Unity engine (UnityEngine): objects with components, the lifecycle and
// coroutines as Unity calls them, SendMessage, Instantiate, the Find calls, input, time and
// PlayerPrefs kept in a file. Nothing is drawn. The host (example/) registers the scenes and
// steps the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using static System.Globalization.CultureInfo;

namespace UnityEngine {

	/// <summary>
	/// The host's side of the engine: scenes by name, the objects of the loaded scene and the frame loop.
	/// </summary>
	public static class Engine {
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string sceneName;
		internal static List<GameObject> objects = new List<GameObject>();
		static bool loading;
		static string pending;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// As Unity, the scene is loaded at the start of the next frame.
		public static void LoadScene(string name) {
			pending = name;
		}

		internal static void Call(object target, string method) {
			// Unity calls lifecycle methods by name without this reflection; this stub finds them
			// with a lookup that ignores visibility and runs only overloads that take no
			// parameters.
			target.GetType().GetMethod(method, flags, null, Type.EmptyTypes, null)?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static bool Call(object target, string method, object[] args, Func<MethodInfo, bool> filter) {
			MethodInfo m = target.GetType().GetMethods(flags).FirstOrDefault(i => i.Name == method && filter(i));
			if (m == null) return false;
			ParameterInfo[] p = m.GetParameters();
			object[] values = p.Select((i, n) => n < args.Length && args[n] is IConvertible && i.ParameterType.IsPrimitive ?
				Convert.ChangeType(args[n], i.ParameterType) : n < args.Length ? args[n] : null).ToArray();
			m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
			return true;
		}

		// Awake, OnEnable and OnDisable follow whether each behaviour is active and enabled.
		internal static void Refresh(GameObject go, bool children = true) {
			if (loading) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) {
				bool on = go.activeInHierarchy && b.enabled && !go.destroyed;
				if (on && !b.awoken) {
					b.awoken = true;
					Call(b, "Awake");
				}
				if (on != b.isOn) {
					b.isOn = on;
					if (!go.activeInHierarchy) b.routines.Clear();
					Call(b, on ? "OnEnable" : "OnDisable");
				}
			}
			if (children) foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		static MonoBehaviour[] Behaviours() {
			return objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
		}

		public static void Step(float dt = 0.02f) {
			if (pending != null) {
				objects.Clear();
				sceneName = pending;
				pending = null;
				loading = true;
				scenes[sceneName]();
				loading = false;
				foreach (GameObject g in objects.ToArray()) Refresh(g, false);
			}
			Time.deltaTime = dt;
			Time.now += dt;
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.isOn && !b.started) {
					b.started = true;
					Call(b, "Start");
				}
			}
			// Unity may run FixedUpdate zero or several times per frame on its own timestep; here
			// it runs exactly once per Step, before Update. Coroutines resume in the null pass,
			// between Update and LateUpdate.
			foreach (string m in new[] { "FixedUpdate", "Update", null, "LateUpdate" }) {
				foreach (MonoBehaviour b in Behaviours()) {
					if (m == null && b.gameObject.activeInHierarchy) b.Resume();
					else if (m != null && b.isOn && b.started) Call(b, m);
				}
			}
			Input.EndFrame();
		}

		public static void Run(float seconds, float dt = 0.02f) {
			for (float t = 0; t < seconds - dt / 2; t += dt) Step(dt);
		}

		internal static GameObject Clone(GameObject o, Transform parent, Dictionary<object, object> map) {
			GameObject g = new GameObject(o.name) { tag = o.tag, layer = o.layer, activeSelf = o.activeSelf };
			map[o] = g;
			map[o.transform] = g.transform;
			g.transform.localScale = o.transform.localScale;
			if (parent != null) {
				g.transform.parent = parent;
				g.transform.localPosition = o.transform.localPosition;
				g.transform.localRotation = o.transform.localRotation;
			} else {
				g.transform.position = o.transform.position;
				g.transform.rotation = o.transform.rotation;
			}
			foreach (Component c in o.components.Where(c => !(c is Transform))) {
				Component k = c.Clone();
				k.gameObject = g;
				g.components.Add(k);
				map[c] = k;
			}
			foreach (Transform t in o.transform.children) Clone(t.gameObject, g.transform, map);
			return g;
		}

		// References into the original point at the clone's parts; arrays and lists are copied.
		internal static void Remap(Component c, Dictionary<object, object> map) {
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(flags | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					if (v is Array a) {
						a = (Array)a.Clone();
						for (int i = 0; i < a.Length; i++) {
							if (a.GetValue(i) is Object e && map.TryGetValue(e, out object n)) a.SetValue(n, i);
						}
						f.SetValue(c, a);
					} else if (v is ICollection) {
						f.SetValue(c, Activator.CreateInstance(v.GetType(), v));
					} else if (v is Object && map.TryGetValue(v, out object n)) {
						f.SetValue(c, n);
					}
				}
			}
		}
	}

	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Unlike Unity, where a destroyed object converts to false, this conversion only tests the
		/// reference, so a destroyed object still converts to true.
		/// </summary>
		public static implicit operator bool(Object o) {
			return o != null;
		}

		public static GameObject Instantiate(GameObject original) {
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = Engine.Clone(original, null, map);
			clone.name = original.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component>()) Engine.Remap(c, map);
			Engine.Refresh(clone);
			return clone;
		}

		/// <summary>
		/// Unity delays destruction until the end of the frame and calls OnDestroy; this stub
		/// removes the object at once and calls only OnDisable.
		/// </summary>
		public static void Destroy(GameObject obj) {
			foreach (Transform t in obj.transform.children.ToArray()) Destroy(t.gameObject);
			obj.destroyed = true;
			Engine.Refresh(obj, false);
			Engine.objects.Remove(obj);
		}

		public static T FindObjectOfType<T>() where T : Component {
			return Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; internal set; } = true;
		internal List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.type) == null) AddComponent(r.type);
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Refresh(this, false);
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(Type type) {
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		// Unity's default: the message must have a receiver, else it logs an error.
		public void SendMessage(string methodName, object value = null) {
			if (!activeInHierarchy) return;
			object[] args = value == null ? new object[0] : new[] { value };
			bool received = false;
			foreach (Component c in components.ToArray()) {
				received |= Engine.Call(c, methodName, args, m => m.GetParameters().Length <= args.Length);
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value = null) {
			gameObject.SendMessage(methodName, value);
		}

		internal virtual Component Clone() {
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component {
		bool on = true;
		internal bool awoken, started, isOn;
		internal List<Coroutine> routines = new List<Coroutine>();

		public bool enabled {
			get { return on; }
			set { on = value; Engine.Refresh(gameObject, false); }
		}

		// As Unity, the routine runs at once up to its first yield.
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { routine = routine };
			if (c.Next()) routines.Add(c);
			return c;
		}

		public void StopAllCoroutines() {
			routines.Clear();
		}

		internal void Resume() {
			foreach (Coroutine c in routines.ToArray()) {
				if (Time.now >= c.resumeAt - 1e-6 && routines.Contains(c) && !c.Next()) routines.Remove(c);
			}
		}

		internal override Component Clone() {
			MonoBehaviour b = (MonoBehaviour)base.Clone();
			b.awoken = b.started = b.isOn = false;
			b.routines = new List<Coroutine>();
			return b;
		}
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal double resumeAt;

		internal bool Next() {
			if (!routine.MoveNext()) return false;
			// In Unity, yielding a Coroutine or another IEnumerator waits for it to finish; here
			// any yield other than WaitForSeconds resumes on the next frame.
			resumeAt = routine.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
			return true;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public enum Space { World, Self }

	public class Transform : Component {
		Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// As Unity, a new parent keeps the world position and rotation.
		public Transform parent {
			get { return parentT; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>
		/// Unity's TransformPoint also applies scale; this stub ignores localScale in all position
		/// math.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) {
			return position + rotation * p;
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			return Quaternion.Inverse(rotation) * (p - position);
		}

		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) {
			Quaternion q = Quaternion.Euler(x, y, z);
			rotation = relativeTo == Space.World ? q * rotation : rotation * q;
		}

		public void LookAt(Transform target) {
			rotation = Quaternion.LookRotation(target.position - position);
		}
	}

	public static class Time {
		public static float deltaTime;
		internal static double now;
	}

	/// <summary>
	/// Buttons and axes as the host sets them; a press and a release count for the frame they fall in.
	/// </summary>
	public static class Input {
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetButtonUp(string name) { return up.Contains(name); }
		/// <summary>
		/// Unity smooths keyboard axes over time; here GetAxis returns the set value unchanged.
		/// </summary>
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }

		public static void Press(string name) {
			held.Add(name);
			down.Add(name);
		}

		public static void Release(string name) {
			held.Remove(name);
			up.Add(name);
		}

		public static void SetAxis(string name, float value) {
			axes[name] = value;
		}

		internal static void EndFrame() {
			down.Clear();
			up.Clear();
		}

		public static void Reset() {
			EndFrame();
			held.Clear();
			axes.Clear();
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
		/// <summary>
		/// Unity's float Range can return max; NextDouble stays below 1, so here max is never
		/// reached.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	/// <summary>
	/// Kept in a file; what Save writes is there when the program starts again.
	/// </summary>
	public static class PlayerPrefs {
		static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> data;

		static Dictionary<string, string> Data {
			get {
				if (data == null) {
					data = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) :
						new Dictionary<string, string>();
				}
				return data;
			}
		}

		// The host: where the prefs live; they are read again from there, as after a restart.
		public static void Open(string path) {
			file = path;
			data = null;
		}

		/// <summary>
		/// Unity also writes the prefs when the application quits; here they reach the file only
		/// when Save is called.
		/// </summary>
		public static void Save() { File.WriteAllLines(file, Data.Select(kv => kv.Key + "\t" + kv.Value)); }
		public static void SetInt(string key, int value) { Data[key] = value.ToString(InvariantCulture); }
		public static void SetFloat(string key, float value) { Data[key] = value.ToString(InvariantCulture); }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static int GetInt(string key, int value = 0) { return Data.TryGetValue(key, out string v) ? int.Parse(v, InvariantCulture) : value; }
		public static float GetFloat(string key, float value = 0f) { return Data.TryGetValue(key, out string v) ? float.Parse(v, InvariantCulture) : value; }
		public static string GetString(string key, string value = "") { return Data.TryGetValue(key, out string v) ? v : value; }
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }

	public class RequireComponent : Attribute {
		internal Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
