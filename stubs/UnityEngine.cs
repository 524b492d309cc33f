// A plain stand-in for the Unity engine, which can't run here: only the members that the scripts
// call, and Scene, which runs the frames as the engine would. Not the engine itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
		public static Object FindObjectOfType(Type type) => Scene.objects.SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
		/// <summary>
		/// Does nothing here; Unity keeps the target alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {}
		public static void Destroy(Object obj, float t = 0) => Scene.pending.Add((obj, Time.time + t));
		/// <summary>
		/// The copy keeps the original's name, where Unity appends (Clone). Its components are
		/// shallow copies, so their reference fields still point where the original's do.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var copy = Copy((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
		static GameObject Copy(GameObject original, Transform parent) {
			var copy = (GameObject)original.MemberwiseClone();
			copy.components = original.components.ConvertAll(c => { var k = (Component)c.MemberwiseClone(); k.gameObject = copy; return k; });
			copy.transform = copy.Get<Transform>();
			copy.transform.children = new List<Transform>();
			copy.transform.parent = parent;
			Scene.objects.Add(copy);
			foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform);
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		public GameObject() {
			transform = (Transform)AddComponent(typeof(Transform));
			Scene.objects.Add(this);
		}
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		internal T Get<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Rigidbody rigidbody => Get<Rigidbody>();
		public Collider collider => Get<Collider>();
		public AudioSource audio => Get<AudioSource>();
		public Renderer renderer => Get<Renderer>();
		static string Path(GameObject o) => o.transform.parent ? Path(o.transform.parent.gameObject) + "/" + o.name : o.name;
		public static GameObject Find(string name) => Scene.objects.Find(o => ("/" + Path(o)).EndsWith("/" + name));
		public static GameObject[] FindGameObjectsWithTag(string tag) => Scene.objects.Where(o => o.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Collider collider => gameObject.collider;
		public AudioSource audio => gameObject.audio;
		public Renderer renderer => gameObject.renderer;
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public static void print(object message) => Console.WriteLine(message);
	}

	public class Transform : Component {
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
		public Quaternion rotation;
		public Transform parent {
			get => up;
			set { var p = position; up?.children.Remove(this); up = value; value?.children.Add(this); position = p; }
		}
		public Vector3 position {
			// Only the parents' local positions are added; unlike Unity, the parents' rotation and
			// scale don't apply.
			get => up ? up.position + localPosition : localPosition;
			set => localPosition = up ? value - up.position : value;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
	}

	public class Collider : Component {
		public bool isTrigger;
	}

	public class AudioSource : Component {
		public void Play() => Console.WriteLine("Play " + gameObject.name);
	}

	public class Renderer : Component {
		public Material sharedMaterial;
		/// <summary>
		/// Returns the same object as sharedMaterial, where Unity's material gives the renderer its
		/// own copy.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
	}

	public class Material : Object {
		public Vector2 mainTextureOffset;
		public void SetTextureOffset(string propertyName, Vector2 offset) => mainTextureOffset = offset;
	}

	public class Camera : Component {
		/// <summary>
		/// Returns the first Camera in the scene whatever its tag, where Unity picks an enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main => (Camera)FindObjectOfType(typeof(Camera));
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###})";
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion();
	}

	// Only translation and scale: the scripts' GUI matrix has no rotation.
	public struct Matrix4x4 {
		internal Vector3 t, s;
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { t = pos, s = s };
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() => $"({x}, {y}, {width}, {height})";
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public enum KeyCode { Space, Escape }
	public enum TouchPhase { Began }
	public struct Touch {
		public TouchPhase phase;
	}

	// The engine fills keys, touches and click for one frame.
	public static class Input {
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Touch[] touches = new Touch[0];
		public static Vector2? click;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Application {
		public static bool quit;
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		public static void Quit() => quit = true;
	}

	public static class PlayerPrefs {
		public static string file = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, int> Load() => File.Exists(file) ? File.ReadLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		public static int GetInt(string key) => Load().TryGetValue(key, out var value) ? value : 0;
		public static void SetInt(string key, int value) {
			var prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
		public static float Abs(float f) => Math.Abs(f);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public class GUISkin {}
	public class GUIStyle {}

	// Records each control it draws, for the engine to show.
	public static class GUI {
		public static Matrix4x4 matrix;
		public static GUISkin skin;
		public static List<string> drawn = new List<string>();
		static void Draw(string kind, Rect r, string text, string style) => drawn.Add($"{kind} {style} \"{text}\" {r}");
		public static void Box(Rect position, string text, string style) => Draw("Box", position, text, style);
		public static void Label(Rect position, string text, string style) => Draw("Label", position, text, style);
		public static bool Button(Rect r, string text, string style) {
			Draw("Button", r, text, style);
			if (!(Input.click is Vector2 c)) return false;
			float x = (c.x - matrix.t.x) / matrix.s.x, y = (c.y - matrix.t.y) / matrix.s.y;
			return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}
	}

	// What the engine does: holds the scene and runs its frames.
	public static class Scene {
		public const float step = 0.02f;
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float time)> pending = new List<(Object, float)>();

		static void Leave(GameObject o, bool destroy) {
			objects.Remove(o);
			if (destroy) foreach (var x in o.components.Append<Object>(o)) x.destroyed = true;
			foreach (var child in o.transform.children) Leave(child.gameObject, destroy);
		}
		// Takes a template out of the scene, as Unity keeps a prefab.
		public static GameObject Prefab(GameObject o) { Leave(o, false); return o; }
		public static void Clear() {
			foreach (var o in objects.ToList()) Leave(o, true);
			pending.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			Application.quit = false;
		}

		static void Call(MonoBehaviour b, string method, params object[] args) =>
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
		static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

		public static void Frame() {
			// A fixed step per frame, where Unity's deltaTime is the real duration of the frame.
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var b in Behaviours().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
			foreach (var b in Behaviours()) Call(b, "Update");
			foreach (var r in objects.Select(o => o.rigidbody).Where(r => r && !r.isKinematic)) {
				r.velocity.y -= 9.81f * Time.deltaTime;
				r.transform.position += r.velocity * Time.deltaTime;
			}
			// OnGUI runs for the frame's input, then again to draw, as the engine's repaint does.
			for (int pass = 0; pass < 2; pass++) {
				GUI.drawn.Clear();
				foreach (var b in Behaviours()) Call(b, "OnGUI");
				Input.click = null;
			}
			foreach (var p in pending.Where(p => p.time <= Time.time).ToList()) {
				pending.Remove(p);
				// Only GameObjects leave the scene; a component passed to Destroy is dropped,
				// where Unity removes it.
				if (p.obj is GameObject o) Leave(o, true);
			}
			Input.keys.Clear();
			Input.touches = new Touch[0];
		}

		// As the physics engine does when the body enters a trigger collider.
		public static void Trigger(GameObject body, Collider other) {
			// Only the body's scripts get the call; Unity also sends OnTriggerEnter to the
			// trigger's own object.
			foreach (var b in body.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnTriggerEnter", other);
		}
	}
}
