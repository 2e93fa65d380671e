// Stand-in for the Unity engine: what the game's scripts call, and the host calls (class Engine) that the example and
// the tests use. It leaves out drawing, sound and rigid-body physics: colliders are axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
		internal N.Vector3 n => new N.Vector3(x, y, z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.n * f);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.n, b.n, Math.Clamp(t, 0, 1)));
	}

	public struct Quaternion {
		internal N.Quaternion q;
		internal Quaternion(N.Quaternion q) { this.q = q; }
		internal Quaternion inverse => new Quaternion(N.Quaternion.Inverse(q));
		public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.n), angle * Mathf.Deg2Rad));
		// b first, then a
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
		public static Vector3 operator *(Quaternion a, Vector3 v) => new Vector3(N.Vector3.Transform(v.n, a.q));
		// the engine's order: z, then x, then y
		public Vector3 eulerAngles {
			get {
				float x = q.X, y = q.Y, z = q.Z, w = q.W;
				return new Vector3(Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))), Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))), Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
			}
		}
		static float Degrees(float radians) => (radians / Mathf.Deg2Rad % 360 + 360) % 360;
	}

	public struct Color {
		public float r, g, b;
		public static Color red => new Color { r = 1 };
		public static Color blue => new Color { b = 1 };
	}

	public static class Mathf {
		public const float Deg2Rad = MathF.PI / 180;
		public static float Sin(float f) => MathF.Sin(f);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public enum KeyCode { E }

	public static class Input {
		public static Vector3 mousePosition => Engine.mouse;
		public static float GetAxis(string axisName) => Engine.axes.GetValueOrDefault(axisName);
		public static bool GetMouseButton(int button) => Engine.held[button];
		public static bool GetMouseButtonDown(int button) => Engine.pressed[button];
		public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
	}

	public static class Screen {
		public static bool lockCursor;
	}

	public static class Application {
		public static string loadedLevelName;
		public static void LoadLevel(string name) { Engine.level = name; }
		public static void Quit() { Engine.quit = true; }
	}

	public static class Resources {
		public static Object Load(string path) => Engine.prefabs.GetValueOrDefault(path);
	}

	public class Object {
		public string name;

		/// <summary>
		/// A component comes off at once, while a GameObject is only marked here and removed with
		/// its children at the end of Frame; Unity defers both until after the current frame's
		/// updates.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject gameObject)
				Engine.doomed.Add(gameObject);
			else if (obj is Component component)
				component.gameObject.components.Remove(component);
		}

		/// <summary>
		/// The copy keeps the source's name, is active even when the source is not, and leaves the
		/// children out; Unity adds "(Clone)" to the name, keeps the source's active state and
		/// copies the whole hierarchy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var source = (GameObject)original;
			var copy = new GameObject(source.name) { tag = source.tag };
			copy.transform.localScale = source.transform.localScale;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var component in source.components.Skip(1))
				copy.Attach((Component)component.MemberwiseClone());
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
	}

	public class Behaviour : Component {
		bool on = true;
		internal bool started;
		internal bool Live => on && gameObject.activeInHierarchy;

		public bool enabled {
			get => on;
			set { bool was = Live; on = value; if (Live != was) Send(value ? "OnEnable" : "OnDisable"); }
		}

		// to the script's method of that name, private or not
		internal void Send(string message, params object[] args) {
			var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
		}
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Time.time + time)); }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		bool activeSelf = true;
		public Transform transform { get; }
		internal List<Component> components = new();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			var scripts = Engine.All<Behaviour>();
			var was = scripts.ConvertAll(script => script.Live);
			activeSelf = value;
			for (int i = 0; i < scripts.Count; i++)
				if (scripts[i].Live != was[i])
					scripts[i].Send(was[i] ? "OnDisable" : "OnEnable");
		}

		public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

		internal Component Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			if (component is Behaviour script && script.Live)
				script.Send("OnEnable");
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
	}

	// position is the parent's position plus the parent's rotation applied to localPosition: scale is not carried down
	public class Transform : Component {
		public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = new Quaternion(N.Quaternion.Identity);
		Transform parentNode;

		public Transform parent {
			get => parentNode;
			set { Vector3 p = position; Quaternion r = rotation; parentNode = value; position = p; rotation = r; }
		}

		public Vector3 position {
			get => parentNode == null ? localPosition : parentNode.position + parentNode.rotation * localPosition;
			set => localPosition = parentNode == null ? value : parentNode.rotation.inverse * (value - parentNode.position);
		}

		public Quaternion rotation {
			get => parentNode == null ? localRotation : parentNode.rotation * localRotation;
			set => localRotation = parentNode == null ? value : parentNode.rotation.inverse * value;
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public Vector3 up => rotation * new Vector3(0, 1, 0);

		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle, axis) * rotation; }
	}

	// an axis-aligned box of its transform's localScale, centred on its position
	public class Collider : Component {
		public bool isTrigger, enabled = true;
		internal bool Live => enabled && gameObject.activeInHierarchy;

		internal bool Overlaps(Collider other, Vector3 at) {
			N.Vector3 distance = N.Vector3.Abs((at - other.transform.position).n) * 2, room = (transform.localScale + other.transform.localScale).n;
			return distance.X < room.X && distance.Y < room.Y && distance.Z < room.Z;
		}
	}

	public class CharacterController : Collider {
		/// <summary>
		/// All or nothing: if the box at the target overlaps any live solid collider, the
		/// controller stays put, whereas Unity's controller moves as far as it can and slides
		/// along.
		/// </summary>
		public void Move(Vector3 motion) {
			Vector3 to = transform.position + motion;
			if (enabled && !Engine.All<Collider>().Any(c => c.Live && !c.isTrigger && c.gameObject != gameObject && Overlaps(c, to)))
				transform.position = to;
		}
	}

	// no rigid-body physics
	public class Rigidbody : Component { }

	public struct Ray {
		public Vector3 origin, direction;
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = default;
			foreach (var c in Engine.All<Collider>().FindAll(c => c.Live)) {
				N.Vector3 from = (ray.origin - c.transform.position).n, half = c.transform.localScale.n / 2, d = ray.direction.n;
				// With near starting at 0, a ray whose origin is inside a box hits it at distance
				// 0; Unity's raycast does not report colliders that contain the origin.
				float near = 0, far = distance;
				for (int i = 0; i < 3; i++) {
					float t1 = (-half[i] - from[i]) / d[i], t2 = (half[i] - from[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far) {
					distance = near;
					hitInfo.transform = c.transform;
				}
			}
			return hitInfo.transform != null;
		}
	}

	public class Camera : Component {
		public static Camera main => Engine.All<Camera>().Find(c => c.tag == "MainCamera" && c.gameObject.activeInHierarchy);

		// an 800 x 600 screen, 60 degrees of vertical field of view
		public Ray ScreenPointToRay(Vector3 position) {
			float f = MathF.Tan(MathF.PI / 6) / 300;
			var through = new Vector3((position.x - 400) * f, (position.y - 300) * f, 1);
			return new Ray { origin = transform.position, direction = new Vector3(N.Vector3.Normalize((transform.rotation * through).n)) };
		}
	}

	// no sound: a source plays for its clip's length, in seconds of game time, or until Stop
	public class AudioSource : Component {
		public float length;
		float end;
		public bool isPlaying => Time.time < end;
		public void Play() { end = Time.time + length; }
		public void Stop() { end = 0; }
	}

	// the host's side, for the example and the tests
	public static class Engine {
		public static List<GameObject> objects = new();
		public static Dictionary<string, Action> levels = new();
		public static Dictionary<string, Object> prefabs = new();
		public static Dictionary<string, float> axes = new();
		public static bool[] held = new bool[3], pressed = new bool[3];
		public static List<KeyCode> keys = new();
		public static Vector3 mouse;
		public static bool quit;
		internal static string level;
		internal static List<GameObject> doomed = new();
		internal static List<(MonoBehaviour script, string method, float time)> invokes = new();
		static HashSet<(Collider, Collider)> touching = new();

		internal static List<T> All<T>() => objects.SelectMany(o => o.components.OfType<T>()).ToList();

		public static void Frame(float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			var scripts = All<MonoBehaviour>().FindAll(script => script.Live);
			scripts.ForEach(script => script.Send("FixedUpdate"));
			Triggers();
			foreach (var script in scripts) {
				if (!script.Live)
					continue;
				// Start runs here, after that frame's FixedUpdate and trigger messages, whereas
				// Unity calls Start before an object's first FixedUpdate.
				if (!script.started) {
					script.started = true;
					script.Send("Start");
				}
				script.Send("Update");
			}
			foreach (var due in invokes.FindAll(i => i.time <= Time.time)) {
				invokes.Remove(due);
				due.script.Send(due.method);
			}
			objects.RemoveAll(o => {
				for (var t = o.transform; t != null; t = t.parent)
					if (doomed.Contains(t.gameObject))
						return true;
				return false;
			});
			doomed.Clear();
			if (level != null) {
				objects.Clear();
				invokes.Clear();
				Application.loadedLevelName = level;
				level = null;
				levels[Application.loadedLevelName]();
			}
		}

		static void Triggers() {
			var colliders = All<Collider>().FindAll(c => c.Live);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					// Any pair with a trigger gets messages, even if neither object has a
					// Rigidbody or CharacterController; Unity sends none between two colliders
					// that both lack one.
					if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && a.Overlaps(b, a.transform.position))
						now.Add((a, b));
				}
			foreach (var pair in now)
				Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in touching)
				if (!now.Contains(pair) && objects.Contains(pair.Item1.gameObject) && objects.Contains(pair.Item2.gameObject))
					Touch(pair, "OnTriggerExit");
			touching = now;
		}

		// to the scripts of both objects, each with the other collider
		static void Touch((Collider a, Collider b) pair, string message) {
			foreach (var script in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList())
				script.Send(message, pair.b);
			foreach (var script in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList())
				script.Send(message, pair.a);
		}
	}
}
