// Stand-in for the Unity engine, which cannot run here: a plain replacement of the parts of
// UnityEngine that the game's scripts, the example and the tests call. There is no screen, sound
// or physics: what a player would see is printed, and Host does the engine's own loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		// A destroyed object counts as null, as in Unity.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>
		/// Only a GameObject can be copied here; any other object, a component included, throws
		/// InvalidCastException. Unity copies it instead, and for a component it copies the whole
		/// object.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object => (T)(Object)((GameObject)(Object)original).Clone(null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var clone = Instantiate(original);
			((GameObject)(Object)clone).transform.position = position;
			((GameObject)(Object)clone).transform.rotation = rotation;
			return clone;
		}

		// Done at the end of the frame, as in Unity.
		public static void Destroy(Object obj) => Host.doomed.Add(obj);

		/// <summary>
		/// Passing a component here throws InvalidCastException, whereas Unity keeps that
		/// component's object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool keep;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			// Unity's serializer leaves no public array, string or event null.
			foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType == typeof(string) || f.FieldType == typeof(UnityEvent)))
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : f.FieldType == typeof(string) ? "" : new UnityEvent());
			comps.Add(c);
			if (c is MonoBehaviour m && activeInHierarchy)
				m.Activate(true);
			return c;
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy)
				Activate(value);
		}

		internal void Activate(bool on)
		{
			foreach (var b in comps.OfType<MonoBehaviour>().ToList())
				b.Activate(on);
			foreach (var child in transform.children.ToList())
				if (child.gameObject.activeSelf)
					child.gameObject.Activate(on);
		}

		/// <summary>
		/// A method name that no script defines is skipped silently, whereas Unity by default logs
		/// an error for a message that has no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var b in comps.OfType<MonoBehaviour>().ToList())
				b.Call(methodName, value);
		}

		internal GameObject Clone(Transform parent)
		{
			var g = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
			g.transform.SetParent(parent);
			g.transform.localPosition = transform.localPosition;
			g.transform.rotation = transform.rotation;
			g.transform.localScale = transform.localScale;
			foreach (var c in comps.Where(c => !(c is Transform)))
				g.comps.Add(c.CopyTo(g));
			foreach (var child in transform.children)
				child.gameObject.Clone(g.transform);
			if (parent == null && g.activeSelf)
				g.Activate(true);
			return g;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component CopyTo(GameObject g)
		{
			var c = (Component)MemberwiseClone();
			c.gameObject = g;
			if (c is MonoBehaviour m)
				m.awoken = m.started = false;
			return c;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform up;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		// Each transform keeps its own rotation; a parent's rotation and scale are left out.
		public Quaternion rotation = Quaternion.identity;

		public Transform parent => up;
		public Vector3 position { get => up == null ? localPosition : up.position + localPosition; set => localPosition = up == null ? value : value - up.position; }
		public Vector3 localEulerAngles { set => rotation = Quaternion.Euler(value); }

		public void SetParent(Transform p)
		{
			var keep = position;
			up?.children.Remove(this);
			up = p;
			p?.children.Add(this);
			position = keep;
		}

		public void LookAt(Transform target)
		{
			var d = target.position - position;
			rotation = Quaternion.Euler(new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), MathF.Atan2(d.x, d.z), 0) * (180 / MathF.PI));
		}

		public IEnumerator GetEnumerator() => children.GetEnumerator();
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value)
					return;
				on = value;
				if (this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy)
					m.Switch(value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal void Activate(bool on)
		{
			if (Host.loading)
				return;
			if (on && !awoken)
			{
				awoken = true;
				Call("Awake");
			}
			if (enabled)
				Switch(on);
		}

		internal void Switch(bool on) => Call(on ? "OnEnable" : "OnDisable");

		// Unity finds its messages by name, private ones too.
		internal void Call(string method, params object[] args)
		{
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && !destroyed)
				m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
		}

		public void Invoke(string methodName, float time) => Host.Later(this, time, () => Call(methodName));

		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				Host.Later(this, routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime, () => StartCoroutine(routine));
		}

		public static void print(object message) => Console.WriteLine(message);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3();
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		static Quaternion Turn(float degrees, float ax, float ay, float az)
		{
			float half = degrees * MathF.PI / 360, s = MathF.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
		}

		// Unity's order: z, then x, then y.
		public static Quaternion Euler(Vector3 e) => Turn(e.y, 0, 1, 0) * Turn(e.x, 1, 0, 0) * Turn(e.z, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}

		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##}, {w:0.##})";
	}

	public class HideInInspector : Attribute { }
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class Collider : Component { }
	public class Rigidbody : Component { public bool isKinematic; }
	public struct ContactPoint { public Vector3 point; }
	public class Collision { public ContactPoint[] contacts; }
	public enum KeyCode { None, Escape }
	public enum ScreenOrientation { Portrait, LandscapeLeft }
	public static class Screen { public static ScreenOrientation orientation; }
	public static class AudioListener { public static float volume = 1; }
	public static class Mathf { public static int Max(int a, int b) => Math.Max(a, b); }

	public class Animator : Behaviour
	{
		// Only the last trigger is kept: there are no animations.
		public string trigger;
		public void SetTrigger(string name) => trigger = name;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("Music: " + clip.name);
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
		public static bool GetKeyUp(KeyCode key) => released.Contains(key);
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts 1/64 s of game time (0.015625 s) times timeScale, whereas Unity
		/// measures each frame's real length.
		/// </summary>
		internal const float step = 1 / 64f;
		public static float time;
		public static float timeScale = 1;
		public static float deltaTime => step * timeScale;
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				// A fixed UnityGame folder under the user's local application data, which .NET on
				// Linux takes from XDG_DATA_HOME. Unity builds this path from the company and
				// product names.
				var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "UnityGame");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) => Console.WriteLine("Opening " + url);

		/// <summary>
		/// Only prints a line and sets Host.quit, whereas Unity closes the player application.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("The game quits.");
			Host.quit = true;
		}

		public static void LoadLevel(string name) => SceneManager.LoadScene(name);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> prefs;
		static string file;

		// Read again whenever persistentDataPath points elsewhere.
		static Dictionary<string, int> Prefs
		{
			get
			{
				var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (path != file)
				{
					file = path;
					prefs = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var value) ? value : defaultValue;

		/// <summary>
		/// Writes the whole file on every call, whereas Unity keeps changes in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			File.Delete(file);
		}
	}

	/// <summary>
	/// The host's part of the engine, which the example and the tests drive: the build list of
	/// scenes, the frame loop and the objects of the running game.
	/// </summary>
	public static class Host
	{
		public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
		public static bool quit;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly List<(float due, MonoBehaviour owner, Action act)> timers = new List<(float, MonoBehaviour, Action)>();
		internal static bool loading;
		internal static int scene = -1, next = -1;

		/// <summary>The object of that name, an active one first; null when there is none.</summary>
		public static GameObject Find(string name) => objects.OrderBy(o => !o.activeInHierarchy).FirstOrDefault(o => o.name == name);

		public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null).ToList();

		/// <summary>An asset such as a prefab: a GameObject that is in no scene.</summary>
		public static GameObject Prefab(string name)
		{
			var g = new GameObject(name);
			objects.Remove(g);
			return g;
		}

		internal static void Later(MonoBehaviour owner, float delay, Action act) => timers.Add((Time.time + delay, owner, act));

		public static void Frame()
		{
			Flush();
			foreach (var b in Running())
				if (!b.started)
				{
					b.started = true;
					b.Call("Start");
				}
			foreach (var b in Running())
				b.Call("Update");
			foreach (var b in Running())
				b.Call("LateUpdate");
			Time.time += Time.deltaTime;
			foreach (var t in timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).ToList())
			{
				timers.Remove(t);
				if (t.owner)
					t.act();
			}
			Input.released.Clear();
			Flush();
		}

		static List<MonoBehaviour> Running() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.comps.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		public static void Wait(float seconds)
		{
			for (float t = 0; t < seconds; t += Time.step)
				Frame();
		}

		/// <summary>The key is pressed now and let go in the next frame.</summary>
		public static void Press(KeyCode key)
		{
			Input.released.Add(key);
			Frame();
		}

		static void Flush()
		{
			if (next >= 0)
			{
				loading = true;
				foreach (var g in Roots.Where(g => !g.keep))
					Kill(g);
				scene = next;
				next = -1;
				var kept = objects.ToList();
				Scenes[scene].build();
				loading = false;
				foreach (var g in Roots.Except(kept).Where(g => g.activeSelf))
					g.Activate(true);
			}
			foreach (var o in doomed.ToList())
				Kill(o);
			doomed.Clear();
		}

		static void Kill(Object o)
		{
			o.destroyed = true;
			if (o is GameObject g)
			{
				objects.Remove(g);
				g.transform.parent?.children.Remove(g.transform);
				foreach (var c in g.comps)
					c.destroyed = true;
				foreach (var child in g.transform.children.ToList())
					Kill(child.gameObject);
			}
			else if (o is Component c)
				c.gameObject.comps.Remove(c);
		}

		/// <summary>Ends the game: every object, timer and setting goes back to the start.</summary>
		public static void Reset()
		{
			foreach (var g in objects.ToList())
				Kill(g);
			timers.Clear();
			doomed.Clear();
			scene = next = -1;
			Time.time = 0;
			Time.timeScale = AudioListener.volume = 1;
			quit = false;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = Host.Scenes[Host.scene].name, buildIndex = Host.scene };

		public static void LoadScene(int sceneBuildIndex) => Host.next = sceneBuildIndex;

		public static void LoadScene(string sceneName)
		{
			int index = Host.Scenes.FindIndex(s => s.name == sceneName);
			if (index < 0)
				Console.WriteLine("Scene '" + sceneName + "' is not in the build list.");
			else
				LoadScene(index);
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() => listeners.ToList().ForEach(l => l());
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text; }
	public class Image : Behaviour { public Sprite sprite; }
	public class Button : Behaviour { public UnityEvent onClick = new UnityEvent(); }
}
