// Stand-in for the Unity engine's object model and player loop: a plain scene of GameObjects, played
// frame by frame as Unity's player would (Awake, Start, Update, due coroutines, OnRenderObject).
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public static T FindObjectOfType<T>() where T : Object =>
			GameObject.scene.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> scene = new();
		internal readonly List<Component> components = new();
		public string name;
		public Transform transform { get; }
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}
		public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name);
		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component {
		public Vector3 position;
	}

	public class MonoBehaviour : Component {
		/// <summary>
		/// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine that can be
		/// stopped later.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Player.Resume(routine);
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("WARNING: " + message);
		public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
	}

	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }

	// Not Unity's API: the player that plays the scene, as the Unity player does, for a span of game time.
	public static class Player {
		static readonly List<(IEnumerator routine, float due)> routines = new();
		static readonly HashSet<MonoBehaviour> awake = new(), started = new();
		static float now;

		public static void Run(float seconds, float frameTime) {
			Time.deltaTime = frameTime;
			// Every frame lasts exactly frameTime, and Awake is sent at the start of the first
			// frame that finds the script, together with Start. Unity measures a varying
			// deltaTime, and it calls Awake as soon as the component is added.
			for (int frame = 0; frame < Math.Round(seconds / frameTime); frame++, now += frameTime) {
				List<MonoBehaviour> scripts = GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
				foreach (MonoBehaviour script in scripts.Where(awake.Add).ToList()) Send(script, "Awake");
				foreach (MonoBehaviour script in scripts.Where(started.Add).ToList()) Send(script, "Start");
				foreach (MonoBehaviour script in scripts) Send(script, "Update");
				List<(IEnumerator routine, float due)> due = routines.Where(r => r.due <= now).ToList();
				routines.RemoveAll(due.Contains);
				foreach (var (routine, _) in due) Resume(routine);
				foreach (MonoBehaviour script in scripts) Send(script, "OnRenderObject");
			}
		}

		public static void Clear() {
			GameObject.scene.Clear();
			routines.Clear();
			awake.Clear();
			started.Clear();
			now = 0;
		}

		// Runs a coroutine to its next yield; it is due again after a WaitForSeconds, else next frame.
		internal static void Resume(IEnumerator routine) => Guard(() => {
			if (routine.MoveNext())
				routines.Add((routine, now + (routine.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime)));
		});

		static void Send(MonoBehaviour script, string message) {
			MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) Guard(() => method.Invoke(script, null));
		}

		static void Guard(Action action) {
			try { action(); }
			catch (Exception e) { Debug.LogError(e is TargetInvocationException ? e.InnerException : e); }
		}
	}
}
