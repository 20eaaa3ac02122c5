// A stand-in for the Unity engine, which does not run here: only the members that the scripts in src/
// call, and the frame loop that the engine runs (Engine). Nothing is drawn and nothing is heard:
// AudioSource.Play, Application.OpenURL and Application.Quit print what they do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// The host's frame loop. A scene load or a Destroy asked for in a frame happens at that frame's end.
	/// </summary>
	public static class Engine {

		internal static readonly List<Component> components = new List<Component> ();
		internal static readonly List<Object> toDestroy = new List<Object> ();
		internal static int frame;
		internal static int levelToLoad;
		internal static KeyCode keyDown;

		private static Action<int> _buildScene;

		public static bool HasQuit { get; internal set; }

		/// <summary>
		/// Starts afresh in scene 0. buildScene makes the objects of a scene, as the engine loads it.
		/// </summary>
		public static void Start(Action<int> buildScene){
			_buildScene = buildScene;
			components.Clear ();
			toDestroy.Clear ();
			frame = 0;
			keyDown = KeyCode.None;
			HasQuit = false;
			Load (0, true);
		}

		/// <summary>
		/// The key reads as pressed during the next frame only.
		/// </summary>
		public static void PressKey(KeyCode key){
			keyDown = key;
		}

		public static void Frame(){
			if (HasQuit) {
				return;
			}
			foreach (MonoBehaviour script in Scripts().Where(script => !script.started)) {
				script.started = true;
				Send (script, "Start");
			}
			foreach (MonoBehaviour script in Scripts()) {
				Send (script, "Update");
			}
			foreach (MonoBehaviour script in Scripts()) {
				script.StepCoroutines ();
			}
			keyDown = KeyCode.None;
			DestroyPending ();
			if (levelToLoad >= 0) {
				Load (levelToLoad, false);
			}
			frame++;
		}

		/// <summary>
		/// Objects not marked with DontDestroyOnLoad go, the new scene's scripts wake in the order made, then
		/// every live script hears OnLevelWasLoaded, except for the first scene.
		/// </summary>
		private static void Load(int level, bool first){
			levelToLoad = -1;
			components.RemoveAll (component => !component.gameObject.persistent);
			int made = components.Count;
			_buildScene (level);
			foreach (MonoBehaviour script in components.Skip(made).OfType<MonoBehaviour>().ToList()) {
				Send (script, "Awake");
			}
			DestroyPending ();
			if (!first) {
				foreach (MonoBehaviour script in Scripts()) {
					Send (script, "OnLevelWasLoaded", level);
				}
			}
		}

		private static void DestroyPending(){
			components.RemoveAll (component => toDestroy.Contains(component) || toDestroy.Contains(component.gameObject));
			toDestroy.Clear ();
		}

		private static List<MonoBehaviour> Scripts(){
			return components.OfType<MonoBehaviour>().Where(script => script.gameObject.activeSelf).ToList();
		}

		internal static object Send(MonoBehaviour script, string message, params object[] parameters){
			MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke (script, BindingFlags.DoNotWrapExceptions, null, parameters, null);
		}
	}

	public class Object {

		public virtual string name { get; set; }

		public static void Destroy(Object obj){
			Engine.toDestroy.Add (obj);
		}

		public static void DontDestroyOnLoad(Object target){
			Component component = target as Component;
			(component != null ? component.gameObject : (GameObject)target).persistent = true;
		}

		/// <summary>
		/// Components on active objects, in the order made.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			return Engine.components.Where(component => component.gameObject.activeSelf).OfType<T>().ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object {

		internal bool persistent;

		public GameObject(string name){
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform> ();
		}

		public bool activeSelf { get; private set; }

		public Transform transform { get; private set; }

		public void SetActive(bool value){
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			Engine.components.Add (component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return Engine.components.OfType<T>().FirstOrDefault(component => component.gameObject == this);
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component {

		internal bool started;

		/// <summary>
		/// Each running coroutine with the frame it resumes on.
		/// </summary>
		private readonly Dictionary<IEnumerator, int> _coroutines = new Dictionary<IEnumerator, int> ();

		public static void print(object message){
			Console.WriteLine (message);
		}

		/// <summary>
		/// Takes the first step at once.
		/// </summary>
		public void StartCoroutine(string methodName){
			Resume ((IEnumerator)Engine.Send(this, methodName));
		}

		public void StopAllCoroutines(){
			_coroutines.Clear ();
		}

		internal void StepCoroutines(){
			foreach (KeyValuePair<IEnumerator, int> coroutine in _coroutines.Where(coroutine => coroutine.Value <= Engine.frame).ToList()) {
				Resume (coroutine.Key);
			}
		}

		/// <summary>
		/// WaitForSeconds resumes after its time; anything else resumes the next frame.
		/// </summary>
		private void Resume(IEnumerator routine){
			if (!routine.MoveNext ()) {
				_coroutines.Remove (routine);
				return;
			}
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			_coroutines[routine] = Engine.frame + (wait == null ? 1 : Math.Max(1, (int)Math.Round(wait.seconds / Time.deltaTime)));
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);
	}

	public class Camera : Component {

		public Color backgroundColor;

		public static Camera main {
			get { return FindObjectOfType<Camera> (); }
		}
	}

	public class Canvas : Component {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {

		public AudioClip clip;
		public float volume = 1;
		public bool loop;

		public void Play(){
			Console.WriteLine (name + " plays " + clip.name);
		}

		public void Stop(){
			Console.WriteLine (name + " stops");
		}
	}

	public struct Color {

		public float r, g, b, a;

		public Color(float r, float g, float b, float a){
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Vector3 {

		public float x, y, z;

		public Vector3(float x, float y) : this(x, y, 0) {
		}

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b){
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 a, float d){
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}
	}

	public enum KeyCode {
		None = 0,
		Escape = 27
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode key){
			return Engine.keyDown == key;
		}
	}

	public enum ScreenOrientation {
		Portrait = 1,
		LandscapeLeft = 3
	}

	public static class Screen {
		public static ScreenOrientation orientation { get; set; }
	}

	public static class Time {

		/// <summary>
		/// Every frame takes the same time.
		/// </summary>
		public static float deltaTime {
			get { return 0.1f; }
		}
	}

	public static class Random {

		private static System.Random _generator = new System.Random ();

		public static void InitState(int seed){
			_generator = new System.Random (seed);
		}

		/// <summary>
		/// Leaves out the maximum.
		/// </summary>
		public static int Range(int minInclusive, int maxExclusive){
			return _generator.Next (minInclusive, maxExclusive);
		}

		public static float Range(float minInclusive, float maxInclusive){
			return minInclusive + (float)_generator.NextDouble() * (maxInclusive - minInclusive);
		}
	}

	public static class Application {

		public static void LoadLevel(int index){
			Engine.levelToLoad = index;
		}

		public static void Quit(){
			Engine.HasQuit = true;
			Console.WriteLine ("Application quits");
		}

		public static void OpenURL(string url){
			Console.WriteLine ("Application opens " + url);
		}
	}

	public class WaitForSeconds {

		internal readonly float seconds;

		public WaitForSeconds(float seconds){
			this.seconds = seconds;
		}
	}

	public class WaitForFixedUpdate {
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
	}

	public class Image : Component {
	}

	public class Button : Component {

		public ButtonClickedEvent onClick = new ButtonClickedEvent ();

		public class ButtonClickedEvent {

			private Action _listeners;

			public void AddListener(Action call){
				_listeners += call;
			}

			public void Invoke(){
				if (_listeners != null) {
					_listeners ();
				}
			}
		}
	}
}

namespace UnityEngine.EventSystems {

	public class EventSystem : Component {
	}
}
