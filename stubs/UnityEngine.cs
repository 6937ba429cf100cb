// Stand-in for the Unity engine (UnityEngine, with the old iPhone* members): not Unity itself, only the members
// that the game's scripts call, written from how they call them, and the player loop that the host (example/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	// The player loop, the scene, the frame's input and what a frame shows and raises; driven by the host.
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject>();
		public static List<string> events = new List<string>();
		public static List<string> screen = new List<string>();
		public static bool quit;
		public static Vector2? click; // screen pixel, origin top left
		public static string key; // a KeyCode name, or "left" / "right"
		public static iPhoneTouch? touch;
		internal static bool click_used;
		internal static double now;
		static List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public double until;
		}

		public static void Reset() {
			scene.Clear(); events.Clear(); screen.Clear(); routines.Clear();
			quit = false; now = 0; click = null; key = null; touch = null;
			PlayerPrefs.prefs = null;
		}

		public static void Raise(string text) {
			events.Add(text);
		}

		// One frame: Start and Update, then coroutines, then OnGUI, then time and sound run on.
		public static void Frame() {
			var behaviours = new List<MonoBehaviour>();
			foreach (var go in scene.ToArray())
				foreach (var c in go.components)
					if (c is MonoBehaviour m) behaviours.Add(m);
			foreach (var m in behaviours) {
				if (!Live(m)) continue;
				if (!m.started) {
					m.started = true;
					if (Call(m, "Start") is IEnumerator body) m.StartCoroutine(body);
				}
				if (Live(m)) Call(m, "Update");
			}
			foreach (var r in routines.ToArray()) {
				if (!r.owner.gameObject) { routines.Remove(r); continue; }
				if (r.until > now + 1e-6) continue;
				Step(r);
			}
			screen.Clear();
			click_used = false;
			foreach (var m in behaviours) {
				if (!Live(m)) continue;
				GUI.Reset();
				Call(m, "OnGUI");
			}
			foreach (var go in scene)
				foreach (var c in go.components)
					if (c is AudioSource a) a.Run(Time.deltaTime);
			now += Time.deltaTime;
			click = null; key = null; touch = null;
		}

		static bool Live(MonoBehaviour m) {
			return m.enabled && m.gameObject;
		}

		static object Call(MonoBehaviour m, string name) {
			var id = (m.GetType(), name);
			if (!methods.TryGetValue(id, out var method))
				methods[id] = method = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if (method == null) return null;
			try {
				return method.Invoke(m, null);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine("Exception in " + m.GetType().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			var r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Step(r);
		}

		static void Step(Routine r) {
			try {
				if (!r.body.MoveNext()) { routines.Remove(r); return; }
			} catch (Exception e) {
				Console.Error.WriteLine("Exception in coroutine of " + r.owner.GetType().Name + ": " + e);
				routines.Remove(r);
				return;
			}
			r.until = now + (r.body.Current is WaitForSeconds w ? w.seconds : Time.deltaTime * 0.5);
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}

		// A live scene copy of a prefab: new components of the same types, their public fields copied.
		public static Object Instantiate(Object original) {
			// Only public fields are copied, and every reference except an array is kept as is,
			// even one to the original's own parts. Unity also copies serialized private fields
			// and points references within the prefab at the clone's own parts.
			var prefab = (GameObject)original;
			var copy = new GameObject(prefab.name + "(Clone)");
			foreach (var c in prefab.components) {
				var n = copy.Add(c.GetType());
				foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
					var v = f.GetValue(c);
					f.SetValue(n, v is System.Array a ? a.Clone() : v);
				}
			}
			return copy;
		}

		/// <summary>
		/// Position and rotation are ignored here, unlike Unity, which places the clone there.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Instantiate(original);
		}

		/// <summary>
		/// Here only a GameObject is destroyed, and it is destroyed at once. Unity also destroys a
		/// component passed to it, and does either at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject go) {
				go.destroyed = true;
				Engine.scene.Remove(go);
			}
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();

		public GameObject(string name, bool in_scene = true) {
			this.name = name;
			if (in_scene) Engine.scene.Add(this);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T AddComponent<T>() where T : Component {
			return (T)Add(typeof(T));
		}

		internal Component Add(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.game_object = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			foreach (var c in components)
				if (c is T t) return t;
			return null;
		}

		public static GameObject Find(string name) {
			return Engine.scene.Find(go => go.name == name);
		}
	}

	public class Component : Object {
		internal GameObject game_object;
		public GameObject gameObject { get { return game_object; } }
		public AudioSource audio { get { return game_object.audio; } }

		public T GetComponent<T>() where T : Component {
			return game_object.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
		}

		public static void print(object message) {
			Engine.Raise("print " + message);
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class TextAsset : Object {
		public string text;
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { }
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float time;
		bool playing;

		public void Play() {
			playing = true;
			Engine.Raise("sound " + clip.name);
		}

		public void Stop() {
			playing = false;
			time = 0;
		}

		public void PlayOneShot(AudioClip one_shot) {
			Engine.Raise("sound " + one_shot.name);
		}

		internal void Run(float delta) {
			if (!playing) return;
			time += delta;
			if (time >= clip.length) Stop();
		}
	}

	// Assets under src/Assets/Resources, copied beside the program.
	public static class Resources {
		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type) {
			var file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
			var name = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
				return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
			if (type.IsAssignableFrom(typeof(Texture2D)) && (File.Exists(file + ".png") || File.Exists(file + ".jpg")))
				return new Texture2D(1, 1) { name = name };
			if (type.IsAssignableFrom(typeof(AudioClip)) && File.Exists(file + ".wav")) {
				// RIFF header: bytes a second at 28, data size at 40
				var wav = File.ReadAllBytes(file + ".wav");
				return new AudioClip { name = name, length = (float)BitConverter.ToInt32(wav, 40) / BitConverter.ToInt32(wav, 28) };
			}
			// A prefab loads as an empty GameObject with no components, unlike Unity, which loads
			// the prefab's components.
			if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
				return new GameObject(name, false);
			return null;
		}
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> prefs;

		/// <summary>
		/// Prefs live in PlayerPrefs.txt under persistentDataPath as key=value lines, and every
		/// SetInt or DeleteAll rewrites the file at once. Unity keeps them in platform storage and
		/// writes them on Save or on quit.
		/// </summary>
		static string File_Path { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Prefs() {
			if (prefs == null) {
				prefs = new Dictionary<string, int>();
				if (File.Exists(File_Path))
					foreach (var line in File.ReadAllLines(File_Path)) {
						var kv = line.Split('=');
						prefs[kv[0]] = int.Parse(kv[1]);
					}
			}
			return prefs;
		}

		static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			var lines = new List<string>();
			foreach (var kv in prefs) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(File_Path, lines);
		}

		public static int GetInt(string key, int defaultValue) {
			return Prefs().TryGetValue(key, out var v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Prefs()[key] = value;
			Save();
		}

		public static void DeleteAll() {
			Prefs().Clear();
			Save();
		}
	}

	public enum KeyCode { Space, Escape }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) { return Engine.key == key.ToString(); }
		/// <summary>
		/// Answers the same as GetKeyDown, so a key is down and up in the same frame, unlike Unity,
		/// where it comes up on a later frame.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return Engine.key == key.ToString(); }
		public static bool GetKeyDown(string name) { return Engine.key == name; }
		public static bool GetButtonDown(string name) { return name == "Fire1" && Engine.click != null; }

		// pixels, origin bottom left
		public static Vector3 mousePosition {
			get {
				// With no click this frame, the pointer reads as 0,0, unlike Unity, which keeps
				// the last position.
				var c = Engine.click ?? new Vector2(0, Screen.height);
				return new Vector3(c.x, Screen.height - c.y, 0);
			}
		}
	}

	public static class Time {
		/// <summary>
		/// A fixed 1/30 second, unlike Unity, where it is the real time the last frame took.
		/// </summary>
		public static float deltaTime { get { return 1f / 30; } }
		public static float time { get { return (float)Engine.now; } }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static float value { get { return (float)random.NextDouble(); } }
		public static int seed { set { random = new System.Random(value); } }
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public enum ScreenOrientation { Portrait, LandscapeLeft }

	public static class Screen {
		public static int width = 1024;
		public static int height = 768;
		public static ScreenOrientation orientation;
	}

	public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static string dataPath = AppContext.BaseDirectory;
		public static string persistentDataPath = AppContext.BaseDirectory;
		public static int targetFrameRate;
		public static void OpenURL(string url) { Engine.Raise("url " + url); }
		public static void Quit() { Engine.quit = true; }
	}

	public static class Debug {
		public static bool isDebugBuild; // the host runs as a normal build
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	// Only scale and offset: the scripts neither rotate nor skew the GUI.
	public struct Matrix4x4 {
		internal Vector3 offset, scale;
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4 { offset = pos, scale = s }; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public class GUIStyleState {
		public Texture2D background;
	}

	public class GUIStyle {
		public string name;
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();

		public static implicit operator GUIStyle(string name) {
			return GUI.skin.GetStyle(name);
		}
	}

	public class GUISkin : Object {
		internal static GUISkin default_skin = new GUISkin();
		Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string name) {
			if (!styles.TryGetValue(name, out var style))
				styles[name] = style = new GUIStyle { name = name };
			return style;
		}
	}

	// Immediate-mode GUI: each call adds a line to the frame's screen and answers the frame's click.
	public static class GUI {
		static GUISkin current_skin;
		static Stack<Vector2> groups = new Stack<Vector2>();
		public static Color color;
		public static bool enabled;
		public static Matrix4x4 matrix;

		public static GUISkin skin { get { return current_skin ?? GUISkin.default_skin; } set { current_skin = value; } }

		internal static void Reset() {
			current_skin = null;
			enabled = true;
			matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
			groups.Clear();
			groups.Push(new Vector2(0, 0));
		}

		internal static Rect ToScreen(Rect r) {
			var g = groups.Peek();
			return new Rect((r.x + g.x) * matrix.scale.x + matrix.offset.x, (r.y + g.y) * matrix.scale.y + matrix.offset.y,
				r.width * matrix.scale.x, r.height * matrix.scale.y);
		}

		static bool Clicked(Rect screen_rect) {
			if (!enabled || Engine.click_used || Engine.click == null || !screen_rect.Contains(Engine.click.Value)) return false;
			Engine.click_used = true;
			return true;
		}

		internal static void Show(string kind, Rect screen_rect, string content, GUIStyle style, bool on = false) {
			Engine.screen.Add(kind + " " + Math.Round(screen_rect.x) + " " + Math.Round(screen_rect.y) + " " + Math.Round(screen_rect.width)
				+ " " + Math.Round(screen_rect.height) + " " + content + (style != null ? " style=" + style.name : "")
				+ (on ? " on" : "") + (enabled ? "" : " disabled"));
		}

		internal static string Text(string text) {
			return "\"" + text.Replace("\n", "\\n") + "\"";
		}

		public static void BeginGroup(Rect position) {
			var g = groups.Peek();
			groups.Push(new Vector2(g.x + position.x, g.y + position.y));
		}

		public static void EndGroup() {
			groups.Pop();
		}

		public static void Label(Rect position, string text, GUIStyle style = null) {
			Show("label", ToScreen(position), Text(text), style);
		}

		public static void Label(Rect position, Texture image) {
			Show("label", ToScreen(position), "[" + image?.name + "]", null);
		}

		public static void Box(Rect position, string text) {
			Show("box", ToScreen(position), Text(text), null);
		}

		public static void DrawTexture(Rect position, Texture image) {
			if (image) Show("texture", ToScreen(position), "[" + image.name + "]", null);
		}

		public static bool Button(Rect position, string text, GUIStyle style = null) {
			var r = ToScreen(position);
			Show("button", r, Text(text), style);
			return Clicked(r);
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) {
			var r = ToScreen(position);
			if (Clicked(r)) value = !value;
			Show("toggle", r, Text(text), style, value);
			return value;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) {
			var r = ToScreen(position);
			int rows = (texts.Length + xCount - 1) / xCount;
			var cells = new Rect[texts.Length];
			for (int i = 0; i < texts.Length; i++) {
				cells[i] = new Rect(r.x + i % xCount * r.width / xCount, r.y + i / xCount * r.height / rows, r.width / xCount, r.height / rows);
				if (Clicked(cells[i])) selected = i;
			}
			for (int i = 0; i < texts.Length; i++)
				Show("grid", cells[i], Text(texts[i]), style, i == selected);
			return selected;
		}
	}

	// Labels laid left to right inside BeginHorizontal, each as wide as its text.
	public static class GUILayout {
		static float layout_x;

		public static void BeginHorizontal() {
			layout_x = 0;
		}

		public static void EndHorizontal() {
		}

		public static void Label(string text, GUIStyle style) {
			// The width is 14 pixels a character plus 10, not measured from the style's font as in
			// Unity; for example, "Lesson" is 94 wide.
			var width = 14 * text.Length + 10;
			GUI.Show("label", GUI.ToScreen(new Rect(layout_x, 0, width, 40)), GUI.Text(text), style);
			layout_x += width;
		}
	}

	public enum iPhoneTouchPhase { Began, Moved, Stationary, Ended }

	public enum iPhoneMovieControlMode { Full }

	public struct iPhoneTouch {
		public iPhoneTouchPhase phase;
		public Vector2 position;
	}

	public static class iPhoneInput {
		public static int touchCount { get { return Engine.touch != null ? 1 : 0; } }
		public static iPhoneTouch[] touches { get { return Engine.touch != null ? new[] { Engine.touch.Value } : new iPhoneTouch[0]; } }
	}

	// The phone's movie player returns when the movie has ended.
	public static class iPhoneUtils {
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode) {
			Engine.Raise("movie " + path);
		}

		public static void Vibrate() {
			Engine.Raise("vibrate");
		}
	}
}
