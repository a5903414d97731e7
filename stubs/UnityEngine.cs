// Stand-in for the Unity engine (UnityEngine, its UI and SocialPlatforms): what the scripts call, on a
// plain scene whose frames Engine.Step runs; what a person would see or hear goes to Debug.Log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	// The scene and its frames: the editor's and the player loop's part.
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<IEnumerator> routines = new List<IEnumerator> ();
		internal static readonly List<(MonoBehaviour b, string name, float at)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static float now;

		public static void Clear () {
			objects.Clear ();
			routines.Clear ();
			invokes.Clear ();
			now = 0;
		}
		public static void Step () {
			now += Time.deltaTime;
			foreach (MonoBehaviour b in Active ()) {
				if (!b.awake) b.Wake ();
			}
			foreach (MonoBehaviour b in Active ()) {
				if (!b.started) {
					b.started = true;
					b.Call ("Start");
				}
			}
			foreach (MonoBehaviour b in Active ()) b.Call ("Update");
			foreach (IEnumerator e in routines.ToArray ()) {
				if (!e.MoveNext ()) routines.Remove (e);
			}
			foreach (var i in invokes.ToArray ()) {
				if (i.at <= now + 0.001f && invokes.Remove (i)) i.b.Call (i.name);
			}
		}
		static List<MonoBehaviour> Active () {
			return objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();
		}
		internal static void Run (IEnumerator routine) {
			if (routine.MoveNext ()) routines.Add (routine);
		}
	}

	public class GameObject {
		public string name;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add (this);
		}
		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// Turning an object off calls no OnDisable here, unlike Unity; only a change to active in
		/// the hierarchy wakes behaviours.
		/// </summary>
		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Wake (transform);
		}
		static void Wake (Transform t) {
			if (!t.gameObject.activeSelf) return;
			foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour> ()) b.Wake ();
			for (int i = 0; i < t.childCount; i++) Wake (t.GetChild (i));
		}
		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}
		/// <summary>
		/// Here AddComponent only attaches the behaviour, and Awake waits for the next Step or
		/// activation, whereas Unity calls Awake at once on an active object.
		/// </summary>
		public T AddComponent<T> () where T : Component, new () {
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}
		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}
		public void SendMessage (string methodName) {
			if (components.OfType<MonoBehaviour> ().Count (b => b.Call (methodName)) == 0) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awake, started;

		internal void Wake () {
			if (!awake) {
				awake = true;
				Call ("Awake");
			}
			Call ("OnEnable");
		}
		// Calls the named method, private too, and tells whether there is one.
		internal bool Call (string methodName) {
			MethodInfo m = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, null, null);
			return m != null;
		}
		public void Invoke (string methodName, float time) {
			Engine.invokes.Add ((this, methodName, Engine.now + time));
		}
		public void CancelInvoke () {
			Engine.invokes.RemoveAll (i => i.b == this);
		}
		public void StartCoroutine (IEnumerator routine) {
			Engine.Run (routine);
		}
	}

	public class Transform : Component {
		Transform p;
		readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return p; }
			// Setting a parent never detaches the object from its old one, and null throws here,
			// where in Unity it moves the object to the root.
			set {
				p = value;
				p.children.Add (this);
			}
		}
		public Vector3 position {
			get { return p == null ? localPosition : p.position + localPosition; }
			set { localPosition = p == null ? value : value - p.position; }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) {
			return children [index];
		}
		public void SetAsLastSibling () {
			p.children.Remove (this);
			p.children.Add (this);
		}
		public void Translate (Vector3 translation) {
			localPosition = localPosition + translation;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 one = new Vector3 (1, 1, 1);
		public static readonly Vector3 back = new Vector3 (0, 0, -1);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return a + b * -1;
		}
		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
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
		public override string ToString () {
			return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}

	public static class Time {
		/// <summary>
		/// A fixed 1/60 second per frame, so waits and tweens are exact frame counts; in Unity
		/// deltaTime is the measured frame time.
		/// </summary>
		public const float deltaTime = 1.0f / 60;
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}
		/// <summary>
		/// Gives only 1001 evenly spaced values from min to max, both included, where Unity's float
		/// Range can return any float between them.
		/// </summary>
		public static float Range (float min, float max) {
			return min + (max - min) * random.Next (1001) / 1000.0f;
		}
	}

	// Kept in PlayerPrefs.txt in the working directory.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";

		public static int GetInt (string key, int defaultValue) {
			return Load ().TryGetValue (key, out int value) ? value : defaultValue;
		}
		public static void SetInt (string key, int value) {
			Dictionary<string, int> prefs = Load ();
			prefs [key] = value;
			File.WriteAllLines (file, prefs.Select (p => p.Key + "=" + p.Value));
		}
		public static void DeleteAll () {
			File.Delete (file);
		}
		static Dictionary<string, int> Load () {
			return File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p [0], p => int.Parse (p [1])) : new Dictionary<string, int> ();
		}
	}

	public class AudioClip {
		public string name;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		bool played;
		float v = 1;

		public float volume {
			get { return v; }
			set { v = Math.Clamp (value, 0, 1); }
		}
		/// <summary>
		/// A played clip never ends here and counts as playing while the source is enabled; in
		/// Unity isPlaying turns false when the clip finishes.
		/// </summary>
		public bool isPlaying { get { return played && enabled; } }
		public void Play () {
			played = true;
			Debug.Log ("plays " + clip.name);
		}
	}

	public class ParticleSystem : Component {
		public Color startColor;

		public void Emit (int count) {
			Debug.Log (gameObject.name + " emits " + count + " " + startColor);
		}
	}

	public class Material {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public Color GetColor (string name) {
			return colors [name];
		}
		public void SetColor (string name, Color value) {
			colors [name] = value;
		}
	}

	public class Renderer : Component {
		public Material material = new Material ();
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
		public static void LogError (object message) {
			Console.WriteLine ("error: " + message);
		}
	}

	public static class Application {
		public static void OpenURL (string url) {
			Debug.Log ("opens " + url);
		}
	}

	// Signed out until the example signs in; every report succeeds.
	public static class Social {
		public static readonly LocalUser localUser = new LocalUser ();

		public static void ReportScore (long score, string board, Action<bool> callback) {
			Debug.Log ("reports " + score + " to " + board);
			callback (true);
		}
		public static void ReportProgress (string achievement, double progress, Action<bool> callback) {
			Debug.Log ("reports " + achievement + " at " + progress);
			callback (true);
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public class LocalUser {
		public bool authenticated;
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}
