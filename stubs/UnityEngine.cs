// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SocialPlatforms and
// UnityEngine.SceneManagement). It is not the engine: it is a small in-memory scene with only the
// members that the game's scripts, the start and the tests call, and a player loop that runs one
// frame at a time. Nothing is drawn and no sound is played; components only keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Clones the object with its components and children, as a prefab is instantiated.
		/// </summary>
		public static GameObject Instantiate (GameObject original) {
			GameObject copy = new GameObject (original.name + "(Clone)");
			copy.tag = original.tag;
			copy.SetActive (original.activeSelf);
			copy.components.Clear ();
			foreach (Component c in original.components) {
				copy.add (c.clone ());
			}
			for (int i = 0; i < original.transform.childCount; i++) {
				Instantiate (original.transform.GetChild (i).gameObject).transform.SetParent (copy.transform);
			}
			return copy;
		}

		public static T[] FindObjectsOfType<T> () where T : Component {
			return GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			add (new RectTransform ());
			all.Add (this);
		}

		public Transform transform {
			get { return (Transform)components [0]; }
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal Component add (Component c) {
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T AddComponent<T> () where T : Component, new() {
			return (T)add (new T ());
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () {
			return components.OfType<T> ().ToArray ();
		}

		/// <summary>
		/// Like the engine's, this finds only active objects.
		/// </summary>
		public static GameObject Find (string name) {
			return all.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return all.Where (g => g.tag == tag && g.activeInHierarchy).ToArray ();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		internal virtual Component clone () {
			return (Component)MemberwiseClone ();
		}
	}

	public class Transform : Component {
		List<Transform> children = new List<Transform> ();
		public Transform parent { get; private set; }
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index) {
			return children [index];
		}

		public void SetParent (Transform p) {
			if (parent != null) {
				parent.children.Remove (this);
			}
			parent = p;
			if (p != null) {
				p.children.Add (this);
			}
		}

		internal override Component clone () {
			Transform t = (Transform)base.clone ();
			t.children = new List<Transform> ();
			t.parent = null;
			return t;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		/// <summary>
		/// Calls the named method of this behaviour, public or private, once the scaled time has
		/// gone on by that many seconds.
		/// </summary>
		public void Invoke (string methodName, float time) {
			PlayerLoop.invokes.Add (new PlayerLoop.Invocation { target = this, method = methodName, due = PlayerLoop.time + time });
		}

		public void CancelInvoke () {
			PlayerLoop.invokes.RemoveAll (i => i.target == this);
		}

		internal void call (string methodName) {
			MethodInfo m = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) {
				m.Invoke (this, null);
			}
		}
	}

	/// <summary>
	/// The engine's main loop, one frame per call, for the start and the tests.
	/// </summary>
	public static class PlayerLoop {
		internal class Invocation {
			public MonoBehaviour target;
			public string method;
			public double due;
		}

		internal static List<Invocation> invokes = new List<Invocation> ();
		internal static double time;

		/// <summary>
		/// Runs one frame of the given seconds: Awake and Start once for each behaviour not yet
		/// started, Update for each behaviour on an active object, then the Invokes that have come
		/// due. Time.timeScale scales the frame, so 0 freezes Update's deltaTime and the Invokes.
		/// </summary>
		public static void runFrame (float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			List<MonoBehaviour> active = Object.FindObjectsOfType<MonoBehaviour> ().Where (b => b.enabled).ToList ();
			List<MonoBehaviour> fresh = active.Where (b => !b.started).ToList ();
			foreach (MonoBehaviour b in fresh) {
				b.started = true;
				b.call ("Awake");
			}
			foreach (MonoBehaviour b in fresh) {
				b.call ("Start");
			}
			foreach (MonoBehaviour b in active) {
				b.call ("Update");
			}
			foreach (Invocation i in invokes.Where (i => i.due <= time).OrderBy (i => i.due).ToList ()) {
				if (invokes.Remove (i)) {
					i.target.call (i.method);
				}
			}
			Input.pressed = null;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
	}

	public enum KeyCode {
		Escape
	}

	public static class Input {
		/// <summary>
		/// The fingers on the screen: the start and the tests set it.
		/// </summary>
		public static int touchCount;
		internal static KeyCode? pressed;

		/// <summary>
		/// Presses a key for the next frame.
		/// </summary>
		public static void pressKey (KeyCode key) {
			pressed = key;
		}

		public static bool GetKeyDown (KeyCode key) {
			return pressed == key;
		}
	}

	public static class Screen {
		public static int width;
		public static int height;
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Random {
		static System.Random generator = new System.Random ();

		/// <summary>
		/// The upper bound is left out, and Range(n, n) gives n.
		/// </summary>
		public static int Range (int min, int max) {
			return generator.Next (min, max);
		}

		public static float Range (float min, float max) {
			return min + (float)generator.NextDouble () * (max - min);
		}
	}

	public static class Mathf {
		public static int CeilToInt (float f) {
			return (int)Math.Ceiling (f);
		}

		public static float Abs (float f) {
			return Math.Abs (f);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator * (Vector2 v, float f) {
			return new Vector2 (v.x * f, v.y * f);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class Texture2D : Object {
		public int width, height;

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>
	/// A blank placeholder: the art is not here, only the name.
	/// </summary>
	public class Sprite : Object {
		public Sprite (string name) {
			this.name = name;
		}

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite (texture.name);
		}
	}

	public class Canvas : Behaviour {
	}

	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true;
	}

	public class Animation : Behaviour {
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}

		public void Play (string animation) {
			isPlaying = true;
		}

		public void Stop () {
			isPlaying = false;
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}
	}

	public class AudioSource : Behaviour {
		public bool isPlaying;
		public float volume = 1f;

		public void Play () {
			isPlaying = true;
		}

		public void Stop () {
			isPlaying = false;
		}
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public enum NetworkReachability {
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application {
		internal static readonly string defaultDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "fly-game");
		public static string persistentDataPath = defaultDataPath;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL (string url) {
			Console.WriteLine ("OpenURL " + url);
		}
	}

	public static class Handheld {
		public static void Vibrate () {
			Console.WriteLine ("Vibrate");
		}
	}

	public static class Social {
		/// <summary>
		/// The active social platform's user: Play Games sets it when it is activated.
		/// </summary>
		public static ILocalUser localUser;
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate (Action<bool> callback);
		Texture2D image { get; }
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color (1f, 1f, 1f, 1f);
	}

	public class Text : Behaviour {
		public string text = string.Empty;
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>
		/// Begins a new empty scene, with the engine's state and the device's back to their
		/// defaults, as when the app starts afresh.
		/// </summary>
		public static void CreateScene (string sceneName) {
			GameObject.all.Clear ();
			PlayerLoop.invokes.Clear ();
			PlayerLoop.time = 0;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input.touchCount = 0;
			Input.pressed = null;
			Screen.width = 0;
			Screen.height = 0;
			Screen.sleepTimeout = 0;
			AudioListener.volume = 1f;
			Application.persistentDataPath = Application.defaultDataPath;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Social.localUser = null;
			GooglePlayGames.PlayGamesPlatform.reset ();
		}
	}
}
