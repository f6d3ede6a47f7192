// Stand-in for the Unity engine: a plain replacement of the few engine members that the game's scripts
// call, enough to run them in a console host. It is not the engine: objects, components, the frame loop
// (Awake, OnEnable, Start, Update), Destroy at the end of the frame, Instantiate, and scenes loaded by
// name through builders that the host registers (EngineHost.RegisterScene). Sprites are blank
// placeholders; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the stand-in: scene builders, the frame loop, key presses and what the
	/// stand-ins print.
	/// </summary>
	public static class EngineHost
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		private static List<Object> destroyQueue = new List<Object>();
		private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static int building;
		internal static string pendingScene;
		internal static string loadedScene = string.Empty;
		public static bool quitRequested;
		/// <summary>Every line the stand-ins printed, and every exception a script threw.</summary>
		public static List<string> log = new List<string>();
		public static List<Exception> errors = new List<Exception>();
		public static bool echo = true;

		public static void RegisterScene(string sceneName, Action builder)
		{
			scenes[sceneName] = builder;
		}

		/// <summary>Destroys every object and forgets the scenes' state, as a new start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in new List<GameObject>(objects)) {
				DestroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			keysDown.Clear();
			pendingScene = null;
			loadedScene = string.Empty;
			quitRequested = false;
			Time.timeSinceLevelLoad = 0;
		}

		public static void Print(string line)
		{
			log.Add(line);
			if (echo) {
				Console.WriteLine(line);
			}
		}

		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		internal static bool IsKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			return objects;
		}

		/// <summary>Runs one frame: Start for new behaviours, Update for all, then destroys and scene loads.</summary>
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.timeSinceLevelLoad += deltaTime;
			foreach (MonoBehaviour mb in new List<MonoBehaviour>(behaviours)) {
				if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled) {
					mb.started = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in new List<MonoBehaviour>(behaviours)) {
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) {
					Call(mb, "Update");
				}
			}
			EndOfFrame();
			keysDown.Clear();
		}

		/// <summary>Destroys what was asked for and loads a requested scene, as at the end of a frame.</summary>
		public static void EndOfFrame()
		{
			while (destroyQueue.Count > 0) {
				List<Object> queue = new List<Object>(destroyQueue);
				destroyQueue.Clear();
				foreach (Object o in queue) {
					DestroyNow(o);
				}
			}
			if (pendingScene != null) {
				string sceneName = pendingScene;
				pendingScene = null;
				LoadNow(sceneName);
			}
		}

		private static void LoadNow(string sceneName)
		{
			Action builder;
			if (!scenes.TryGetValue(sceneName, out builder)) {
				Print("[error] Scene not registered: " + sceneName);
				return;
			}
			foreach (GameObject go in new List<GameObject>(objects)) {
				if (!go.destroyed && go.transform.parent == null && !go.keep) {
					DestroyNow(go);
				}
			}
			loadedScene = sceneName;
			Time.timeSinceLevelLoad = 0;
			BeginBuild();
			try {
				builder();
			} finally {
				EndBuild();
			}
		}

		internal static void BeginBuild()
		{
			building++;
		}

		internal static void EndBuild()
		{
			building--;
			if (building > 0) {
				return;
			}
			List<MonoBehaviour> pending = new List<MonoBehaviour>(pendingAwake);
			pendingAwake.Clear();
			foreach (MonoBehaviour mb in pending) {
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) {
					Awake(mb);
				}
			}
		}

		internal static void Created(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) {
				return;
			}
			behaviours.Add(mb);
			if (building > 0) {
				pendingAwake.Add(mb);
			} else if (c.gameObject.activeInHierarchy) {
				Awake(mb);
			}
		}

		private static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) {
				return;
			}
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed) {
				Call(mb, "OnEnable");
			}
		}

		internal static void Activated(GameObject go)
		{
			if (building > 0) {
				return;
			}
			foreach (Component c in go.GetComponentsInChildren<Component>(true)) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy) {
					continue;
				}
				if (!mb.awoken) {
					Awake(mb);
				} else if (mb.enabled) {
					Call(mb, "OnEnable");
				}
			}
		}

		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		private static void Call(MonoBehaviour mb, string method)
		{
			MethodInfo m;
			string key = mb.GetType().FullName + "." + method;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = mb.GetType(); t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[key] = m;
			}
			if (m == null) {
				return;
			}
			try {
				m.Invoke(mb, null);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			}
		}

		/// <summary>As the engine does, an exception in a script is logged and the frame goes on.</summary>
		public static void Report(Exception e)
		{
			errors.Add(e);
			Print("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0]?.Trim());
		}

		internal static void QueueDestroy(Object o)
		{
			destroyQueue.Add(o);
		}

		private static void DestroyNow(Object o)
		{
			if (o.destroyed) {
				return;
			}
			GameObject go = o as GameObject;
			if (go != null) {
				foreach (Transform child in new List<Transform>(go.transform.children)) {
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components) {
					c.destroyed = true;
					if (c is MonoBehaviour) {
						behaviours.Remove((MonoBehaviour)c);
					}
				}
				if (go.transform.parentT != null) {
					go.transform.parentT.children.Remove(go.transform);
				}
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			Component comp = o as Component;
			if (comp != null && !(comp is Transform)) {
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				if (comp is MonoBehaviour) {
					behaviours.Remove((MonoBehaviour)comp);
				}
			}
		}

		/// <summary>Copies a prefab's objects and components with their field values; references inside the prefab point at the copy.</summary>
		internal static Object Clone(Object original)
		{
			Component comp = original as Component;
			GameObject source = comp != null ? comp.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			BeginBuild();
			GameObject copy;
			try {
				copy = CloneObject(source, map);
				copy.name = source.name + "(Clone)";
				foreach (Object o in map.Values) {
					Component c = o as Component;
					if (c != null) {
						Remap(c, map);
					}
				}
			} finally {
				EndBuild();
			}
			return comp != null ? map[comp] : copy;
		}

		private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.tag = source.tag;
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			foreach (Component c in source.components) {
				Component cc = (Component)c.ShallowCopy();
				cc.gameObject = copy;
				cc.destroyed = false;
				Transform t = cc as Transform;
				if (t != null) {
					t.children = new List<Transform>();
					t.parentT = null;
				}
				MonoBehaviour mb = cc as MonoBehaviour;
				if (mb != null) {
					mb.awoken = false;
					mb.started = false;
				}
				copy.components.Add(cc);
				map[c] = cc;
				Created(cc);
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneObject(child.gameObject, map);
				childCopy.transform.parentT = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		private static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!typeof(Object).IsAssignableFrom(f.FieldType) || t == typeof(Transform)) {
						continue;
					}
					Object value = f.GetValue(c) as Object;
					Object mapped;
					if (!ReferenceEquals(value, null) && map.TryGetValue(value, out mapped)) {
						f.SetValue(c, mapped);
					}
				}
			}
		}
	}

	public class Object
	{
		internal bool destroyed;
		private string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null)) {
				EngineHost.QueueDestroy(obj);
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)EngineHost.Clone(original);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			Transform root = go.transform;
			while (root.parent != null) {
				root = root.parent;
			}
			root.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keep;
		public string tag = "Untagged";

		public GameObject(string objectName) : this(objectName, true)
		{
		}

		internal GameObject(string objectName, bool withTransform)
		{
			name = objectName;
			EngineHost.objects.Add(this);
			if (withTransform) {
				// A new object here gets a RectTransform as its first component. In Unity a plain
				// new GameObject gets a plain Transform.
				AddComponent<RectTransform>();
			}
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public bool activeSelf {
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = transform; t != null; t = t.parentT) {
					if (!t.gameObject.activeSelfFlag) {
						return false;
					}
				}
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			// Deactivating calls nothing here. Unity calls OnDisable on the object's enabled
			// scripts when it becomes inactive.
			activeSelfFlag = value;
			if (!wasActive && activeInHierarchy) {
				EngineHost.Activated(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			EngineHost.Created(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type componentType)
		{
			foreach (Component c in components) {
				if (componentType.IsInstanceOfType(c) && !c.destroyed) {
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string typeName)
		{
			foreach (Component c in components) {
				if (c.GetType().Name == typeName && !c.destroyed) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy) {
				found.AddRange(GetComponents<T>());
			}
			foreach (Transform child in transform.children) {
				found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			}
			return found.ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tagName)
		{
			// An unknown tag gives null here. Unity throws when the tag is not defined.
			foreach (GameObject go in EngineHost.objects) {
				if (go.tag == tagName && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type componentType)
		{
			return gameObject.GetComponent(componentType);
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentT; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			// worldPositionStays is ignored, and position and localPosition are left as they were.
			// Unity recomputes the local values so the world position stays.
			bool wasActive = gameObject.activeInHierarchy;
			if (parentT != null) {
				parentT.children.Remove(this);
			}
			parentT = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
			if (!wasActive && gameObject.activeInHierarchy) {
				EngineHost.Activated(gameObject);
			}
		}

		/// <summary>Nothing is drawn, so nothing turns.</summary>
		public void Rotate(float x, float y, float z)
		{
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition;
		public Vector2 offsetMin;
		public Vector2 offsetMax;

		public Rect rect {
			// The size here always comes from sizeDelta. In Unity it also depends on the anchors
			// and equals sizeDelta only when the anchors meet.
			get { return new Rect(sizeDelta.x, sizeDelta.y); }
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled {
			get { return enabled && !destroyed && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
	}

	public class Camera : Behaviour
	{
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string playing = string.Empty;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			// Only the state name is recorded; layer and normalizedTime are ignored, and nothing
			// plays.
			playing = stateName;
		}

		public void SetBool(string parameter, bool value)
		{
			parameters[parameter] = value;
		}

		public bool GetBool(string parameter)
		{
			object value;
			return parameters.TryGetValue(parameter, out value) && (bool)value;
		}

		public void SetInteger(string parameter, int value)
		{
			parameters[parameter] = value;
		}
	}

	public class AudioSource : Behaviour
	{
		public bool loop;

		/// <summary>Nothing is heard.</summary>
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	/// <summary>A blank placeholder: the art is not part of this project.</summary>
	public class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Rect
	{
		public float width;
		public float height;

		public Rect(float width, float height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public enum KeyCode
	{
		Escape
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		/// <summary>
		/// The bounds are dropped. Unity's RangeAttribute keeps them in its min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max)
		{
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeSinceLevelLoad;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return EngineHost.IsKeyDown(key);
		}
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}
	}

	public static class Mathf
	{
		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}

		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			// Messages show only when GAME_DEBUG is 1, and they go to standard error. Unity's
			// Debug.Log always writes to the console.
			if (Environment.GetEnvironmentVariable("GAME_DEBUG") == "1") {
				Console.Error.WriteLine(message);
			}
		}
	}

	public static class Resources
	{
		/// <summary>Text assets come from the Resources folder beside the build; sprites are blank placeholders named by their path.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite)) {
				// Any path gives a sprite here, even one with no asset. Unity's Resources.Load
				// returns null when nothing is found.
				return (T)(Object)new Sprite { name = path };
			}
			if (typeof(T) == typeof(TextAsset)) {
				string root = Path.Combine(AppContext.BaseDirectory, "Resources");
				foreach (string ext in new string[] { ".json", ".txt" }) {
					string file = Path.Combine(root, path + ext);
					if (File.Exists(file)) {
						return (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
					}
				}
			}
			return null;
		}
	}

	public static class Application
	{
		public static int targetFrameRate;

		public static string loadedLevelName {
			get { return EngineHost.loadedScene; }
		}

		/// <summary>The data folder: GAME_DATA_DIR, else ./data of the working folder.</summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path)) {
					path = Path.Combine(Directory.GetCurrentDirectory(), "data");
				}
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The scene changes at the end of the frame.</summary>
		public static void LoadLevel(string sceneName)
		{
			EngineHost.pendingScene = sceneName;
		}

		public static void OpenURL(string url)
		{
			// The address is only logged. Unity opens it.
			EngineHost.Print("[open url] " + url);
		}

		public static void Quit()
		{
			// The player keeps running here, and the flag is only set. Unity closes the player,
			// outside the editor.
			EngineHost.quitRequested = true;
			EngineHost.Print("[quit]");
		}
	}

	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}
	}
}

namespace UnityEngine.UI
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public class Graphic : MonoBehaviour
	{
		public Color color = new Color(1, 1, 1, 1);

		public bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn;
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
	}

	public class Scrollbar : MonoBehaviour
	{
		public float size;
	}
}

namespace UnityEngine.Advertisements
{
}
